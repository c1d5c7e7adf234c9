/*
 * Drives the local player's weapon use in a networked match. strzelaj picks the behaviour from the
 * selected weapon name: firearms and melee weapons get a repeating callback through
 * InvokeRepeating, while thrown objects and the bazooka get one delayed rzutObiektu call. Each
 * callback spends ammo kept in PlayerPrefs under "ammo<Name>_m" (magazine) and "ammo<Name>_k"
 * (reserve), plays a sound and effect, and casts a ray in strzelil. Hits from that ray reach other
 * clients through Photon RPCs and network-instantiated blood or spark objects. Stopping runs
 * through przestanStrzelac, which 0.15 s later calls koniecStrzelania to cancel the callback and,
 * unless the throw animation is playing, release the juzMogeStrzelac latch.
 */
using UnityEngine;
using UnityEngine.UI;

public class strzelajZbroniMulti : MonoBehaviour {


	
	public GameObject[] obiektyDoRzucania;
	/// <summary>
	/// Spawn point for thrown objects; its forward axis sets the push direction for every thrown
	/// object and the bazooka rocket, and its rotation is copied onto knives and rockets.
	/// </summary>
	public Transform pktUtworzeniaBroni;

	/// <summary>
	/// Last object spawned by rzutObiektu; it is reset to null at the start of each call, so a
	/// throw with no ammo leaves nothing to push.
	/// </summary>
	private GameObject utworzonaBron;
	private Rigidbody RButworzonejBroni;

	private bool bronReczna; // ani bron strzelajaca ani rzucana beda na true czyli pistolet,m16.shotgun etc
	private bool bronTrzymanaWrece; //bron do walki wrecz: topor, katana, pila
	/// <summary>
	/// Start latch: true while a firing sequence runs, so strzelaj ignores further calls until
	/// koniecStrzelania sets it back to false.
	/// </summary>
	private bool juzMogeStrzelac;
	public Transform  pktWystrzalu;
	public Transform pktUtworzeniaRakiety;
	public Animator animatorGlownejPostaci;
	public Text ammoTxt;
	public instalujDaneMulti gameCtrl;
	/// <summary>
	/// Public, but strzelil and subtractHp overwrite it with the PhotonView of whatever was last
	/// hit.
	/// </summary>
	public PhotonView pv;
	public GameObject krew;
	/// <summary>
	/// Set by strzelil to the tagged root of a hit robot, car or tank and read by subtractHp, so it
	/// must be assigned before that call.
	/// </summary>
	private Transform getParent;

