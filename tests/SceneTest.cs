// Each test starts from a fresh host: no scene, time 0, empty PlayerPrefs, no Photon room.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
	protected SceneTest()
	{
		Restart();
	}

	protected static void Restart()
	{
		Host.Reset();
		Scenes.Register();
	}

	protected static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Frame();
	}

	// loads "Multiplayer", chooses a character and plays through the lobby as "Ala"; returns my player
	protected static mainCharacterCtrlMulti Join(string mode = "1", string postac = "0")
	{
		Load("Multiplayer");
		PlayerPrefs.SetString("wyborPostaci", postac);
		var lobby = Object.FindObjectOfType<lobbyMulti>();
		lobby.nick = "Ala";
		lobby.tryb = mode;
		lobby.graj();
		Host.Frame();
		return Object.FindObjectsOfType<mainCharacterCtrlMulti>().Single(m => m.photonView.isMine);
	}
}
