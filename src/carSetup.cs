/*
 * Lets the local player board and leave a networked vehicle from one button. getInToCar asks for
 * ownership of the vehicle's PhotonView when needed, then gettingIn switches between entering and
 * leaving on the inCar flag. Either way it sends a buffered allowIn RPC to every client and swaps
 * UI panels and camera scripts by the vehicle's tag. pvOfCar must already be set; carTrigger sets
 * it when the player walks into a vehicle's trigger. settingCarCtrl and settingAirCtrl rebuild the
 * touch buttons' EventTrigger entries. The ct, vc and sf references stored on entry are reused on
 * exit to undo the same setup.
 */
using UnityEngine;

public class carSetup : Photon.PunBehaviour {
	public mainCharacterCtrlMulti mchcm;

	[HideInInspector]
	public PhotonView pvOfCar;

	/// <summary>
	/// Four car buttons, by index: 0 forward throttle, 1 reverse, 2 steer with +1, 3 steer with -1.
	/// </summary>
	public Transform[] accel;
	/// <summary>
	/// Three airplane buttons, by index: 0 throttle, 1 steer with +1, 2 steer with -1.
	/// </summary>
	public Transform[] airplaneCtrl;

	int idOfCharacter;

	VehicleCamera vc;
	smoothFollow2 sf;

	carTrigger ct;

	VehicleControl vCtrl;

	airplaneCtrl airplaneCtrlScript;

	/// <summary>
	/// False while on foot; flipped at the end of every gettingIn call, so the same call alternates
	/// between boarding and leaving.
	/// </summary>
	bool inCar;

	/// <summary>
	/// Shared by the car and airplane setups; the airplane setup overwrites only slots 0 to 2.
	/// </summary>
	public UnityEngine.EventSystems.EventTrigger[] eventTriggers = new UnityEngine.EventSystems.EventTrigger[4];

	/// <summary>
	/// Serves both boarding and leaving, and carTrigger.hpMaszyna also calls it to eject the
	/// occupant. TransferOwnership is a request, and gettingIn runs right after it either way.
	/// </summary>
	public void getInToCar(){
		if (pvOfCar.owner == PhotonNetwork.player) {
			gettingIn ();
		} else {
			pvOfCar.TransferOwnership (PhotonNetwork.player);
			gettingIn ();
		}
	}

