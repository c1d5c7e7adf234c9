using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The start of the "Multiplayer" scene: the nickname typed in its field and the mode its buttons
// set through ustawTryb ("0" capture the flag, "1" team deathmatch, "2" free for all); graj (the play
// button) saves the nickname, connects, joins or creates the room of that mode (room property "m")
// and, once in the room, hides the character choice, shows the map and network-creates the player
// prefab at the spawn point.
public class lobbyMulti : MonoBehaviour {
	public InputField nick;
	string tryb = "1";
	public string nazwaPokoju = "pokoj";
	[Header("Nazwa prefabu gracza w Resources")]
	public string prefabGracza;
	public Transform spawn;
	[Header("Wybor postaci i kamera lobby, ukrywane po wejsciu do pokoju")]
	public GameObject ukryjWPokoju;
	[Header("Mapa z botami i pojazdami, pokazywana po wejsciu do pokoju")]
	public GameObject pokazWPokoju;

	public void ustawTryb(string t) {
		tryb = t;
	}

	public void graj() {
		PlayerPrefs.SetString("nick", nick.text);
		PhotonNetwork.playerName = nick.text;
		PhotonNetwork.ConnectUsingSettings("1");
	}

	void OnConnectedToMaster() {
		RoomOptions opcje = new RoomOptions();
		opcje.CustomRoomProperties = new Hashtable();
		opcje.CustomRoomProperties["m"] = tryb;
		// One room per mode, so a player joins only a room of the mode chosen.
		PhotonNetwork.JoinOrCreateRoom(nazwaPokoju + tryb, opcje, TypedLobby.Default);
	}

	void OnJoinedRoom() {
		ukryjWPokoju.SetActive(false);
		pokazWPokoju.SetActive(true);
		PhotonNetwork.Instantiate(prefabGracza, spawn.position, spawn.rotation, 0);
	}
}
