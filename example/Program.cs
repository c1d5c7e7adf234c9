// The start: plays one short session through the scenes (the engine's part: input, button presses,
// frames) and prints what a player would see.
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	static string Txt(string name)
	{
		// GameObject.Find returns null when no active object has this name, so a missing or hidden
		// label throws here rather than printing an empty string.
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static void Click(string button)
	{
		Host.Click(GameObject.Find(button).GetComponent<Button>());
		// One frame runs after the click, so labels read right after Click show what the button's
		// listener changed.
		Host.Frame();
	}

	static void Scene()
	{
		Host.Frame();
		Console.WriteLine("== scene \"" + SceneManager.GetActiveScene().name + "\"");
	}

	static void MenuLabels()
	{
		Console.WriteLine("  " + Txt("won"));
		Console.WriteLine("  " + Txt("level") + " | " + Txt("exp") + " | " + Txt("coins"));
	}

	// the enemy straight ahead of the player, in the line of fire
	static przeciwnikCtrl EnemyAhead(Transform gracz)
	{
		// The first enemy found is returned, not the nearest. It must be within 0.5 of the
		// player's x and in front of it on z. Example: with the player at x 0, z 0, an enemy at x
		// 0.3, z 10 qualifies; one at x 0.6 does not.
		foreach (przeciwnikCtrl p in Object.FindObjectsOfType<przeciwnikCtrl>())
			if (Mathf.Abs(p.transform.position.x - gracz.position.x) < 0.5f && p.transform.position.z > gracz.position.z)
				return p;
		return null;
	}

	static int Main()
	{
		Host.Reset();
		// Scenes must be registered before any LoadScene, since scenes are added by name here.
		Scenes.Register();

		// 1. the menu
		Host.LoadScene("Menu");
		Scene();
		MenuLabels();

		// 2. single player, second mission
		Transform misje = GameObject.Find("selectMission").transform;
		// Turning the first toggle off and the second on picks the second mission, "misja_2" in
		// "Lvl1".
		misje.GetChild(0).GetComponent<Toggle>().isOn = false;
		misje.GetChild(1).GetComponent<Toggle>().isOn = true;
		Console.WriteLine("> second mission, single player");
		Click("SinglePlayer");
		Scene();
		Console.WriteLine("  coins: " + Txt("monety") + ", " + Txt("hp"));

		Console.WriteLine("> weapons, pistol");
		Click("bronBtn");
		Click("btn_pistolet");
		Host.Run(0.2f);
		Console.WriteLine("  ammo: " + Txt("ammoCount"));

		// the spawn points make their first units after a second
		Host.Run(1.5f);
		Transform gracz = GameObject.Find("postacGlowna").transform;
		przeciwnikCtrl wrog = EnemyAhead(gracz);
		if (wrog != null)
			Console.WriteLine("  an enemy " + (wrog.transform.position.z - gracz.position.z).ToString("0") + " ahead, hp " + wrog.hp);
		Console.WriteLine("> fire held for a second, released");
		// The fire button works through PointerDown and PointerUp entries, not a Button, so it is
		// pressed and released instead of clicked.
		GameObject strzal = GameObject.Find("strzal");
		Host.Press(strzal);
		Host.Run(1f);
		Host.Release(strzal);
		Host.Frame();
		Console.WriteLine("  ammo: " + Txt("ammoCount"));
		if (wrog != null)
			Console.WriteLine(wrog ? "  the enemy's hp: " + wrog.hp : "  the enemy is dead (killed: " + PlayerPrefs.GetInt("killedEnemies") + ")");

		Console.WriteLine("> shop, shotgun ammo for 200, buy");
		Click("sklepBtn");
		Click("sklep_shotgun");
		Console.WriteLine("  price " + Txt("cenaAmmo") + ", button " + Txt("kupTxt"));
		Click("kupAmmo");
		Console.WriteLine("  coins: " + Txt("monety") + ", ammo: " + Txt("ammoCount"));

		// 3. back to the menu (the engine loads it), then multiplayer
		Host.LoadScene("Menu");
		Scene();
		MenuLabels();
		Console.WriteLine("> multiplayer");
		Click("MultiplayerBtn");
		Scene();

		// The nickname is set before "Graj" so that the lobby can read it when the room is joined.
		GameObject.Find("nick").GetComponent<InputField>().text = "Gracz";
		Console.WriteLine("> nickname \"Gracz\", mode 1, play");
		Click("tryb_1");
		Click("Graj");
		Console.WriteLine("  room \"" + PhotonNetwork.room.name + "\", mode " + PhotonNetwork.room.customProperties["m"] + ", player " + PhotonNetwork.playerName);
		Console.WriteLine("  " + Txt("hp"));
		Console.WriteLine("> weapon table, m16");
		Click("btn_m16");
		Console.WriteLine("  ammo: " + Txt("ammoCount"));
		// Three seconds of play let the round timer's text change before it is printed.
		Host.Run(3f);
		Console.WriteLine("  after 3 s: " + Txt("odliczanyCzas"));
		return 0;
	}
}
