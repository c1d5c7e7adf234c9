// The "Lvl1" scene (the single-player level) as the editor saved it, and the Resources assets its scripts load.
// Names: player "postacGlowna" (tag Player), fire button "strzal" (EventTrigger down/up), HUD buttons "bronBtn",
// "sklepBtn", "inwentarzBtn", "skok", "jetpack", "zapiszBtn"; weapon table buttons "btn_<weapon>", shop buttons
// "sklep_<weapon>" and "kupAmmo" (reach them through instalujDane.getInstance's tabelaWyboruBroni / tabelaSklepu);
// group 0 "misja_1" holds the enemy "przeciwnik" 10 ahead of the start, the coin "moneta" 4 ahead and "spawnPoint".
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static partial class Scenes
{
	// weapon children of the player's hand, in ammoSprite order; the first six (and miotacz) fire with a particle
	static readonly string[] L1Bronie = { "pistolet", "shotgun", "m16", "minigun", "tesla", "topor", "trucizna", "miotacz", "noz", "pila", "koktajl", "katana", "c4", "granat", "bazooka" };
	static readonly string[] L1Ammo = { "pistolet", "shotgun", "m16", "minigun", "tesla", "trucizna", "miotacz", "noz", "koktajl", "c4", "granat", "bazooka" };
	static readonly int[] L1Ceny = { 100, 200, 300, 500, 400, 150, 300, 50, 150, 250, 200, 500 };
	// block tags: "szesciany/", "szescianyDoZebrania/" and "szescianyDoTabeli/" each hold one prefab per tag
	static readonly string[] L1Klocki = { "c_trawa_klocek", "c_kamien_klocek", "c_krzeslo_obrot", "c_sofa_obrot_x2", "c_drzwi1_obrot", "c_podloga1" };
	static readonly string[] L1Rzucane = { "noz", "granat", "koktajl", "trucizna", "c4", "nabojBazooki" };

	static BoxCollider L1Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		var b = go.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	static Button L1Button(string name, Transform parent, UnityAction onClick)
	{
		var b = Btn(name, parent, onClick);
		b.gameObject.AddComponent<Image>();
		return b;
	}

	// the weapon table: each "btn_<weapon>" button (the hand first) chooses its weapon
	static void L1TabelaBroni(Transform tabela, string[] bronie, UnityAction<string> wybierz)
	{
		for (int i = -1; i < bronie.Length; i++)
		{
			string bron = i < 0 ? "dlon" : bronie[i];
			L1Button("btn_" + bron, tabela, () => wybierz(bron));
		}
	}

	// the ammo shop: each "sklep_<weapon>" button picks the ammo with its price
	static void L1Sklep(Transform sklep, System.Action<string, int> wybierz)
	{
		for (int i = 0; i < L1Ammo.Length; i++)
		{
			string bron = L1Ammo[i];
			int cena = L1Ceny[i];
			L1Button("sklep_" + bron, sklep, () => wybierz(bron, cena));
		}
	}

	static void L1Trigger(GameObject go, EventTriggerType type, UnityAction call)
	{
		var et = go.GetComponent<EventTrigger>();
		if (et == null)
			et = go.AddComponent<EventTrigger>();
		var e = new EventTrigger.Entry { eventID = type };
		e.callback.AddListener(d => call());
		et.triggers.Add(e);
	}

	// a placed block: "x2" pieces and the tall door keep their collider on a child, which removal takes with its parent
	static GameObject L1Blok(GameObject go, string tag)
	{
		go.tag = tag;
		var col = go;
		if (tag.Contains("x2") || tag == "c_drzwi1_obrot")
		{
			col = Obj(tag + "_czesc", go.transform);
			col.tag = tag;
		}
		L1Box(col, Vector3.zero, new Vector3(2.5f, 2.5f, 2.5f));
		go.AddComponent<MeshRenderer>().material = new Material();
		go.AddComponent<przyblizSzescian>();
		return go;
	}

	// a row of inventory cells: cell -> holder (systemDrop, child 0 of the cell) where an item sits
	static Transform L1Tabela(string name, Transform parent, int cells)
	{
		var t = Obj(name, parent).transform;
		for (int i = 0; i < cells; i++)
			Obj("slot", Obj("komorka" + i, t).transform).AddComponent<systemDrop>();
		return t;
	}

	// a hotbar page: Toggle -> holder (systemDrop) -> "Checkmark", then the item dropped there
	static Transform L1Strona(string name, Transform parent, System.Collections.Generic.List<Toggle> toggles)
	{
		var s = Obj(name, parent).transform;
		for (int i = 0; i < 5; i++)
		{
			var tg = Obj(name + "_toggle" + i, s);
			toggles.Add(tg.AddComponent<Toggle>());
			var holder = Obj("tlo", tg.transform);
			holder.AddComponent<systemDrop>();
			Obj("Checkmark", holder.transform).AddComponent<Image>();
		}
		return s;
	}

	static spawnPoint L1Spawn(string name, Transform parent, float x, float z, float yaw, spawnPoint.rodzajJednostki kind)
	{
		var go = Obj(name, parent, x, 0, z);
		go.transform.localEulerAngles = new Vector3(0, yaw, 0);
		var sp = go.AddComponent<spawnPoint>();
		sp.wyborJednostki = kind;
		sp.maxIloscJednostek = 2;
		sp.wszystkieJednostki = new GameObject[19];
		for (int i = 0; i < 19; i++)
			sp.wszystkieJednostki[i] = Resources.Load<GameObject>("przeciwnicy/jednostka" + i);
		sp.postacieTex = new Texture[6];
		for (int i = 0; i < 6; i++)
			sp.postacieTex[i] = Resources.Load<Texture>("postacie/postac" + i);
		return sp;
	}

	static void L1Wrog(GameObject go)
	{
		go.tag = "przeciwnik";
		L1Box(go, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
		go.AddComponent<MeshRenderer>().material = new Material();
		go.AddComponent<przeciwnikCtrl>();
	}

	public static void Lvl1()
	{
		// the world: ground (no "c_" in its name) and the placed blocks under "swiat", which zapiszDane saves
		L1Box(Obj("teren", null), new Vector3(0, -1, 0), new Vector3(400, 2, 400));
		var swiat = Obj("swiat", null);
		swiat.AddComponent<zapiszDane>();
		L1Blok(Obj("c_trawa_klocek", swiat.transform, -30, 1.25f, 20), "c_trawa_klocek");
		L1Blok(Obj("c_trawa_klocek", swiat.transform, -30, 1.25f, 22.5f), "c_trawa_klocek");
		L1Blok(Obj("c_kamien_klocek", swiat.transform, -30, 3.75f, 20), "c_kamien_klocek");
		L1Blok(Obj("c_sofa_obrot_x2", swiat.transform, -40, 1.25f, 20), "c_sofa_obrot_x2");

		// the player
		var gracz = Obj("postacGlowna", null);
		gracz.tag = "Player";
		var cc = gracz.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 1, 0);
		cc.height = 2;
		cc.radius = 0.5f;
		var mc = gracz.AddComponent<mainCharacterCtrl>();
		var sz = gracz.AddComponent<strzelajZbroni>();
		var model = Obj("model", gracz.transform);
		var anim = model.AddComponent<Animator>();
		var bronie = Obj("bronie", model.transform, 0.4f, 1.2f, 0.3f).transform;
		foreach (string n in L1Bronie)
		{
			var b = Obj(n, bronie);
			if (System.Array.IndexOf(L1Bronie, n) < 5 || n == "miotacz")
				Obj("efekt", b.transform).AddComponent<ParticleSystem>();
			b.SetActive(false);
		}
		var pktWystrzalu = Obj("pktWystrzalu", gracz.transform, 0, 1.5f, 0.6f).transform;
		var pktBroni = Obj("pktUtworzeniaBroni", gracz.transform, 0, 1.5f, 1).transform;
		var pktRakiety = Obj("pktUtworzeniaRakiety", gracz.transform, 0.3f, 1.6f, 1).transform;
		var kamera = Obj("Main Camera", gracz.transform, 0, 4, -6);
		kamera.tag = "MainCamera";
		kamera.transform.localEulerAngles = new Vector3(20, 0, 0);
		kamera.AddComponent<Camera>();
		var kameraSmierci = Obj("kameraSmierci", null, 0, 10, -10);
		kameraSmierci.AddComponent<Camera>();
		kameraSmierci.SetActive(false);

		// the level's controller: sounds, the level setup, level points
		var gc = Obj("gameCtrl", null);
		var zrodlo = gc.AddComponent<AudioSource>();
		var inst = gc.AddComponent<instalujDane>();
		gc.AddComponent<poziomy>();

		// the enemy groups chosen by "cLvl": each group's position is the player's start
		var grupy = Obj("poziomyPrzeciwnikow", null).transform;
		var misja1 = Obj("misja_1", grupy);
		L1Wrog(Obj("przeciwnik", misja1.transform, 0, 0, 10));
		var moneta = Obj("moneta", misja1.transform, 0, 1, 4);
		L1Box(moneta, Vector3.zero, Vector3.one, true);
		moneta.AddComponent<zbieranieCtrl>();
		L1Spawn("spawnPoint", misja1.transform, 0, -5, 180, spawnPoint.rodzajJednostki.MCSkins1);
		misja1.SetActive(false);
		var misja2 = Obj("misja_2", grupy, 60, 0, 0);
		var lbs = misja2.AddComponent<lvlBasedScript>();
		lbs.lvlBased = true;
		lbs.enemiesOnLevels = new[] { lvlBasedScript.enemies.MC_Skins, lvlBasedScript.enemies.Czolgi, lvlBasedScript.enemies.Helikoptery,
			lvlBasedScript.enemies.Bombowce, lvlBasedScript.enemies.Wyrzutnie_rakiet, lvlBasedScript.enemies.Pokemony, lvlBasedScript.enemies.MC_Skins };
		for (int i = 0; i < 3; i++)
			L1Spawn("spawnPoint" + i, misja2.transform, (i - 1) * 10, 0, 0, spawnPoint.rodzajJednostki.MCSkins1);
		misja2.SetActive(false);

		// the game UI
		var ui = Obj("UIGry", null).transform;
		var panele = ui.gameObject.AddComponent<wlaczLubWylaczTabeleBroni>();
		var hp = Txt("hp", ui, "500 HP");
		var monety = Txt("monety", ui, "x0");
		var ammoImg = Obj("ammoImg", ui).AddComponent<Image>();
		var ammoCount = Txt("ammoCount", ui, "");
		var efektKrwi = Obj("efektKrwi", ui).AddComponent<Animator>();
		var skok = L1Button("skok", ui, mc.podskok).gameObject;
		L1Button("jetpack", ui, mc.jetpack);
		var strzal = Obj("strzal", ui);
		strzal.AddComponent<Image>();
		L1Trigger(strzal, EventTriggerType.PointerDown, sz.strzelaj);
		L1Trigger(strzal, EventTriggerType.PointerUp, sz.przestanStrzelac);
		L1Button("bronBtn", ui, panele.wlaczLubWylacz);
		L1Button("sklepBtn", ui, panele.wlaczLubWylaczSklep);
		L1Button("inwentarzBtn", ui, panele.wlaczLubWylaczInwnetarz);
		L1Button("zapiszBtn", ui, swiat.GetComponent<zapiszDane>().zapiszDanePolozenie);
		var chat = Obj("chat", ui);
		var chatCd = Obj("chatCd", ui, -90, 0, 0);
		var listaGraczy = Obj("listaGraczy", ui);
		listaGraczy.SetActive(false);

		// the weapon table and the ammo shop, whose buy button buys the ammo picked
		var tabelaBroni = Obj("tabelaWyboruBroni", ui);
		L1TabelaBroni(tabelaBroni.transform, L1Bronie, b => { inst.ustawBron(b); inst.wylaczTabeleWyboruBroni(); });
		tabelaBroni.SetActive(false);
		var sklep = Obj("tabelaSklepu", ui);
		L1Sklep(sklep.transform, (b, cena) => { inst.amunicjeDoJakiejBroniChceKupic(b); inst.sprawdzCzyGraczMaWystarczajacoDuzoMonet(cena); });
		var cenaAmmo = Txt("cenaAmmo", sklep.transform, "");
		var kup = L1Button("kupAmmo", sklep.transform, inst.kupAmmo);
		var kupTxt = Txt("kupTxt", kup.transform, "BUY");
		sklep.SetActive(false);

		// the inventory: every item ("wszystkieItemy"), blocks in the second table
		var inwentarz = Obj("tabelaInwentarza", ui);
		var tabela1 = L1Tabela("wszystkieItemy", inwentarz.transform, 8);
		var tabela2 = L1Tabela("wszystkieItemy", inwentarz.transform, 8);
		inwentarz.SetActive(false);

		// the hotbar: "strona_1" for items, "strona_2" for blocks
		var toggles = new System.Collections.Generic.List<Toggle>();
		var pasek = Obj("pasekDolny", ui).transform;
		var strona1 = L1Strona("strona_1", pasek, toggles);
		L1Strona("strona_2", pasek, toggles);
		toggles[0].isOn = true;

		// the touch area: a short press places the hotbar item, a long press removes a block
		var touchPad = Obj("touchPad", ui);
		touchPad.AddComponent<Image>();
		var budowanie = touchPad.AddComponent<tworzenieSwiata>();

		// the rotation panel for "obrot" items
		var obrot = Obj("obrotItemu", ui);
		var panelObrotu = obrot.AddComponent<obrotItemuPanel>();
		L1Button("obroc", obrot.transform, panelObrotu.obroc);
		L1Button("potwierdz", obrot.transform, panelObrotu.potwierdz);
		obrot.SetActive(false);

		var ekranKonca = Obj("ekranKonca", null).AddComponent<Animator>();

		// the object generator, switched off in the editor
		var gen = Obj("generator", null).AddComponent<generator>();
		gen.selectRange = new generator.rangeValues { max = 1 };
		gen.sizeOfGrid = new generator.gridSize();
		gen.objects.Add(Resources.Load<GameObject>("generator/drzewo"));
		gen.enabled = false;

		// inspector values
		var clips = new AudioClip[15];
		for (int i = 0; i < clips.Length; i++)
			clips[i] = new AudioClip();
		var sprites = new Sprite[15];
		for (int i = 0; i < sprites.Length; i++)
			sprites[i] = new Sprite();

		mc._speedMovement = 5;
		mc.rotateSpeed = 2;
		mc.skok = skok;
		mc.cameraDie = kameraSmierci;
		mc.UIGry = ui.gameObject;

		sz.obiektyDoRzucania = new GameObject[L1Rzucane.Length];
		for (int i = 0; i < L1Rzucane.Length; i++)
			sz.obiektyDoRzucania[i] = Resources.Load<GameObject>("bronie/" + L1Rzucane[i]);
		sz.pktUtworzeniaBroni = pktBroni;
		sz.pktWystrzalu = pktWystrzalu;
		sz.pktUtworzeniaRakiety = pktRakiety;

		inst.zrodloDzwieku = zrodlo;
		inst.wszystkieDzwieki = clips;
		inst.tabelaWyboruBroni = tabelaBroni;
		inst.tabelaSklepu = sklep;
		inst.wszystkieBronieGracza = bronie;
		inst.animatorGlownejPostaci = anim;
		inst.postacGlowna = gracz;
		inst.hp = hp;
		inst.monety = monety;
		inst.buyAmmoBtn = kup;
		inst.buyAmmoTxt = kupTxt;
		inst.cenaAmmoText = cenaAmmo;
		inst.ammoCount = ammoCount;
		inst.ammoImg = ammoImg;
		inst.ammoSprite = sprites;
		inst.efektKrwiAnim = efektKrwi;
		inst.koniecGry = ekranKonca;
		inst.tabelaItemow1 = tabela1;
		inst.tabelaItemow2 = tabela2;
		inst.tabelaItemowDolna = strona1;
		inst.enemiesLevels = grupy;
		inst.obrotItemu = obrot;

		panele.tabela = tabelaBroni;
		panele.tabelaSklepu = sklep;
		panele.tabelaInwentarza = inwentarz;
		panele.touchPad = touchPad;
		panele.chat = chat;
		panele.chatCd = chatCd;
		panele.listaGraczy = listaGraczy;

		budowanie.toggles = toggles.ToArray();
		budowanie.swiat = swiat.transform;
		budowanie.aSource = zrodlo;
		budowanie.aClips = new[] { new AudioClip(), new AudioClip() };
	}

	public static void Lvl1Assets()
	{
		Host.Asset("BloodSprayEffect").AddComponent<ParticleSystem>();
		Host.Asset("effectExplosion").AddComponent<ParticleSystem>();
		foreach (string tag in L1Klocki)
		{
			// the placed block
			L1Blok(Host.Asset("szesciany/" + tag), tag);
			// the collectible left by a removed block
			var zbior = Host.Asset("szescianyDoZebrania/" + tag);
			zbior.tag = tag;
			L1Box(zbior, Vector3.zero, Vector3.one, true);
			zbior.AddComponent<AudioSource>().clip = new AudioClip();
			zbior.AddComponent<zbierzItem>().enabled = false;
			// the inventory item: the icon, then the count label (child 1)
			var item = Host.Asset("szescianyDoTabeli/" + tag);
			item.tag = tag;
			Obj("ikona", item.transform).AddComponent<Image>();
			var ilosc = Txt("ilosc", item.transform, "0");
			item.AddComponent<CanvasGroup>();
			item.AddComponent<systemDragAndDrop>();
			item.AddComponent<loadDataItemu>().txt = ilosc;
		}
		foreach (string n in L1Rzucane)
		{
			var r = Host.Asset("bronie/" + n);
			L1Box(r, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f));
			r.AddComponent<Rigidbody>();
			if (n != "noz")
				r.AddComponent<obiektRzucany>();
			// the rocket goes off soon after it reaches its target; the others keep their fuse
			if (n == "nabojBazooki")
				r.GetComponent<obiektRzucany>().czasDoWybuchu = 1f;
		}
		// the generator's object: its first child is the part shown once the spot is free
		Obj("model", Host.Asset("generator/drzewo").transform).AddComponent<MeshRenderer>();
		for (int i = 0; i < 19; i++)
			L1Wrog(Host.Asset("przeciwnicy/jednostka" + i));
		for (int i = 0; i < 6; i++)
			Host.AddAsset("postacie/postac" + i, new Texture2D(64, 64));
	}
}
