// The "Multiplayer" scene (lobby, character choice, a bot and the vehicles) as the editor saved it,
// and the Resources assets the multiplayer scripts load: the player prefab, the bot, the networked effects.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Examples.Scenes.TouchpadCamera;

public static partial class Scenes
{
	// the player prefab's Resources name (lobbyMulti.prefabGracza)
	public const string GraczMulti = "graczMulti";

	// the children of the player's "bronie", in ammoSprite order; the guns carry a particle
	static readonly string[] MBronie = { "pistolet", "shotgun", "m16", "minigun", "tesla", "topor", "trucizna", "miotacz", "noz", "pila", "koktajl", "katana", "c4", "granat", "bazooka" };
	static readonly string[] MStrzelajace = { "pistolet", "shotgun", "m16", "minigun", "tesla", "miotacz" };

	static GameObject MOff(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static BoxCollider MBox(GameObject go, float cy, float x, float y, float z)
	{
		var b = go.AddComponent<BoxCollider>();
		b.center = new Vector3(0, cy, 0);
		b.size = new Vector3(x, y, z);
		return b;
	}

	// n blank clips for a script's array
	static AudioClip[] MClips(int n)
	{
		var c = new AudioClip[n];
		for (int i = 0; i < n; i++)
			c[i] = new AudioClip();
		return c;
	}

	// buttons the vehicle scripts fill with EventTrigger entries
	static Transform[] MPrzyciski(Transform parent, params string[] names)
	{
		var t = new Transform[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			t[i] = Obj(names[i], parent).transform;
			t[i].gameObject.AddComponent<Image>();
			t[i].gameObject.AddComponent<EventTrigger>();
		}
		return t;
	}

	// a gun panel's fire button "spust": pressed fires, released stops
	static void MSpust(strzelanieZrobota_multi s, UnityAction strzelaj)
	{
		var b = MPrzyciski(s.transform, "spust")[0].gameObject;
		L1Trigger(b, EventTriggerType.PointerDown, strzelaj);
		L1Trigger(b, EventTriggerType.PointerUp, s.przestanStrzelac);
	}

	// an inventory table: cell -> holder, where an item sits
	static Transform MTabela(string name, Transform parent, int cells)
	{
		var t = Obj(name, parent).transform;
		for (int i = 0; i < cells; i++)
			Obj("slot", Obj("komorka" + i, t).transform);
		return t;
	}

	public static void Multiplayer()
	{
		MBox(Obj("Ziemia", null, 0, -0.5f, 0), 0, 1000, 1, 1000);
		Obj("transferOwnership", null).AddComponent<transferOwnershipPhoton>();
		// mainCharacterCtrlMulti turns it on
		var timer = Obj("InRoomRoundTimer", null).AddComponent<InRoomRoundTimer>();
		timer.SecondsPerTurn = 600;
		timer.enabled = false;

		// the character choice with the lobby's camera, far above the map; hidden once in the room
		var wybor = Obj("WyborPostaci", null);
		var kamera = Obj("Main Camera", wybor.transform, 0, 501, 0);
		kamera.tag = "MainCamera";
		kamera.AddComponent<Camera>();
		var wp = wybor.AddComponent<wyborPostaciMulti>();
		wp.aSource = wybor.AddComponent<AudioSource>();
		wp.aSource.clip = new AudioClip();
		wp.wyborPostaci = Obj("znacznik", wybor.transform, -3, 499, 10).transform;
		for (int i = 0; i < 3; i++)
		{
			var p = Obj(i.ToString(), wybor.transform, i * 3 - 3, 500, 10);
			p.tag = "Player";
			MBox(p, 0, 1, 2, 1);
			p.AddComponent<Animator>();
		}

		var lobby = Obj("Lobby", null).AddComponent<lobbyMulti>();
		lobby.prefabGracza = GraczMulti;
		lobby.spawn = Obj("SpawnPoint", null, 0, 1, 0).transform;
		lobby.ukryjWPokoju = wybor;
		lobby.nick = Add<InputField>("nick", wybor.transform);
		for (int i = 0; i < 3; i++)
		{
			string tryb = i.ToString();
			Btn("tryb_" + tryb, wybor.transform, () => lobby.ustawTryb(tryb));
		}
		Btn("Graj", wybor.transform, lobby.graj);
		// the map's bot and vehicles wake once in the room, when my player is the first "Player" they find
		var mapa = MOff(Obj("Mapa", null)).transform;
		lobby.pokazWPokoju = mapa.gameObject;

		MBot(Obj("enemy 1_bot", mapa, 0, 0, -30));

		// the vehicles: carTrigger with its trigger sphere, view and hp bar (child 1); child 0 is the camera's target
		MNaKolach("car", mapa, 10, 0, "kola", "karoseria");

		var robot = MPojazd("robot", "robot", mapa, -10, 0);
		robot.mojAnimator = robot.gameObject.AddComponent<Animator>();
		var cc = robot.gameObject.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 2, 0);
		cc.height = 4;
		cc.radius = 1.5f;
		cc.enabled = false;
		robot.chCtrl = cc;
		var nogi = Obj("nogi", robot.transform.GetChild(0));
		var tulow = Obj("tulow", robot.transform.GetChild(0));
		MBox(nogi, 1, 2, 2, 2);
		MBox(tulow, 3, 3, 2, 2);
		nogi.tag = tulow.tag = "maszyna";
		robot.robotParts = new[] { nogi, tulow };
		robot.robot = Obj("bronie", robot.transform, 0, 3, 0).transform;
		for (int i = 0; i < 3; i++)
			Obj("wylot", Obj("bron" + i, robot.robot, i - 1, 0, 1).transform);

		var tank = MNaKolach("tank", mapa, 0, 20, "gasienice", "kadlub");
		tank.robot = Obj("wieza", tank.transform, 0, 1.5f, 0).transform;
		Obj("wylot", Obj("lufa", tank.robot, 0, 0, 1).transform, 0, 0, 2);

		// standing on its gear, 1 above the ground (airplaneCtrl.wysokoscPodwozia)
		var samolot = MPojazd("airplane", "airplane", mapa, 20, 20);
		samolot.transform.position = new Vector3(20, 1, 20);
		samolot.gameObject.AddComponent<MeshCollider>();
		var ac = samolot.gameObject.AddComponent<airplaneCtrl>();
		ac.smiglo = true;
		ac.enabled = false;
		Obj("smiglo", samolot.transform, 0, 1, 2).AddComponent<Animator>().enabled = false;
		samolot.robot = Obj("uzbrojenie", samolot.transform).transform;
		Obj("zrzut", Obj("bomba", samolot.robot, 0, -0.5f, 0).transform);
		var dzialka = Obj("dzialka", samolot.robot, 0, 0, 1).transform;
		Obj("lufaL", dzialka, -1, 0, 0);
		Obj("lufaP", dzialka, 1, 0, 0);
	}

