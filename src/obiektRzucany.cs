using UnityEngine;

// A thrown weapon (granat, koktajl, trucizna, c4, nabojBazooki). After czasDoWybuchu it goes off
// with "effectExplosion" and hits everything within promien: in single player the enemies
// (przeciwnikCtrl); in multiplayer (multi, set on the thrower's copy by strzelajZbroniMulti or the
// plane's bomb drop) the players, hit as by the thrower (the view's owner), bots and vehicles by
// their RPCs. Then it removes itself.
public class obiektRzucany : Photon.MonoBehaviour {
	public bool multi;
	public float czasDoWybuchu = 3f;
	public float promien = 5f;

	void Start() {
		Invoke("wybuch", czasDoWybuchu);
	}

	bool wZasiegu(Component c) {
		return Vector3.Distance(c.transform.position, transform.position) <= promien;
	}

	void wybuch() {
		Instantiate(Resources.Load("effectExplosion"), transform.position, Quaternion.identity);
		if (multi) {
			foreach (mainCharacterCtrlMulti gracz in FindObjectsOfType<mainCharacterCtrlMulti>()) {
				if (wZasiegu(gracz))
					gracz.photonView.RPC("graczDostalOdInnegoGracza", gracz.photonView.owner, photonView.ownerId);
			}
			foreach (enemyCtrl bot in FindObjectsOfType<enemyCtrl>()) {
				if (wZasiegu(bot))
					bot.photonView.RPC("atakowany", PhotonTargets.AllBuffered);
			}
			foreach (carTrigger maszyna in FindObjectsOfType<carTrigger>()) {
				if (wZasiegu(maszyna))
					maszyna.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, (byte)1);
			}
		} else {
			foreach (przeciwnikCtrl przeciwnik in FindObjectsOfType<przeciwnikCtrl>()) {
				if (wZasiegu(przeciwnik))
					przeciwnik.dostalZBroni(przeciwnik.transform.position, false, false, przeciwnik.gameObject);
			}
		}
		if (multi && photonView.isMine)
			PhotonNetwork.Destroy(gameObject);
		else
			Destroy(gameObject);
	}
}
