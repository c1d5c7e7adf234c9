// Each test starts from a fresh host: no scene, time 0, empty PlayerPrefs, no Photon room.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

	protected static void Click(string button)
	{
		Host.Click(GameObject.Find(button).GetComponent<Button>());
	}

	// loads "Multiplayer", chooses a character, types "Ala", presses the mode and play; returns my player
	protected static mainCharacterCtrlMulti Join(string mode = "1", string postac = "0")
	{
		Load("Multiplayer");
		PlayerPrefs.SetString("wyborPostaci", postac);
		GameObject.Find("nick").GetComponent<InputField>().text = "Ala";
		Click("tryb_" + mode);
		Click("Graj");
		Host.Frame();
		return Object.FindObjectsOfType<mainCharacterCtrlMulti>().Single(m => m.photonView.isMine);
	}
}