	static carTrigger MPojazd(string name, string tag, Transform mapa, float x, float z)
	{
		var v = Obj(name, mapa, x, 0, z);
		v.tag = tag;
		var pv = v.AddComponent<PhotonView>();
		var sc = v.AddComponent<SphereCollider>();
		sc.center = new Vector3(0, 1, 0);
		sc.radius = 3;
		sc.isTrigger = true;
		var ct = v.AddComponent<carTrigger>();
		ct.pv = pv;
		ct.sc = sc;
		ct.robotParts = new GameObject[0];
		Obj("model", v.transform);
		ct.pasekHP = Obj("pasekHP", Obj("pasek", v.transform, 0, 4, 0).transform).transform;
		return ct;
	}

	// a car or a tank: its model's running gear and body (tagged "<name>_Col"), driven by VehicleControl
	static carTrigger MNaKolach(string name, Transform mapa, float x, float z, string podwozie, string kadlub)
	{
		var v = MPojazd(name, name, mapa, x, z);
		Obj(podwozie, v.transform.GetChild(0));
		Obj(kadlub, v.transform.GetChild(0), 0, 0.75f, 0).AddComponent<MeshCollider>().tag = name + "_Col";
		v.gameObject.AddComponent<VehicleControl>();
		v.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return v;
	}

