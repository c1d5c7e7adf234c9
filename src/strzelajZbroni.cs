/*
 * Runs the player character's weapon use. strzelaj picks a behaviour from the weapon name in
 * globalData.dane and starts the character animation. Most weapons then get a repeating per-weapon
 * tick; the rest get one delayed rzutObiektu call. Each gun tick spends ammo kept in PlayerPrefs
 * under "ammo<Name>_m" (magazine) and "ammo<Name>_k" (reserve), plays a sound and effect, and
 * raycasts for a przeciwnikCtrl, falling back to reload or stop when the magazine is empty.
 * przestanStrzelac ends firing and schedules koniecStrzelania, which cancels the ticks and re-arms
 * strzelaj. A separate coroutine chain raycasts every 0.05 s for SharkCharacter targets and awards
 * exp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class strzelajZbroni : MonoBehaviour
{
	/// <summary>
	/// Set while a firing sequence runs; strzelaj returns early while it is true, and only
	/// koniecStrzelania clears it.
	/// </summary>
	private bool juzMogeStrzelac;

	private GameObject utworzonaBron;

	private Rigidbody RButworzonejBroni;

	/// <summary>
	/// Indexed by rzutObiektu: 0 noz, 1 granat, 2 koktajl, 3 trucizna, 4 c4, 5 bazooka. Each prefab
	/// needs a Rigidbody, since the component is used without a null check.
	/// </summary>
	public GameObject[] obiektyDoRzucania;

	public Transform pktUtworzeniaBroni;

	public Transform pktWystrzalu;

	public Transform pktUtworzeniaRakiety;

	/// <summary>
	/// True for weapons driven by InvokeRepeating; koniecStrzelania cancels invokes and stops the
	/// effect only when it is set.
	/// </summary>
	private bool bronReczna;

	/// <summary>
	/// True for topor, katana and pila; strzelil then limits its ray to 2 units and passes the flag
	/// on to the enemy hit.
	/// </summary>
	private bool bronTrzymanaWrece;

	public void strzelaj()
	{
		string nazwaAktualnejBroni = globalData.dane.nazwaAktualnejBroni;
		if (juzMogeStrzelac)
		{
			return;
		}
		// Set before the switch so a second call while firing cannot stack another repeating tick
		// on top of the first.
		juzMogeStrzelac = true;
		switch (nazwaAktualnejBroni)
		{
		case "pistolet":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("pistolet_anim");
			// First tick after 0.07 s, then every 0.767 s until CancelInvoke in koniecStrzelania;
			// the other cases differ only in animation, method, delay and interval.
			InvokeRepeating("dzwiekPistoletu", 0.07f, 0.767f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "shotgun":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("shotgun_anim");
			InvokeRepeating("dzwiekShotguna", 0.07f, 0.4f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "m16":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
			InvokeRepeating("dzwiekM16", 0.07f, 0.783f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "minigun":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
			InvokeRepeating("dzwiekMinigun", 0f, 1.4f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "tesla":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("pistolet_anim");
			InvokeRepeating("dzwiekTesla", 0f, 1.04f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "topor":
			bronReczna = true;
			bronTrzymanaWrece = true;
			globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
			InvokeRepeating("dzwiekTopor", 0f, 1.04f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "katana":
			bronReczna = true;
			bronTrzymanaWrece = true;
			globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
			InvokeRepeating("dzwiekKatana", 0f, 1.04f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "pila":
			bronReczna = true;
			bronTrzymanaWrece = true;
			globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
			InvokeRepeating("dzwiekPila", 0f, 1.04f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		case "miotacz":
			bronReczna = true;
			bronTrzymanaWrece = false;
			globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
			InvokeRepeating("dzwiekMiotacz", 0f, 0.5f);
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		// Thrown items and bazooka get no repeating tick, just one rzutObiektu call: 0.3 s after
		// the animation starts for bazooka, 0.5 s for the rest.
		default:
			bronReczna = false;
			bronTrzymanaWrece = false;
			if (globalData.dane.nazwaAktualnejBroni == "bazooka")
			{
				globalData.dane.animatorGlownejPostaci.Play("shotgun_anim");
			}
			else
			{
				globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
				globalData.dane.gameCtrl.wlaczDzwiek(6);
			}
			if (globalData.dane.nazwaAktualnejBroni == "bazooka")
			{
				Invoke("rzutObiektu", 0.3f);
			}
			else
			{
				Invoke("rzutObiektu", 0.5f);
			}
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", true);
			break;
		}
	}

	private void wlaczEfektOgnia()
	{
		globalData.dane.efektBroni.Stop();
		globalData.dane.efektBroni.Play();
	}

	/// <summary>
	/// Also reached from every gun tick that finds the magazine empty, and at the end of each
	/// rzutObiektu call.
	/// </summary>
	public void przestanStrzelac()
	{
		globalData.dane.animatorGlownejPostaci.SetBool("strzela", false);
		if (globalData.dane.nazwaAktualnejBroni != "bazooka")
		{
			// The sound is stopped 0.47 s later on gameCtrl; bazooka skips this.
			globalData.dane.gameCtrl.Invoke("zatrzymajDzwiek", 0.47f);
		}
		if (globalData.dane.efektBroni != null)
		{
			globalData.dane.efektBroni.Stop();
			globalData.dane.efektBroni.Clear();
		}
		// Cancelling ticks and re-arming strzelaj happen 0.15 s later in koniecStrzelania.
		Invoke("koniecStrzelania", 0.15f);
	}

	private void koniecStrzelania()
	{
		if (bronReczna)
		{
			// With no argument this cancels every pending Invoke on this behaviour, both the
			// repeating tick and any queued rzutObiektu or koniecStrzelania.
			CancelInvoke();
			if (globalData.dane.efektBroni != null)
			{
				globalData.dane.efektBroni.Stop();
			}
			globalData.dane.animatorGlownejPostaci.SetBool("strzela", false);
		}
		// While layer 0 is still in rzut_anim the guard stays set, so strzelaj stays blocked until
		// a later koniecStrzelania runs outside that state.
		if (!globalData.dane.animatorGlownejPostaci.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim"))
		{
			juzMogeStrzelac = false;
		}
	}

	/// <summary>
	/// With rounds in the magazine, one is spent and the tick plays sound 1, the effect and the
	/// raycast. With the magazine empty but reserve left, it reloads up to 20 and stops. With both
	/// empty it just stops. Shotgun (7), M16 (30) and minigun (100) follow the same shape.
	/// </summary>
	private void dzwiekPistoletu()
	{
		if (PlayerPrefs.GetInt("ammoPistolet_m") > 0)
		{
			aktualnijAmmoBroni("Pistolet");
			globalData.dane.gameCtrl.wlaczDzwiek(1);
			wlaczEfektOgnia();
			strzelil();
		}
		else if (PlayerPrefs.GetInt("ammoPistolet_k") > 0)
		{
			przeladujAmmo("Pistolet", 20);
			przestanStrzelac();
		}
		else
		{
			przestanStrzelac();
		}
	}

	private void dzwiekShotguna()
	{
		if (PlayerPrefs.GetInt("ammoShotgun_m") > 0)
		{
			aktualnijAmmoBroni("Shotgun");
			globalData.dane.gameCtrl.wlaczDzwiek(2);
			wlaczEfektOgnia();
			strzelil();
		}
		else if (PlayerPrefs.GetInt("ammoShotgun_k") > 0)
		{
			przeladujAmmo("Shotgun", 7);
			przestanStrzelac();
		}
		else
		{
			przestanStrzelac();
		}
	}

	private void dzwiekM16()
	{
		if (PlayerPrefs.GetInt("ammoM16_m") > 0)
		{
			aktualnijAmmoBroni("M16");
			globalData.dane.gameCtrl.wlaczDzwiek(3);
			wlaczEfektOgnia();
			strzelil();
		}
		else if (PlayerPrefs.GetInt("ammoM16_k") > 0)
		{
			przeladujAmmo("M16", 30);
			przestanStrzelac();
		}
		else
		{
			przestanStrzelac();
		}
	}

	private void dzwiekMinigun()
	{
		if (PlayerPrefs.GetInt("ammoMinigun_m") > 0)
		{
			aktualnijAmmoBroni("Minigun");
			globalData.dane.gameCtrl.wlaczDzwiek(4);
			wlaczEfektOgnia();
			strzelil();
		}
		else if (PlayerPrefs.GetInt("ammoMinigun_k") > 0)
		{
			// Stop comes before reload here, unlike the other guns; both still run in the same
			// tick.
			przestanStrzelac();
			przeladujAmmo("Minigun", 100);
		}
		else
		{
			przestanStrzelac();
		}
	}

	/// <summary>
	/// Tesla and miotacz have no reserve: aktualnijAmmo spends one per tick and an empty count only
	/// stops firing.
	/// </summary>
	private void dzwiekTesla()
	{
		if (PlayerPrefs.GetInt("ammoTesla_m") > 0)
		{
			aktualnijAmmo("Tesla");
			globalData.dane.gameCtrl.wlaczDzwiek(5);
			wlaczEfektOgnia();
			strzelil();
		}
		else
		{
			przestanStrzelac();
		}
	}

	private void dzwiekMiotacz()
	{
		if (PlayerPrefs.GetInt("ammoMiotacz_m") > 0)
		{
			aktualnijAmmo("Miotacz");
			globalData.dane.gameCtrl.wlaczDzwiek(7);
			wlaczEfektOgnia();
			strzelil();
		}
		else
		{
			przestanStrzelac();
		}
	}

	/// <summary>
	/// In-hand weapons spend no ammo; each tick is just a sound and a short ray.
	/// </summary>
	private void dzwiekTopor()
	{
		globalData.dane.gameCtrl.wlaczDzwiek(6);
		strzelil();
	}

	private void dzwiekKatana()
	{
		globalData.dane.gameCtrl.wlaczDzwiek(6);
		strzelil();
	}

	private void dzwiekPila()
	{
		globalData.dane.gameCtrl.wlaczDzwiek(8);
		strzelil();
	}

	private void rzutObiektu()
	{
		// Reset so the push below only applies to something spawned by this call; with no ammo
		// nothing is thrown, but firing still stops.
		utworzonaBron = null;
		if (globalData.dane.nazwaAktualnejBroni == "noz")
		{
			if (PlayerPrefs.GetInt("ammoNoz_m") > 0)
			{
				utworzonaBron = Object.Instantiate(obiektyDoRzucania[0], pktUtworzeniaBroni.position, Quaternion.identity);
				// Only noz copies the spawn point's rotation; other throwables keep the identity
				// rotation.
				utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
				aktualnijAmmo("Noz");
			}
		}
		else if (globalData.dane.nazwaAktualnejBroni == "granat")
		{
			if (PlayerPrefs.GetInt("ammoGranat_m") > 0)
			{
				utworzonaBron = Object.Instantiate(obiektyDoRzucania[1], pktUtworzeniaBroni.position, Quaternion.identity);
				aktualnijAmmo("Granat");
			}
		}
		else if (globalData.dane.nazwaAktualnejBroni == "koktajl")
		{
			if (PlayerPrefs.GetInt("ammoKoktajl_m") > 0)
			{
				utworzonaBron = Object.Instantiate(obiektyDoRzucania[2], pktUtworzeniaBroni.position, Quaternion.identity);
				aktualnijAmmo("Koktajl");
			}
		}
		else if (globalData.dane.nazwaAktualnejBroni == "trucizna")
		{
			if (PlayerPrefs.GetInt("ammoTrucizna_m") > 0)
			{
				utworzonaBron = Object.Instantiate(obiektyDoRzucania[3], pktUtworzeniaBroni.position, Quaternion.identity);
				aktualnijAmmo("Trucizna");
			}
		}
		else if (globalData.dane.nazwaAktualnejBroni == "c4")
		{
			if (PlayerPrefs.GetInt("ammoC4_m") > 0)
			{
				utworzonaBron = Object.Instantiate(obiektyDoRzucania[4], pktUtworzeniaBroni.position, Quaternion.identity);
				aktualnijAmmo("C4");
			}
		}
		else if (globalData.dane.nazwaAktualnejBroni == "bazooka" && PlayerPrefs.GetInt("ammoBazooka_m") > 0)
		{
			globalData.dane.gameCtrl.wlaczDzwiek(10);
			utworzonaBron = Object.Instantiate(obiektyDoRzucania[5], pktUtworzeniaRakiety.position, Quaternion.identity);
			utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
			RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
			RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 6000f);
			aktualnijAmmo("Bazooka");
			przestanStrzelac();
			return;
		}
		if (utworzonaBron != null)
		{
			RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
			// The spawn point's forward, in world space, times 1000.
			RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 1000f);
		}
		przestanStrzelac();
	}

	public void zacznijStrzelac()
	{
		// Started by name so StopCoroutine("strzelam") in przestanStrzelacZbroni can stop the
		// chain.
		StartCoroutine("strzelam");
	}

	private IEnumerator strzelam()
	{
		yield return new WaitForSeconds(0.05f);
		float odlegosc = float.PositiveInfinity;
		RaycastHit hit;
		// A miss leaves hit.collider null, which the check below handles.
		Physics.Raycast(pktWystrzalu.position, pktWystrzalu.TransformDirection(Vector3.forward), out hit, odlegosc);
		Debug.DrawRay(pktWystrzalu.position, pktWystrzalu.TransformDirection(Vector3.forward) * 100f, Color.green, 1f);
		if (hit.collider != null && hit.collider.tag == "enemy")
		{
			Object.Instantiate(Resources.Load<GameObject>("BloodSprayEffect"), hit.point, Quaternion.identity);
			SharkCharacter rekin = hit.collider.GetComponent<SharkCharacter>();
			rekin.Hit();
			// The int Random.Range excludes its upper bound, so damage is 5 to 9; a SharkCharacter
			// with 8 hp dies in one or two hits.
			rekin.hp -= Random.Range(5, 10);
			if (rekin.hp <= 0)
			{
				rekin.Death();
				// Gives 5 to 14 exp; expGained always receives it, unlike exp below.
				int expEarned = Random.Range(5, 15);
				PlayerPrefs.SetInt("expGained", PlayerPrefs.GetInt("expGained") + expEarned);
				// The level-up is checked against the stored exp before this kill is added: at 100
				// or more the level rises and exp resets to 0 without adding expEarned; below 100,
				// expEarned is added.
				if (PlayerPrefs.GetInt("exp") >= 100)
				{
					PlayerPrefs.SetInt("lvlOfPlayer", PlayerPrefs.GetInt("lvlOfPlayer") + 1);
					PlayerPrefs.SetInt("exp", 0);
				}
				else
				{
					PlayerPrefs.SetInt("exp", PlayerPrefs.GetInt("exp") + expEarned);
				}
				PlayerPrefs.SetInt("killedEnemies", PlayerPrefs.GetInt("killedEnemies") + 1);
				globalData.dane.funkcjaPoziomow.dodajPunkt();
			}
		}
		// Each pass starts a fresh coroutine after its work, giving one ray every 0.05 s until
		// stopped by name.
		StartCoroutine("strzelam");
	}

	public void przestanStrzelacZbroni()
	{
		StopCoroutine("strzelam");
	}

	private void strzelil()
	{
		RaycastHit hit;
		float dlKoncowa = float.PositiveInfinity;
		if (bronTrzymanaWrece)
		{
			// In-hand weapons only reach 2 units; all others cast without a length limit.
			dlKoncowa = 2f;
		}
		Physics.Raycast(pktWystrzalu.position, pktWystrzalu.TransformDirection(Vector3.forward), out hit, dlKoncowa);
		if (hit.collider != null && hit.collider.tag == "przeciwnik")
		{
			przeciwnikCtrl przeciwnik = hit.collider.GetComponent<przeciwnikCtrl>();
			// Only miotacz passes true as the third argument.
			if (globalData.dane.nazwaAktualnejBroni == "miotacz")
			{
				przeciwnik.dostalZBroni(hit.point, bronTrzymanaWrece, true, hit.collider.gameObject);
			}
			else
			{
				przeciwnik.dostalZBroni(hit.point, bronTrzymanaWrece, false, hit.collider.gameObject);
			}
		}
	}

	private void aktualnijAmmo(string bron)
	{
		int ammoM = PlayerPrefs.GetInt("ammo" + bron + "_m");
		// The prefix decrement saves and shows the reduced count, e.g. stored 5 becomes "4", with
		// no reserve shown.
		PlayerPrefs.SetInt("ammo" + bron + "_m", --ammoM);
		globalData.dane.ammoCount.text = ammoM.ToString();
	}

	private void aktualnijAmmoBroni(string bron)
	{
		int ammoM = PlayerPrefs.GetInt("ammo" + bron + "_m");
		if (bron == "Minigun")
		{
			// Minigun spends 2 to 9 per tick, so a magazine of 3 can end at -6. The next tick
			// treats that as empty, and the reload overwrites it.
			ammoM -= Random.Range(2, 10);
		}
		else
		{
			ammoM--;
		}
		PlayerPrefs.SetInt("ammo" + bron + "_m", ammoM);
		// Shows "magazine/reserve", e.g. 30 and 60 before a pistol tick gives "29/60".
		globalData.dane.ammoCount.text = ammoM + "/" + PlayerPrefs.GetInt("ammo" + bron + "_k");
	}

	/// <summary>
	/// The magazine is set to ileDodac, or to what the reserve holds if less, and that amount is
	/// taken from the reserve, e.g. pistol reserve 45 with 20 gives 20 in the magazine and 25 in
	/// reserve, shown as "20/25"; a reserve of 5 gives "5/0".
	/// </summary>
	private void przeladujAmmo(string bron, int ileDodac)
	{
		globalData.dane.gameCtrl.wlaczDzwiek(13);
		int ammoK = PlayerPrefs.GetInt("ammo" + bron + "_k");
		ileDodac = (int)Mathf.Min(ileDodac, ammoK);
		ammoK -= ileDodac;
		PlayerPrefs.SetInt("ammo" + bron + "_k", ammoK);
		// Any leftover magazine value is replaced, not added to, including a below-zero minigun
		// count.
		PlayerPrefs.SetInt("ammo" + bron + "_m", ileDodac);
		int ammoM = PlayerPrefs.GetInt("ammo" + bron + "_m");
		globalData.dane.ammoCount.text = ammoM + "/" + ammoK;
	}
}
