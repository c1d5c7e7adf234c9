using UnityEngine;
using globalData;

// Level points: each kill adds one; at instalujDane.liczbaPkt the level is done, "lvl" goes up by
// one and the game returns to the menu as it does at death.
public class poziomy : MonoBehaviour {

	void Awake() {
		dane.funkcjaPoziomow = this;
		dane.liczbaPunktow = 0;
	}

	public void dodajPunkt() {
		dane.liczbaPunktow++;
		if (dane.liczbaPunktow == instalujDane.getInstance.liczbaPkt) {
			PlayerPrefs.SetInt("lvl", PlayerPrefs.GetInt("lvl") + 1);
			dane.gameCtrl.koniecGryLvl();
		}
	}
}