	void gettingIn(){
		if (!inCar) {
			idOfCharacter = mchcm.photonView.viewID;
			// False tells every carTrigger copy that the vehicle is now taken. Buffered, so
			// players who join later replay the parenting.
			pvOfCar.RPC ("allowIn", PhotonTargets.AllBuffered, false, idOfCharacter);
			ct = pvOfCar.GetComponent<carTrigger> ();
			// The same button now reads OUT, so the next press runs the leaving branch.
			mchcm.carIn.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "OUT";
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotationConstraint> ().enabled = false;
			// The tag picks the setup. The leaving branch below checks the same tag to undo it, so
			// both branches must stay in step.
			if (ct.tag == "car") {
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().enabled = false;
				mchcm.UIGry.SetActive (false);
				mchcm.carCtrl.SetActive (true);
				vc = mchcm.cam.transform.GetChild (0).GetComponent<VehicleCamera> ();
				vc.target = pvOfCar.transform;
				vc.enabled = true;
				vCtrl = pvOfCar.transform.GetComponent<VehicleControl> ();
				// Runs after vc is assigned because the button listeners call vc when pressed.
				settingCarCtrl ();
			} else if (ct.tag == "robot") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (false);
				}
				mchcm.strzelanieZrobota.SetActive (true);
				mchcm.strzelanieZrobota.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
				// chCtrl is enabled only if the vehicle has a SphereCollider assigned in sc.
				if (ct.sc) {
					ct.chCtrl.enabled = true;
				}
				ct.StartCoroutine ("robotCtrl");
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().obrotPostaci = pvOfCar.transform;
				sf = mchcm.cam.transform.GetChild (0).GetComponent<smoothFollow2> ();
				sf.target = pvOfCar.transform.GetChild (0);
				sf.enabled = true;
			} else if (ct.tag == "tank") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (false);
				}
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().enabled = false;
				mchcm.carCtrl.SetActive (true);
				mchcm.strzelanieZczolgu.SetActive (true);
				mchcm.strzelanieZczolgu.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
				mchcm.joystick.SetActive (false);
				mchcm.touchpad.SetActive (false);
				vc = mchcm.cam.transform.GetChild (0).GetComponent<VehicleCamera> ();
				vc.target = pvOfCar.transform;
				vc.enabled = true;
				vCtrl = pvOfCar.transform.GetComponent<VehicleControl> ();
				settingCarCtrl ();
				ct.StartCoroutine ("tankCtrl");
			} else if (ct.tag == "airplane") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (false);
				}
				ct.transform.GetComponent<airplaneCtrl> ().enabled = true;
				sf = mchcm.cam.transform.GetChild (0).GetComponent<smoothFollow2> ();
				sf.target = pvOfCar.transform.GetChild (0);
				sf.enabled = true;
				mchcm.joystick.SetActive (false);
				mchcm.touchpad.SetActive (false);
				airplaneCtrlScript = ct.transform.GetComponent<airplaneCtrl> ();
				// With f16, the panel at child 4 gets two strzelanieZrobota_multi components aimed
				// from ct.robot, and the player's child 3 is hidden. Otherwise that panel is
				// hidden, airplaneCtrls child 3 gets ct.robot, and the player's child 3 is shown.
				if (airplaneCtrlScript.f16) {
					mchcm.airplaneCtrls.transform.GetChild (4).GetChild (0).transform.GetComponent<strzelanieZrobota_multi> ().robot = ct.robot;
					mchcm.airplaneCtrls.transform.GetChild (4).GetChild (1).transform.GetComponent<strzelanieZrobota_multi> ().robot = ct.robot;
					mchcm.airplaneCtrls.transform.GetChild (4).gameObject.SetActive (true);
					mchcm.transform.GetChild (3).gameObject.SetActive (false);
					mchcm.airplaneCtrls.SetActive (true);
				} else {
					mchcm.airplaneCtrls.transform.GetChild (4).gameObject.SetActive (false);
					mchcm.airplaneCtrls.transform.GetChild (3).transform.GetComponent<strzelanieZrobota_multi> ().robot = ct.robot;
					mchcm.transform.GetChild (3).gameObject.SetActive (true);
					mchcm.airplaneCtrls.SetActive (true);
				}
				settingAirCtrl ();
			}
		} else {
			idOfCharacter = mchcm.photonView.viewID;
			pvOfCar.RPC ("allowIn", PhotonTargets.AllBuffered, true, idOfCharacter);
			mchcm.carCtrl.SetActive (false);
			mchcm.UIGry.SetActive (true);
			// Puts the camera child back at a fixed offset behind the character, because the
			// vehicle cameras moved it.
			mchcm.cam.transform.GetChild (0).localPosition = new Vector3 (0f, 0.38f, -1.79f);
			mchcm.cam.transform.GetChild (0).localRotation = Quaternion.identity;
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotationConstraint> ().enabled = true;
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().enabled = true;
			if (ct.tag == "car") {
				vc.enabled = false;
			} else if (ct.tag == "robot") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (true);
				}
				mchcm.celownik.localPosition = Vector3.zero;
				mchcm.strzelanieZrobota.SetActive (false);
				ct.chCtrl.enabled = false;
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().obrotPostaci = mchcm.transform;
				sf.enabled = false;
			} else if (ct.tag == "tank") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (true);
				}
				vc.enabled = false;
				mchcm.celownik.localPosition = Vector3.zero;
				mchcm.strzelanieZczolgu.SetActive (false);
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().obrotPostaci = mchcm.transform;
				mchcm.joystick.SetActive (true);
				mchcm.touchpad.SetActive (true);
			} else if (ct.tag == "airplane") {
				foreach (GameObject g in mchcm.robotObjsToDisable) {
					g.SetActive (true);
				}
				sf.enabled = false;
				mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera> ().obrotPostaci = mchcm.transform;
				mchcm.joystick.SetActive (true);
				mchcm.touchpad.SetActive (true);
				mchcm.airplaneCtrls.SetActive (false);
				// Started on airplaneCtrl, not here, so it keeps running after this script stops
				// referring to the plane.
				ct.transform.GetComponent<airplaneCtrl> ().StartCoroutine ("disableWhenHitGround");
			}
			mchcm.carIn.transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text = "IN";
		}
		inCar = !inCar;
	}

	/// <summary>
	/// Assumes accel has at most four entries, each with an EventTrigger. Clearing first stops
	/// listeners from piling up over repeated boardings.
	/// </summary>
	void settingCarCtrl(){
		for (int i = 0; i < accel.Length; i++) {
			eventTriggers [i] = accel [i].GetComponent<UnityEngine.EventSystems.EventTrigger> ();
			eventTriggers [i].triggers.Clear ();
		}

		// Each button sets a value on press and 0 on release. For example, holding button 2 calls
		// CarSteer(1) and lifting it calls CarSteer(0).
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerDown, 1f, 0);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,   0);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerDown, -1f, 1);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,   1);

		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerDown, 1f, 2);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,    2);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerDown, -1f, 3);
		setupEvents (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,    3);
	}

	/// <summary>
	/// The lambda captures value and triggerChild but reads vc when the event fires. It therefore
	/// drives whichever VehicleCamera was assigned last.
	/// </summary>
	void setupEvents(UnityEngine.EventSystems.EventTriggerType ett, float value, int triggerChild){
		UnityEngine.EventSystems.EventTrigger.Entry eventTrigger = new UnityEngine.EventSystems.EventTrigger.Entry ();
		eventTrigger.eventID = ett;
		eventTrigger.callback.AddListener((eventData) => {
			switch(triggerChild){
			case 0:
				vc.CarAccelForward (value);
				break;
			case 1:
				vc.CarAccelBack (value);
				break;
			case 2:
				vc.CarSteer (value);
				break;
			case 3:
				vc.CarSteer (value);
				break;
			}
		});
		eventTriggers [triggerChild].triggers.Add (eventTrigger);
	}

	/// <summary>
	/// Slot 0 controls throttle and slots 1 and 2 steer in opposite directions. Slot 3 keeps
	/// whatever the car setup last put there.
	/// </summary>
	void settingAirCtrl(){
		for (int i = 0; i < airplaneCtrl.Length; i++) {
			eventTriggers [i] = airplaneCtrl[i].GetComponent<UnityEngine.EventSystems.EventTrigger> ();
			eventTriggers [i].triggers.Clear ();
		}

		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerDown, 1f, 0);
		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,   0);

		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerDown, 1f, 1);
		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,   1);

		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerDown, -1f, 2);
		setupEventsForAirplane (UnityEngine.EventSystems.EventTriggerType.PointerUp, 0,    2);
	}

	void setupEventsForAirplane(UnityEngine.EventSystems.EventTriggerType ett, float value, int triggerChild){
		UnityEngine.EventSystems.EventTrigger.Entry eventTrigger = new UnityEngine.EventSystems.EventTrigger.Entry ();
		eventTrigger.eventID = ett;
		eventTrigger.callback.AddListener((eventData) => {
			switch(triggerChild){
			case 0:
				airplaneCtrlScript.airplaneAccerFd (value);
				break;
			case 1:
				airplaneCtrlScript.airplaneSteer (value);
				break;
			case 2:
				airplaneCtrlScript.airplaneSteer (value);
				break;
			}
		});
		eventTriggers [triggerChild].triggers.Add (eventTrigger);
	}
}