	// the bot: its view, trigger sphere and agent; a model per rodzajPrzeciwnika, each with its hp bar, animator and sound
	static enemyCtrl MBot(GameObject bot)
	{
		bot.AddComponent<PhotonView>();
		var zasieg = bot.AddComponent<SphereCollider>();
		zasieg.center = new Vector3(0, 1, 0);
		zasieg.radius = 10;
		zasieg.isTrigger = true;
		bot.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
		var e = bot.AddComponent<enemyCtrl>();
		e.mojeZachowanie = enemyCtrl.zachowanie.agresywny;
		for (int i = 1; i <= 3; i++)
		{
			var model = Obj("postac" + i, bot.transform);
			model.tag = "przeciwnik";
			MBox(model, 1, 1, 2, 1);
			model.AddComponent<Animator>();
			model.AddComponent<AudioSource>().clip = new AudioClip();
			Obj("pasek", Obj("pasekHP", model.transform, 0, 2.2f, 0).transform);
		}
		return e;
	}

	// an inventory item as szescianyDoTabeli holds it: the icon, then the count label (child 1)
	static void MItem(string tag, Transform holder)
	{
		var item = Obj(tag, holder);
		item.tag = tag;
		Obj("ikona", item.transform).AddComponent<Image>();
		item.AddComponent<loadDataItemu>().txt = Txt("ilosc", item.transform, "0");
	}

