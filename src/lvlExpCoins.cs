/*
 * Fills three child Text labels, in child order, with the saved player level, experience out of
 * 100 and coin count from PlayerPrefs when the object starts; any missing key shows as 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class lvlExpCoins : MonoBehaviour {

	void Start () {
		transform.GetChild(0).GetComponent<Text>().text = string.Format("LEVEL: {0}", PlayerPrefs.GetInt("lvlOfPlayer").ToString());
		transform.GetChild(1).GetComponent<Text>().text = string.Format("EXP: {0}/100", PlayerPrefs.GetInt("exp").ToString());
		transform.GetChild(2).GetComponent<Text>().text = string.Format("Coins: {0}", PlayerPrefs.GetInt("monety").ToString());
	}
}
