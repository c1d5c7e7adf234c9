/*
 * Fills the end-screen texts from values saved in PlayerPrefs and adds kwota coins per killed
 * enemy to the saved coin total.
 */
using UnityEngine;
using UnityEngine.UI;

public class statsEnd : MonoBehaviour {
	public Text[] txt;
    [Header("--------Kwota Pieniedzy Za Jednego Robota------------")]
	public int kwota;
    // Use this for initialization
    void Start() {
		
        int enemyskilled = PlayerPrefs.GetInt("killedEnemies");
        txt [0].text = "ENEMIES KILLED: "+enemyskilled.ToString();
        txt [2].text = "EXP GAINED: "+PlayerPrefs.GetInt("expGained").ToString();
        txt [3].text = "COINS EARNED: "+PlayerPrefs.GetInt("coinsEarned").ToString();
        // This runs on every Start, so with 4 kills and kwota 25 each load of the screen adds 100
        // coins to the saved total "monety".
        PlayerPrefs.SetInt("monety",PlayerPrefs.GetInt("monety")+enemyskilled*kwota);

    }
}