	// the player: children 0 death view, 1 model, 2 camera rig, 3 seat, 4 hp bar, 5 nickname, 6 canvas (unparented on my copy)
	static void MGracz(GameObject g)
	{
		var t = g.transform;
		g.tag = "Player";
		var cc = g.AddComponent<CharacterController>();
		cc.height = 2;
		cc.radius = 0.5f;
		g.AddComponent<PhotonView>();
		// before mainCharacterCtrlMulti, so a copy reads the weapon name before the shot state
		var dane = g.AddComponent<instalujDaneMulti>();
		var m = g.AddComponent<mainCharacterCtrlMulti>();
		var sz = g.AddComponent<strzelajZbroniMulti>();
		var cs = g.AddComponent<carSetup>();
		var tw = g.AddComponent<tworzenieSwiataMulti>();
		var zrodlo = g.AddComponent<AudioSource>();

		MOff(Obj("smierc", t));
		var model = Obj("model", t, 0, -1, 0).transform;
		m.ren = model.gameObject.AddComponent<SkinnedMeshRenderer>();
		m.mojAnimator = model.gameObject.AddComponent<Animator>();
		m.prawaReka = Obj("prawaReka", model, 0.4f, 1.2f, 0.3f).transform;
		MOff(Obj("flaga_czerwona", m.prawaReka));
		MOff(Obj("flaga_niebieska", m.prawaReka));
		m.wszystkieBronie = Obj("bronie", model, -0.4f, 1.2f, 0.3f).transform;
		foreach (string n in MBronie)
		{
			var b = MOff(Obj(n, m.wszystkieBronie));
			if (System.Array.IndexOf(MStrzelajace, n) >= 0)
				Obj("efekt", b.transform).AddComponent<ParticleSystem>();
		}
		sz.pktWystrzalu = Obj("pktWystrzalu", model, 0, 1.5f, 0.6f).transform;
		sz.pktUtworzeniaBroni = Obj("pktUtworzeniaBroni", model, 0, 1.5f, 1).transform;
		sz.pktUtworzeniaRakiety = Obj("pktUtworzeniaRakiety", model, 0.3f, 1.6f, 1).transform;

		// the touchpad rig -> cam -> the camera, which the vehicle cameras move
		var rig = Obj("kamera", t, 0, 1, 0);
		var rc = rig.AddComponent<RotateCamera>();
		rc.obrotPostaci = t;
		m.pc = rc;
		rig.AddComponent<RotationConstraint>();
		m.cam = Obj("cam", rig.transform);
		m.cam.transform.localEulerAngles = new Vector3(15, 0, 0);
		var kam = Obj("Camera", m.cam.transform, 0, 0.38f, -1.79f);
		kam.tag = "MainCamera";
		kam.AddComponent<Camera>();
		kam.AddComponent<VehicleCamera>().enabled = false;
		// the robot's and the airplane's follow camera, high and far enough to see players in the robot's aim box ahead
		var sf = kam.AddComponent<smoothFollow2>();
		sf.height = 4;
		sf.distance = 8;
		sf.enabled = false;

		Obj("siedzenie", t);
		m.pasekEnergiiParent = Obj("pasekHP", t, 0, 1.4f, 0);
		m.pasekEnergii = Obj("pasekEnergii", m.pasekEnergiiParent.transform);
		m.nickname = Obj("nickname", t, 0, 1.8f, 0);
		m.nicknameTxt = m.nickname.AddComponent<TextMesh>();

		var c = Obj("Canvas", t).transform;
		m.canvas = c;
		var panele = c.gameObject.AddComponent<wlaczLubWylaczTabeleBroni>();
		m.hp = Txt("hp", c, "100 HP");
		var ui = Obj("UIGry", c).transform;
		m.UIGry = ui.gameObject;
		m.skok = Btn("skok", ui, m.podskok).gameObject;
		Btn("jetpack", ui, m.jetpack);
		var strzal = Btn("strzal", ui, sz.strzelaj).gameObject;
		Btn("bronBtn", ui, panele.wlaczLubWylacz);
		Btn("sklepBtn", ui, panele.wlaczLubWylaczSklep);
		Btn("inwentarzBtn", ui, panele.wlaczLubWylaczInwnetarz);
		Btn("graczeBtn", ui, panele.wlaczLubWylaczListeGraczy);
		m.robotObjsToDisable = new[] { m.skok, strzal };
		m.odliczanyCzas = Txt("odliczanyCzas", ui, "");
		// the match end: child 1 the winner, child 2 the way back
		m.timeout = MOff(Obj("timeout", ui)).transform;
		Obj("tlo", m.timeout);
		Txt("koniec", m.timeout, "");
		Obj("powrot", m.timeout);
		// who scored: child 1 the team or name, child 2 "PLAYER:"
		m.plusOne = MOff(Obj("plusOne", c));
		Obj("tlo", m.plusOne.transform);
		Txt("kto", m.plusOne.transform, "");
		Txt("gracz", m.plusOne.transform, "");
		m.joystick = Obj("joystick", c);
		m.touchpad = Obj("touchpad", c);
		m.celownik = Obj("celownik", c).AddComponent<RectTransform>();

		// vehicles: the IN/OUT button, the car buttons, the airplane panel (3 buttons, 3 one gun, 4 the f16's two)
		m.carIn = MOff(Btn("carIn", c, cs.getInToCar).gameObject);
		Txt("Text", m.carIn.transform, "IN");
		m.carCtrl = MOff(Obj("carCtrl", c));
		cs.accel = MPrzyciski(m.carCtrl.transform, "gaz", "wstecz", "prawo", "lewo");
		m.airplaneCtrls = MOff(Obj("airplaneCtrls", c));
		var air = m.airplaneCtrls.transform;
		cs.airplaneCtrl = MPrzyciski(air, "gaz", "prawo", "lewo");
		var bomba = Obj("bron", air).AddComponent<strzelanieZrobota_multi>();
		MSpust(bomba, bomba.zrzucBombe);
		var f16 = Obj("f16", air).transform;
		var minigun = Obj("bronL", f16).AddComponent<strzelanieZrobota_multi>();
		MSpust(minigun, minigun.strzelajZf16);
		var rakiety = Obj("bronP", f16).AddComponent<strzelanieZrobota_multi>();
		MSpust(rakiety, rakiety.startRockets);
		m.strzelanieZrobota = MOff(Obj("strzelanieZrobota", c));
		var robot = m.strzelanieZrobota.AddComponent<strzelanieZrobota_multi>();
		MSpust(robot, robot.strzelajZbroni);
		m.strzelanieZczolgu = MOff(Obj("strzelanieZczolgu", c));
		var czolg = m.strzelanieZczolgu.AddComponent<strzelanieZrobota_multi>();
		MSpust(czolg, czolg.strzelajZczolgu);
		cs.mchcm = m;

		// the weapon table (open at start), the shop, the inventory, the player list, chat
		var tabela = Obj("tabelaWyboruBroni", c);
		L1TabelaBroni(tabela.transform, MBronie, b => { dane.ustawBron(b); dane.wylaczTabeleWyboruBroni(); });
		var sklep = MOff(Obj("tabelaSklepu", c));
		L1Sklep(sklep.transform, (b, cena) => { dane.amunicjeDoJakiejBroniChceKupic(b); dane.sprawdzCzyGraczMaWystarczajacoDuzoMonet(cena); });
		dane.cenaAmmoText = Txt("cena", sklep.transform, "");
		dane.buyAmmoBtn = Btn("kup", sklep.transform, dane.kupAmmo);
		dane.buyText = Txt("buyText", dane.buyAmmoBtn.transform, "BUY");
		var inw = MOff(Obj("tabelaInwentarza", c));
		dane.tabelaItemow1 = m.tabelaItemow = MTabela("tabelaItemow", inw.transform, 8);
		dane.tabelaItemow2 = m.tabelaItemow2 = MTabela("tabelaItemow2", inw.transform, 8);
		var lista = MOff(Obj("listaGraczy", c));
		var content = Obj("content", lista.transform);
		content.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 0);
		var chat = MOff(Obj("chat", c));
		var chatCd = MOff(Obj("chatCd", c, -90, 0, 0));
		panele.tabela = tabela;
		panele.tabelaSklepu = sklep;
		panele.tabelaInwentarza = inw;
		panele.touchPad = m.touchpad;
		panele.chat = chat;
		panele.chatCd = chatCd;
		panele.listaGraczy = lista;
		panele.siatkaListyGraczy = Obj("siatka", content.transform).transform;

