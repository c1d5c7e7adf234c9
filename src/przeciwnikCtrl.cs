using UnityEngine;
using globalData;

// A single-player enemy. strzelajZbroni hits it through dostalZBroni; at zero hp it dies once:
// the kill is counted as strzelajZbroni counts one, its spawn point may make a new one, and it goes.
public class przeciwnikCtrl : MonoBehaviour {
	public int hp = 100;
	[HideInInspector]
	public spawnPoint sp; // set by the spawn point that made it

	bool zginal;

	// ogien is true for the flamethrower, which leaves no blood.
	public void dostalZBroni(Vector3 punkt, bool bronWrece, bool ogien, GameObject trafiony) {
		if (zginal)
			return;
		if (!ogien)
			Instantiate(Resources.Load<GameObject>("BloodSprayEffect"), punkt, Quaternion.identity);
		hp -= Random.Range(5, 10);
		if (hp <= 0)
			smierc();
	}

	void smierc() {
		zginal = true;
		int exp = Random.Range(5, 15);
		PlayerPrefs.SetInt("expGained", PlayerPrefs.GetInt("expGained") + exp);
		if (PlayerPrefs.GetInt("exp") >= 100) {
			PlayerPrefs.SetInt("lvlOfPlayer", PlayerPrefs.GetInt("lvlOfPlayer") + 1);
			PlayerPrefs.SetInt("exp", 0);
		} else {
			PlayerPrefs.SetInt("exp", PlayerPrefs.GetInt("exp") + exp);
		}
		PlayerPrefs.SetInt("killedEnemies", PlayerPrefs.GetInt("killedEnemies") + 1);
		dane.funkcjaPoziomow.dodajPunkt();

		// An enemy placed in the level by hand has no spawn point.
		if (sp != null) {
			sp.aktualnaIloscJednostek--;
			switch (sp.wyborJednostki) {
				case spawnPoint.rodzajJednostki.Czolgi:
					dane.aktualnaIloscCzolgow--;
					break;
				case spawnPoint.rodzajJednostki.Bombowce:
					dane.aktualnaIloscBombowcow--;
					break;
				case spawnPoint.rodzajJednostki.Helikoptery:
					dane.aktualnaIloscHelikopterow--;
					break;
				case spawnPoint.rodzajJednostki.WyrzutnieRakiet:
					dane.aktualnaIloscWyrzutni--;
					break;
				default: // the characters are counted as zombies
					dane.aktualnaIloscZombie--;
					break;
			}
		}
		Destroy(gameObject);
	}
}