	/// <summary>
	/// Starts one firing sequence for gameCtrl.nazwaWybranejBroni. Firearms and melee weapons
	/// repeat their callback at the given period until przestanStrzelac; for example topor repeats
	/// every 0.13*8 = 1.04 s and miotacz every 0.25*2 = 0.5 s. Any other name is treated as a
	/// throwable or bazooka and fires once.
	/// </summary>
	public void strzelaj () {

		string nazwa = gameCtrl.nazwaWybranejBroni;
		if (juzMogeStrzelac == false) { //zabezpieczenie przed podwojonym rzutem
			juzMogeStrzelac = true;
			switch (nazwa) {
				case "pistolet":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("pistolet_anim");
					InvokeRepeating ("dzwiekPistoletu", 0.07f, 0.767f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;
				case "shotgun":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("shotgun_anim");
					InvokeRepeating ("dzwiekShotguna", 0.07f, 0.4f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;
				case "m16":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("minigun_anim");
					InvokeRepeating ("dzwiekM16", 0.07f, 0.783f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;

				case "minigun":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("minigun_anim");
					InvokeRepeating ("dzwiekMinigun", 0.0f, 1.4f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	


				case "tesla":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("pistolet_anim");
					InvokeRepeating ("dzwiekTesla", 0.0f, 1.04f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	

				case "topor":
					bronReczna = true;
					// Melee: the repeating callback does no ammo check, and strzelil limits the
					// ray to 2 units.
					bronTrzymanaWrece = true;
					animatorGlownejPostaci.Play ("rzut_anim");
					InvokeRepeating ("dzwiekTopor", 0.0f, 0.13f * 8);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	

				case "katana":
					bronReczna = true;
					bronTrzymanaWrece = true;
					animatorGlownejPostaci.Play ("rzut_anim");
					InvokeRepeating ("dzwiekKatana", 0.0f, 1.04f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	

				case "pila":
					bronReczna = true;
					bronTrzymanaWrece = true;
					animatorGlownejPostaci.Play ("rzut_anim");
					InvokeRepeating ("dzwiekPila", 0.0f, 1.04f);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	
				case "miotacz":
					bronReczna = true;
					bronTrzymanaWrece = false;
					animatorGlownejPostaci.Play ("minigun_anim");
					InvokeRepeating ("dzwiekMiotacz", 0.0f, 0.25f * 2);
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;	


				// Unlisted names land here. The bazooka check reads
				// globalData.dane.nazwaAktualnejBroni, not the name the switch uses, and only a
				// match gets the 0.3 s delay and no throw animation.
				default:
					bronReczna = false; //ustawiamy na false aby animacja nie zapetlila a wystarczy jak sie odegra raz
					bronTrzymanaWrece = false;
					if (globalData.dane.nazwaAktualnejBroni == "bazooka") {
						animatorGlownejPostaci.Play ("shotgun_anim");
					} else {
						animatorGlownejPostaci.Play ("rzut_anim");
						animatorGlownejPostaci.SetBool ("rzut", true);
						gameCtrl.wlaczDzwiek (6);

					}
					if (globalData.dane.nazwaAktualnejBroni == "bazooka") {
						Invoke ("rzutObiektu", 0.3f);
					} else {
						Invoke ("rzutObiektu", 0.5f); 
					}
					animatorGlownejPostaci.SetBool ("strzela", true);
					break;				
				}


		}

	}
	/// <summary>
	/// Stopping and then playing restarts the weapon particle system, so each shot begins a fresh
	/// emission.
	/// </summary>
	private void wlaczEfektOgnia() {
		globalData.dane.efektBroni.Stop ();
		globalData.dane.efektBroni.Play ();
	}

	//metoda z animacji
	public void przestanStrzelac() {
		animatorGlownejPostaci.SetBool ("strzela", false);

		if (globalData.dane.nazwaAktualnejBroni != "bazooka") {
			gameCtrl.Invoke ("zatrzymajDzwiek", 0.47f);
		}
		if (globalData.dane.efektBroni != null) {
			globalData.dane.efektBroni.Stop ();
			globalData.dane.efektBroni.Clear (); //koniecznie czysczenie buforu czasoby
		}
		// przestanStrzelac can run more than once per sequence, from an animation event and from
		// the ammo callbacks, and each run schedules its own koniecStrzelania.
		Invoke ("koniecStrzelania", 0.15f);
	}
	/// <summary>
	/// For firearms and melee (bronReczna true), the parameterless CancelInvoke stops every pending
	/// Invoke and InvokeRepeating on this component, including the weapon callback. The latch is
	/// released only when base layer 0 is not in rzut_anim; while that state plays, strzelaj stays
	/// blocked.
	/// </summary>
	private void koniecStrzelania () {
		if (bronReczna == true) { //zatrzymujemy wczesniej 
			CancelInvoke ();
			if (globalData.dane.efektBroni != null) {
				globalData.dane.efektBroni.Stop (); 
			}
			animatorGlownejPostaci.SetBool ("strzela", false);
		}
		if (!animatorGlownejPostaci.GetCurrentAnimatorStateInfo (0).IsName ("rzut_anim")) {
			juzMogeStrzelac = false;
		}
	}

	/// <summary>
	/// Repeating firearm tick, the same pattern as the shotgun, M16 and minigun ticks. It fires
	/// while the magazine has rounds; otherwise it reloads from reserve and stops, so the player
	/// must start firing again after every reload.
	/// </summary>
	private void dzwiekPistoletu(){
		if (PlayerPrefs.GetInt ("ammoPistolet_m") > 0) {
			aktualnijAmmoBroni ("Pistolet");
			gameCtrl.wlaczDzwiek(1);
			wlaczEfektOgnia ();
			strzelil ();
		} else if (PlayerPrefs.GetInt ("ammoPistolet_k") > 0) { //przeladowanie kolejnego magazynka
			// Rounds per reload: pistol 20, shotgun 7, M16 30, minigun 100.
			przeladujAmmo ("Pistolet", 20);
			przestanStrzelac (); 
		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}

	private void dzwiekShotguna() {
		if (PlayerPrefs.GetInt ("ammoShotgun_m") > 0) {
			aktualnijAmmoBroni ("Shotgun");
			gameCtrl.wlaczDzwiek(2);
			wlaczEfektOgnia ();
			strzelil ();
		} else if (PlayerPrefs.GetInt ("ammoShotgun_k") > 0) { //przeladowanie kolejnego magazynka
			przeladujAmmo ("Shotgun", 7);
			przestanStrzelac (); 
		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}

	private void dzwiekM16(){
		if (PlayerPrefs.GetInt ("ammoM16_m") > 0) {
			aktualnijAmmoBroni ("M16");
			gameCtrl.wlaczDzwiek(3);
			wlaczEfektOgnia ();
			strzelil ();
		} else if (PlayerPrefs.GetInt ("ammoM16_k") > 0) { //przeladowanie kolejnego magazynka
			przeladujAmmo ("M16", 30);
			przestanStrzelac (); 
		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}

	private void dzwiekMinigun() {
		if (PlayerPrefs.GetInt ("ammoMinigun_m") > 0) {
			aktualnijAmmoBroni ("Minigun");
			gameCtrl.wlaczDzwiek(4);
			wlaczEfektOgnia ();
			strzelil ();
		} else if (PlayerPrefs.GetInt ("ammoMinigun_k") > 0) { //przeladowanie kolejnego magazynka
			przestanStrzelac (); 
			przeladujAmmo ("Minigun", 100);

		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}

	/// <summary>
	/// Tesla and flamethrower ticks have no reserve step: an empty magazine just ends firing, and
	/// aktualnijAmmo shows the magazine count alone.
	/// </summary>
	private void dzwiekTesla() {
		if (PlayerPrefs.GetInt ("ammoTesla_m") > 0) {
			aktualnijAmmo ("Tesla");
			gameCtrl.wlaczDzwiek(5);
			wlaczEfektOgnia ();
			strzelil ();
		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}

	private void dzwiekMiotacz() {
		if (PlayerPrefs.GetInt ("ammoMiotacz_m") > 0) {
			aktualnijAmmo ("Miotacz");
			gameCtrl.wlaczDzwiek(7);
			wlaczEfektOgnia ();
			strzelil ();
		} else {
			przestanStrzelac (); //gdy brak amunicji zatrzymuje sie strzelanie
		}
	}


	/// <summary>
	/// Melee ticks spend no ammo; each one plays a sound and casts the 2-unit ray.
	/// </summary>
	private void dzwiekTopor(){
		gameCtrl.wlaczDzwiek(6);
		strzelil ();
	}

	private void dzwiekKatana() {
		gameCtrl.wlaczDzwiek(6);
		strzelil ();
	}

	private void dzwiekPila() {
		gameCtrl.wlaczDzwiek(8);
		strzelil ();
	}
		

	/// <summary>
	/// Runs once after the delay set in strzelaj. Each throwable needs a positive magazine count.
	/// The object is created with PhotonNetwork.Instantiate from the "bronie/" resource path, and
	/// most throwables get the multi flag set on their obiektRzucany component.
	/// </summary>
	private void rzutObiektu(){
		utworzonaBron = null;
		if (gameCtrl.nazwaWybranejBroni == "noz") {
			if (PlayerPrefs.GetInt ("ammoNoz_m") > 0) {
				utworzonaBron = PhotonNetwork.Instantiate("bronie/noz", pktUtworzeniaBroni.position, Quaternion.identity, 0);
				utworzonaBron.transform.rotation = this.pktUtworzeniaBroni.rotation; //ustawianie tylko po to, aby podkladka broni, miala w czym byc ustawio 
				aktualnijAmmo ("Noz");
			}
		} else if (gameCtrl.nazwaWybranejBroni == "granat") {
			if (PlayerPrefs.GetInt ("ammoGranat_m") > 0) {
				utworzonaBron = PhotonNetwork.Instantiate("bronie/granat", pktUtworzeniaBroni.position, Quaternion.identity, 0);
				aktualnijAmmo ("Granat");
				utworzonaBron.GetComponent<obiektRzucany>().multi = true;
			}
		} else if (gameCtrl.nazwaWybranejBroni == "koktajl") {
			if (PlayerPrefs.GetInt ("ammoKoktajl_m") > 0) {
				utworzonaBron = PhotonNetwork.Instantiate("bronie/koktajl", pktUtworzeniaBroni.position, Quaternion.identity, 0);
				aktualnijAmmo ("Koktajl");
				utworzonaBron.GetComponent<obiektRzucany>().multi = true;
			}
		} else if (gameCtrl.nazwaWybranejBroni == "trucizna") {
			if (PlayerPrefs.GetInt ("ammoTrucizna_m") > 0) {
				utworzonaBron = PhotonNetwork.Instantiate("bronie/trucizna", pktUtworzeniaBroni.position, Quaternion.identity, 0);
				aktualnijAmmo ("Trucizna");
				utworzonaBron.GetComponent<obiektRzucany>().multi = true;
			}
		}else if (gameCtrl.nazwaWybranejBroni == "c4") {
			if (PlayerPrefs.GetInt ("ammoC4_m") > 0) {
				utworzonaBron = PhotonNetwork.Instantiate("bronie/c4", pktUtworzeniaBroni.position, Quaternion.identity, 0);
				aktualnijAmmo ("C4");
				utworzonaBron.GetComponent<obiektRzucany>().multi = true;
			}
		}else if (gameCtrl.nazwaWybranejBroni == "bazooka") {
			// The rocket spawns at pktUtworzeniaRakiety but is aimed and pushed along
			// pktUtworzeniaBroni with force 6000. The early return skips the shared 1000-force
			// push below.
			if (PlayerPrefs.GetInt ("ammoBazooka_m") > 0) {
				gameCtrl.wlaczDzwiek(10);
				utworzonaBron = PhotonNetwork.Instantiate("bronie/nabojBazooki", pktUtworzeniaRakiety.position, Quaternion.identity, 0); 
				utworzonaBron.transform.rotation = this.pktUtworzeniaBroni.rotation; //ustawianie tylko po to, aby podkladka broni, miala w czym byc ustawio 
				RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody> ();
				RButworzonejBroni.AddForce (pktUtworzeniaBroni.transform.TransformDirection (Vector3.forward) * 6000);
				aktualnijAmmo ("Bazooka");
				utworzonaBron.GetComponent<obiektRzucany>().multi = true;
				przestanStrzelac (); //wystrzelilismy i od razu koniec strzelania
				return;

			}
		}
		// Clears the throw flag set in strzelaj; the bazooka path returns before this line and
		// never set the flag.
		animatorGlownejPostaci.SetBool ("rzut", false);
		if (utworzonaBron != null) { //bez amunicji nic nie powstalo, ale strzelanie i tak sie konczy
			RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody> ();
			RButworzonejBroni.AddForce (pktUtworzeniaBroni.transform.TransformDirection (Vector3.forward) * 1000);
		}
		przestanStrzelac (); //rzucilismy i od razu koniec strzelania


	}

	/// <summary>
	/// Resolves one shot or swing. The ray starts at pktWystrzalu along its forward axis with
	/// unlimited range, or 2 units for melee. With no hit, the out struct stays default and its
	/// collider is null, so nothing happens; otherwise the collider tag selects how damage is
	/// reported.
	/// </summary>
	private void strzelil() {
		RaycastHit hit;
		float dlKoncowa = Mathf.Infinity;
		if (bronTrzymanaWrece) { //bron do walki wrecz ma zasieg tylko 2 m
			dlKoncowa = 2;
		}
		Physics.Raycast(pktWystrzalu.position, pktWystrzalu.TransformDirection(Vector3.forward), out hit,dlKoncowa); //lecimy promyk, ustalone wyzej
		if (hit.collider != null) {
			if (hit.collider.tag == "przeciwnik") {
				// The enemy script is looked up on the parent of hit.transform, which is the
				// Rigidbody's transform when the collider has one.
				enemyCtrl enemyCtrl1 = hit.transform.parent.GetComponent<enemyCtrl> (); //pobieramy skrypt przeciwnika
				// Flamethrower hits only send the buffered RPC. Other weapons first take ownership
				// of the enemy's view if another player holds it, and spawn networked blood.
				if (globalData.dane.nazwaAktualnejBroni == "miotacz") {
					enemyCtrl1.pv.RPC ("atakowany", PhotonTargets.AllBuffered);
				} else {
					if (enemyCtrl1.pv.owner != PhotonNetwork.player) {

						enemyCtrl1.pv.TransferOwnership (PhotonNetwork.player);
					}
					PhotonNetwork.Instantiate ("krew", hit.point, Quaternion.identity, 0);
					enemyCtrl1.pv.RPC ("atakowany", PhotonTargets.AllBuffered);
				}

			} 
			else if (hit.collider.tag == "Player") {
				pv = hit.collider.GetComponent<PhotonView> ();
				// The RPC goes only to the owner of the hit player's view and carries the
				// shooter's player ID.
				pv.RPC ("graczDostalOdInnegoGracza", pv.photonView.owner, PhotonNetwork.player.ID);
				PhotonNetwork.Instantiate ("krew", hit.point, Quaternion.identity, 0);
				hit = new RaycastHit ();

			} 
			else if (hit.collider.tag == "maszyna") {
				getParent = hit.collider.transform.parent;
				// Climbs from the hit part to the ancestor tagged robot; such an ancestor must
				// exist, because the loop does not stop at the root.
				while (getParent.tag != "robot") {
					getParent = getParent.parent;
				}
				subtractHp (hit);
			}
			else if (hit.collider.tag == "car_Col") {
				getParent = hit.collider.transform.parent;
				while (getParent.tag != "car") {
					getParent = getParent.parent;
				}
				subtractHp (hit);
			}
			else if (hit.collider.tag == "tank_Col") {
				getParent = hit.collider.transform.parent;
				while (getParent.tag != "tank") {
					getParent = getParent.parent;
				}
				subtractHp (hit);
			} 
			else if (hit.collider.tag == "airplane") {
				// The airplane's PhotonView is taken from the hit collider's own transform, so no
				// parent walk is needed.
				getParent = hit.collider.transform;
				pv = getParent.GetComponent<PhotonView> ();
				pv.RPC ("hpMaszyna", PhotonTargets.AllBuffered, (byte)0);
				PhotonNetwork.Instantiate ("iskry", hit.point, Quaternion.identity, 0);
				hit = new RaycastHit ();

			}
		}

	}
	/// <summary>
	/// Sends hpMaszyna with a byte 0 argument to all clients, buffered so players who join later
	/// also receive it, and spawns sparks at the hit point. The PhotonView comes from the getParent
	/// field, not from the hit.
	/// </summary>
	private void subtractHp(RaycastHit hit) {
		pv = getParent.GetComponent<PhotonView> ();
		pv.RPC ("hpMaszyna", PhotonTargets.AllBuffered, (byte)0); 
		PhotonNetwork.Instantiate ("iskry", hit.point, Quaternion.identity, 0);
		hit = new RaycastHit ();
	}


	/// <summary>
	/// Spends one round of a weapon with no reserve pool. For example, "Granat" reads ammoGranat_m,
	/// 3 becomes 2, and the label shows 2 alone.
	/// </summary>
	private void aktualnijAmmo(string bron){
		int ammoM = PlayerPrefs.GetInt ("ammo"+bron+"_m");
		ammoM--;
		PlayerPrefs.SetInt ("ammo"+bron+"_m", ammoM);
		ammoTxt.text = ammoM.ToString ();
	}

	/// <summary>
	/// The minigun loses Random.Range(2, 10), an integer from 2 to 9, per tick, so its magazine can
	/// drop below zero (5 - 8 = -3); the next tick then sees no rounds and reloads. The label shows
	/// magazine/reserve, for example 29/90.
	/// </summary>
	private void aktualnijAmmoBroni(string bron){//akutalizujemy bronie, tutaj musimy wykorzystac metode randon poniewaz mamy dekrementacje gdy mamy Minigun
		int ammoM = PlayerPrefs.GetInt ("ammo"+bron+"_m"); 
		if (bron == "Minigun") {
			ammoM -= Random.Range (2, 10); //losowo ile nam wezmie mniej amunicji Miniguna dekrementujemy
		} else {
			ammoM--;
		}
		PlayerPrefs.SetInt ("ammo" + bron+"_m", ammoM);
		ammoTxt.text = ammoM.ToString () + "/" + PlayerPrefs.GetInt ("ammo" + bron+"_k").ToString (); //wyrzuca nam na tekst na wieksz

	}


	/// <summary>
	/// Takes at most ileDodac rounds from reserve and overwrites the magazine with that amount,
	/// dropping whatever was left in it. Example: a pistol with reserve 15 and ileDodac 20 ends
	/// with magazine 15, reserve 0 and label 15/0.
	/// </summary>
	private void przeladujAmmo(string bron, int ileDodac) {
		gameCtrl.wlaczDzwiek(13);
		int ammoK = PlayerPrefs.GetInt ("ammo"+bron+"_k");
		ileDodac = (int)Mathf.Min (ileDodac, ammoK); //nie wiecej niz zostalo w zapasie
		ammoK -= ileDodac; //po przez przyslonieto dekrementujemy amunicje kupiona o ileDodac ile dodamy
		PlayerPrefs.SetInt ("ammo" + bron+"_k", ammoK);
		PlayerPrefs.SetInt ("ammo" +bron+"_m", ileDodac);  //ustawiamy wartosc magazynka na pelny (lub reszte zapasu), czyli przeladowalismy
		int ammoM = PlayerPrefs.GetInt ("ammo"+bron+"_m"); //zbieramy za mowhniewacznie cala amunicje magazynkami
		ammoTxt.text = ammoM.ToString () + "/" + ammoK.ToString (); //wyrzuca nam na tekst na wieksz

	}

}