		// the hotbar: Toggle -> holder -> background, then the item; two items saved in it
		var dolna = Obj("tabelaItemowDolna", c).transform;
		m.tabelaItemowDolna = dolna;
		tw.toggles = new Toggle[5];
		for (int i = 0; i < 5; i++)
		{
			tw.toggles[i] = Obj("slot" + i, dolna).AddComponent<Toggle>();
			Obj("tlo", Obj("holder", tw.toggles[i].transform).transform);
		}
		tw.toggles[0].isOn = true;
		MItem("c_trawa_klocek", tw.toggles[0].transform.GetChild(0));
		MItem("c_krzeslo_obrot", tw.toggles[1].transform.GetChild(0));

		// the rotation panel for "obrot" items
		tw.obrotItemu = MOff(Obj("obrotItemu", c));
		var obrot = tw.obrotItemu.AddComponent<obrotItemuPanel>();
		obrot.swiatMulti = tw;
		Btn("obroc", tw.obrotItemu.transform, obrot.obroc);
		Btn("potwierdz", tw.obrotItemu.transform, obrot.potwierdz);
		tw.aSource = zrodlo;
		tw.aClips = MClips(2);

		dane.monety = Txt("monety", c, "x0");
		dane.ammoImg = Obj("ammoImg", c).AddComponent<Image>();
		dane.ammoCount = sz.ammoTxt = Txt("ammoCount", dane.ammoImg.transform, "");
		dane.ammoSprite = new Sprite[15];
		for (int i = 0; i < 15; i++)
			dane.ammoSprite[i] = new Sprite();
		dane.zrodloDzwieku = zrodlo;
		dane.wszystkieDzwieki = MClips(15);
		dane.wszystkieBronieGracza = m.wszystkieBronie;
		dane.tabelaWyboruBroni = tabela;
		dane.chat = chat;

		sz.animatorGlownejPostaci = m.mojAnimator;
		sz.gameCtrl = dane;
		m.gameCtrl = dane;
		m._speedMovement = 5;
		m.SCORE = 10;
		m.TIME = 600;
	}

	public static void MultiplayerAssets()
	{
		MGracz(Host.Asset(GraczMulti));
		MBot(Host.Asset("enemy 1_bot"));
		for (int i = 0; i < 3; i++)
			Host.AddAsset("materialyMulti/" + i, new Material());
		foreach (string n in new[] { "krew", "iskry", "naboj", "FxMachinecunMuzzleFlash", "MissilePodMissileMulti", "flaga_czerwona", "flaga_niebieska" })
			Host.Asset(n).AddComponent<PhotonView>();
		// a player list row: child 0 -> the name, child 1 the flag
		var wiersz = Host.Asset("daneGracza").transform;
		Txt("nazwa", Obj("dane", wiersz).transform, "");
		Obj("flaga", wiersz).AddComponent<Image>();
		// the blocks, collectibles and thrown weapons of Lvl1Assets are the same prefabs, with their network parts
		foreach (string tag in L1Klocki)
		{
			Resources.Load<GameObject>("szesciany/" + tag).AddComponent<PhotonView>();
			var z = Resources.Load<GameObject>("szescianyDoZebrania/" + tag);
			z.AddComponent<PhotonView>();
			z.AddComponent<zbierzItemMulti>().enabled = false;
		}
		foreach (string n in L1Rzucane)
			Resources.Load<GameObject>("bronie/" + n).AddComponent<PhotonView>();
	}
}
