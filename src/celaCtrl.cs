/*
 * Sets the animator's open flag while a Player-tagged collider is inside this trigger.
 */
using UnityEngine;

public class celaCtrl : MonoBehaviour {
	public Animator anim;

	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player") {
			anim.SetBool ("open", true);
		}
	}

	void OnTriggerExit(Collider coll){
		if (coll.tag == "Player") {
			anim.SetBool ("open", false);
		}
	}
}
