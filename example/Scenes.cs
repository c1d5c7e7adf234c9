// The scene registry and the "Menu", "Prison Scene" and "stats" scenes, as the editor saved them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	public const string Sku = "full_game";

	public static void Register()
	{
		Host.AddScene("Menu", Menu);
		Host.AddScene("Lvl1", Lvl1);
		Host.AddScene("Prison Scene", Prison);
		Host.AddScene("Multiplayer", Multiplayer);
		Host.AddScene("stats", Stats);
		Lvl1Assets();
		MultiplayerAssets();
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Text Txt(string name, Transform parent, string text)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static Button Btn(string name, Transform parent, UnityAction onClick)
	{
		Button b = Add<Button>(name, parent);
		b.onClick.AddListener(onClick);
		return b;
	}

	public static void Menu()
	{
		Transform canvas = Obj("Canvas", null).transform;

		rozpocznijGre gra = Add<rozpocznijGre>("rozpocznijGre", canvas);
		gra.tb = Add<Text>("won", gra.transform);
		gra.SKUdoKupienia = Sku;
		gra.wlaczInAppAmazon = true;
		Btn("Play", canvas, gra.sprawdzCzyKupiono);
		Btn("SinglePlayer", canvas, gra.singlePlayer);
		Btn("MultiplayerBtn", canvas, gra.rozpocznijMultiplayer);

		// children are the mission toggles, one per enemy group of "Lvl1" (misja_1, misja_2), the first one on
		Transform misje = Add<selectMission>("selectMission", canvas).transform;
		for (int i = 0; i < 2; i++)
			Add<Toggle>("Mission" + (i + 1), misje).isOn = i == 0;

		Transform lec = Add<lvlExpCoins>("lvlExpCoins", canvas).transform;
		Add<Text>("level", lec);
		Add<Text>("exp", lec);
		Add<Text>("coins", lec);

		// each weapon of the weapon table: child 0 its icon, child 1 its lock; locked until unlockWeapon frees it
		Transform bronie = Add<unlockWeapon>("unlockWeapon", canvas).transform;
		foreach (string bron in L1Bronie) {
			Toggle t = Add<Toggle>(bron, bronie);
			t.interactable = false;
			Add<Image>("icon", t.transform);
			Add<Image>("lock", t.transform);
		}
	}

	public static void Prison()
	{
		GameObject cela = Obj("cela", null);
		cela.AddComponent<BoxCollider>().isTrigger = true;
		cela.AddComponent<celaCtrl>().anim = cela.AddComponent<Animator>();
	}

	public static void Stats()
	{
		Transform canvas = Obj("Canvas", null).transform;
		statsEnd s = Add<statsEnd>("statsEnd", canvas);
		// index 1 is the title, which the script does not fill
		s.txt = new Text[] {
			Add<Text>("enemiesKilled", canvas),
			Add<Text>("title", canvas),
			Add<Text>("expGained", canvas),
			Add<Text>("coinsEarned", canvas)
		};
		s.kwota = 25;
		loadLvl l = Add<loadLvl>("loadLvl", canvas);
		Btn("MenuBtn", canvas, l.load);
	}
}
