/*
 * Tracks players near a vehicle and applies networked state to it. Its trigger collider records
 * players who enter in allColl, points their carSetup at this vehicle's PhotonView and shows their
 * carIn button; leaving the trigger hides the button again. The allowIn RPC, sent by carSetup,
 * parents or releases the character and toggles the trigger so an occupied vehicle can't be
 * boarded. hpMaszyna lowers hpValue and breaks the vehicle apart at zero. The robotCtrl and
 * tankCtrl coroutines run every frame while inObj is true, and only on the owner's client.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class carTrigger : MonoBehaviour {
	carSetup cs;

	[HideInInspector]
	public Collider col;

	public PhotonView pv;

	/// <summary>
	/// True while occupied. allowIn sets it, and both coroutines end once it turns false.
	/// </summary>
	bool inObj;

	public Animator mojAnimator;
	public CharacterController chCtrl;
	public Transform robot;
	public GameObject[] robotParts;
	public SphereCollider sc;

	strzelanieZrobota_multi s;

	mainCharacterCtrlMulti m;

	public Transform pasekHP;

	/// <summary>
	/// Players currently inside the trigger. allowIn empties it on every boarding or leaving.
	/// </summary>
	public List<Collider> allColl = new List<Collider>();

	public int hpValue = 100;

	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player") {
			allColl.Add (coll);
			// col and cs keep only the most recent player to enter.
			col = coll;
			cs = coll.GetComponent<carSetup> ();
			cs.pvOfCar = GetComponent<PhotonView> ();
			cs.mchcm.carIn.SetActive (true);
		}
	}

	void OnTriggerExit(Collider coll){
		if (coll.tag == "Player") {
			// If the collider isn't listed, Find returns null and Remove leaves the list
			// unchanged.
			allColl.Remove(allColl.Find(x => x == coll));
			cs = coll.GetComponent<carSetup> ();
			cs.mchcm.carIn.SetActive (false);
		}
	}

	[PunRPC]
	void hpMaszyna(byte type){
		// A wreck is already breaking apart; later hits change nothing.
		if (hpValue <= 0) {
			return;
		}
		switch (type) {
		case 0:
			hpValue--;
			break;
		case 1:
			hpValue -= 10;
			break;
		}
		// The bar's width follows hp out of 100. For example, 90 hp gives an x scale of 0.9.
		pasekHP.localScale = new Vector3 ((float)hpValue/100, 1f, 1f);
		if (hpValue <= 0) {
			Destroy (sc);
			Destroy (chCtrl);
			if (transform.GetComponent<Rigidbody> () != null) {
				Destroy (transform.GetComponent<Rigidbody> ());
			}
			if (transform.tag != "robot") {
				if (transform.GetComponent<MeshCollider> ()) {
					Destroy(transform.GetComponent<MeshCollider> ());
				} else if (transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>()){
					Destroy(transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>());
				}
			}
			// Destroy only takes effect after the frame, so sc still exists here. A disabled
			// trigger means someone is aboard, so the owner's client ejects the last child, which
			// allowIn parented there.
			if (sc && !sc.enabled && pv.owner == PhotonNetwork.player) {
				Transform o = transform.GetChild (transform.childCount - 1);
				o.GetComponent<carSetup> ().getInToCar ();
				o.GetComponent<mainCharacterCtrlMulti> ().carIn.SetActive (false);
			}
			for(int i = 0; i < allColl.Count; i++){
				allColl[i].GetComponent<carSetup> ().mchcm.carIn.SetActive (false);
			}
			foreach (GameObject g in robotParts) {
				g.transform.tag = "Untagged";
				// Each part gets a random push of up to 100 on each axis.
				g.AddComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-100f, 100f), Random.Range (-100f, 100f), Random.Range (-100f, 100f)));
				g.AddComponent<zniszcz> ().czasDoZniszczenia = 15f;
			}
			// Robots get 15 on czasDoZniszczenia and all other vehicles get 0.5.
			if (transform.tag == "robot") {
				transform.gameObject.AddComponent<zniszcz> ().czasDoZniszczenia = 15f;
				transform.GetComponent<zniszcz> ().multi = true;
			} else {
				transform.gameObject.AddComponent<zniszcz> ().czasDoZniszczenia = 0.5f;
				transform.GetComponent<zniszcz> ().multi = true;
			}
			Instantiate (Resources.Load("effectExplosion"), transform.position, Quaternion.identity);
		}
	}

	[PunRPC]
	void allowIn(bool allow, int idOfCharacter){
		// Runs on every client with the character's view ID. allow false means boarding and true
		// means leaving.
		m = PhotonView.Find(idOfCharacter).transform.GetComponent<mainCharacterCtrlMulti>();
		if (!allow) {
			inObj = true;
			// The boarding character's own carSetup, not whoever last came or went by the trigger.
			cs = m.GetComponent<carSetup> ();
			if (m._rBody) {
				if (cs) {
					cs.mchcm.carIn.SetActive (true);
				}
				m._rBody.enabled = false;
			} else {
				m.GetComponent<BoxCollider> ().enabled = false;
			}
			// Parenting makes the character travel with the vehicle. hpMaszyna later finds the
			// character as the last child.
			m.transform.SetParent(transform);
			m.pasekEnergii.SetActive (false);
			m.ren.gameObject.SetActive (false);
			if (transform.GetComponent<airplaneCtrl> ()) {
				airplaneCtrl samolot = transform.GetComponent<airplaneCtrl> ();
				if (samolot.smiglo) {
					transform.GetChild (2).GetComponent<Animator> ().enabled = true;
				}
			}
		} else {
			inObj = false;
			col = null;
			m.transform.SetParent(null);
			m.pasekEnergii.SetActive (true);
			m.ren.gameObject.SetActive (true);
			if (m._rBody) {
				m._rBody.enabled = true;
			} else {
				m.GetComponent<BoxCollider> ().enabled = true;
			}
			if (transform.GetComponent<airplaneCtrl> ()) {
				airplaneCtrl samolot = transform.GetComponent<airplaneCtrl> ();
				if (samolot.smiglo) {
					transform.GetChild (2).GetComponent<Animator> ().enabled = false;
				}
			}
		}
		// The trigger is on only while the vehicle is free, so no new player registers while it is
		// occupied.
		transform.GetComponent<SphereCollider> ().enabled = allow;
		for (int i = 0; i < allColl.Count; i++) {
			if (pv.owner != PhotonNetwork.player) {
				allColl [i].GetComponent<carSetup> ().mchcm.carIn.SetActive (false);
			}
		}
		allColl.Clear ();
	}

	/// <summary>
	/// Reapplies the boarded look to the character aboard, if any, when the room is joined.
	/// </summary>
	void OnJoinedRoom(){
		if (inObj && m != null) {
			m.transform.SetParent(transform);
			m.pasekEnergii.SetActive (false);
			m.ren.gameObject.SetActive (false);
		}
	}

	IEnumerator tankCtrl(){
		while (inObj) {
			if (pv.isMine) {
				// OverlapBox takes half extents, so this box is centred 60 units ahead and spans
				// 0.2 by 100 by 80.
				Collider[] c = Physics.OverlapBox (transform.position + (transform.forward * 60f), new Vector3 (0.1f, 50f, 40f), transform.rotation);
				for (int i = 0; i < c.Length; i++) {
					if (s){
						s.setTargetTank (false, null);
						s = null;
					}
					cs.mchcm.celownik.localPosition = new Vector3 (0f, 100f);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Moves the robot from CnControls input and picks a target in a box ahead of it.
	/// </summary>
	IEnumerator robotCtrl(){
		while (inObj) {
			if (pv.isMine) {
				Vector3 input;
				input = new Vector3 (CnControls.CnInputManager.GetAxis ("Horizontal"), CnControls.CnInputManager.GetAxis ("Vertical"), 0);
				// Dead zone: an axis reading of 0.03 gives 0.0009 and counts as idle.
				if (input.sqrMagnitude > 0.001f) {
					mojAnimator.playbackTime = 1;
					if (!mojAnimator.GetBool ("biegnie")) {
						mojAnimator.SetBool ("biegnie", true);
					}
					// The stick's y axis becomes forward movement in the robot's local space,
					// scaled by 10. SimpleMove adds gravity itself.
					chCtrl.SimpleMove (transform.TransformDirection (input.x, 0f, input.y) * 10);
				} else {
					mojAnimator.playbackTime = 0;
					if (mojAnimator.GetBool ("biegnie")) {
						mojAnimator.SetBool ("biegnie", false);
					}
				}
				Collider[] c = Physics.OverlapBox (transform.position + (transform.forward * 60f), new Vector3 (4f, 50f, 40f), transform.rotation);
				for (int i = 0; i < c.Length; i++) {
					if (c [i].tag == "Player") {
						mainCharacterCtrlMulti mchcmTemp = c [i].GetComponent<mainCharacterCtrlMulti> ();
						// A player is targeted only while their renderer is visible to some
						// camera. Vehicles with the listed tags are always targeted.
						if (mchcmTemp.ren.isVisible) {
							s = cs.mchcm.strzelanieZrobota.GetComponent<strzelanieZrobota_multi> ();
							s.setTarget (true, c [i].transform);
							// The marker is placed at the target's screen pixel position.
							cs.mchcm.celownik.position = Camera.main.WorldToScreenPoint (c [i].transform.position);
							break;
						}
					} else if (c [i].tag == "maszyna" || c [i].tag == "car_Col" || c [i].tag == "airplane" || c [i].tag == "tank_Col") {
						s = cs.mchcm.strzelanieZrobota.GetComponent<strzelanieZrobota_multi> ();
						s.setTarget (true, c [i].transform);
						cs.mchcm.celownik.position = Camera.main.WorldToScreenPoint (c [i].transform.position);
						break;
					}
					// Runs for every collider before a match, clearing the previous target and
					// recentring celownik. A match breaks out before reaching this.
					if (s) {
						s.setTarget (false, null);
						s = null;
					}
					cs.mchcm.celownik.localPosition = Vector3.zero;
				}
			}
			yield return null;
		}
	}
}
