/*
 * Unlocks the first lvl children: with lvl 3, children 0 to 2 hide their child 1 overlay and their
 * Toggles become interactable.
 */
using UnityEngine;
using UnityEngine.UI;
public class unlockWeapon : MonoBehaviour {

	// Use this for initialization
	void Start () {
        int lvl = PlayerPrefs.GetInt("lvl");
        for(int i=0;i<lvl;i++)
        {
            transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
            transform.GetChild(i).GetComponent<Toggle>().interactable = true;
        }
	}

}
