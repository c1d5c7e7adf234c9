using UnityEngine;

// The mission list of the menu: its children are the mission Toggles that rozpocznijGre.singlePlayer reads.
public class selectMission : MonoBehaviour {
	public static selectMission getInstance;

	void Awake() {
		getInstance = this;
	}
}
