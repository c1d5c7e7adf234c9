using System.Collections;
using UnityEngine;

// Flies an airplane while boarded (carSetup turns it on). The touch buttons set the throttle
// (airplaneAccerFd) and the steering (airplaneSteer); each physics step the owner's plane turns,
// goes forward and climbs up to wysokoscLotu above where it was boarded. When the pilot leaves,
// disableWhenHitGround brings it down and turns this off on the ground.
public class airplaneCtrl : Photon.MonoBehaviour {
	public bool f16; // two guns (panel 4) instead of one
	public bool smiglo; // has a propeller Animator as child 2

	public float predkosc = 20f;
	public float predkoscSkretu = 45f;
	public float wznoszenie = 5f;
	public float opadanie = 5f;
	public float wysokoscLotu = 30f;
	[Header("Odleglosc od srodka samolotu do ziemi gdy stoi")]
	public float wysokoscPodwozia = 1f;

	float gaz;
	float skret;
	float wysokoscStartu;

	void OnEnable() {
		wysokoscStartu = transform.position.y;
	}

	public void airplaneAccerFd(float wartosc) {
		gaz = wartosc;
	}

	public void airplaneSteer(float wartosc) {
		skret = wartosc;
	}

	void FixedUpdate() {
		if (!photonView.isMine)
			return;
		float dt = Time.fixedDeltaTime;
		transform.Rotate(0f, skret * predkoscSkretu * dt, 0f);
		transform.position += transform.forward * gaz * predkosc * dt;
		if (gaz > 0 && transform.position.y < wysokoscStartu + wysokoscLotu)
			transform.position += Vector3.up * wznoszenie * dt;
	}

	IEnumerator disableWhenHitGround() {
		gaz = 0;
		skret = 0;
		RaycastHit hit;
		while (!Physics.Raycast(transform.position, Vector3.down, out hit, wysokoscPodwozia + opadanie * Time.deltaTime)) {
			transform.position += Vector3.down * opadanie * Time.deltaTime;
			yield return null;
		}
		transform.position = hit.point + Vector3.up * wysokoscPodwozia;
		enabled = false;
	}
}
