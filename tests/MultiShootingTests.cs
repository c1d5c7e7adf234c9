// Issue 12: multiplayer shooting, bots, thrown objects and timed removal, from the "Multiplayer" scene.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiShootingTests : SceneTest
{
	/// <summary>
	/// Looked up by name on each access. After a respawn the replacement is named "enemy
	/// 1_bot(Clone)", which this lookup does not find.
	/// </summary>
	static enemyCtrl Bot { get { return GameObject.Find("enemy 1_bot").GetComponent<enemyCtrl>(); } }
	static carTrigger Maszyna(string name) { return GameObject.Find(name).GetComponent<carTrigger>(); }
	static strzelajZbroniMulti Sz(mainCharacterCtrlMulti m) { return m.GetComponent<strzelajZbroniMulti>(); }
	static string Ammo(mainCharacterCtrlMulti m) { return Sz(m).ammoTxt.text; }
	/// <summary>
	/// Counts networked objects by clone name, such as "krew" blood or "iskry" sparks.
	/// </summary>
	static int Ile(string name) { return Object.FindObjectsOfType<PhotonView>().Count(v => v.name == name + "(Clone)"); }
	/// <summary>
	/// Where the NavMeshAgent is heading, not where the bot stands.
	/// </summary>
	static Vector3 Cel(NavMeshAgent a) { return a.destination; }

	// turns the player towards the target and points the muzzle at it
	static void Aim(mainCharacterCtrlMulti m, Vector3 cel)
	{
		// The body turns on the horizontal plane only, keeping its own y, while the muzzle points
		// fully at the target. A high target such as (0, 50, 10) therefore sends shots into the
		// air.
		m.transform.LookAt(new Vector3(cel.x, m.transform.position.y, cel.z));
		Sz(m).pktWystrzalu.LookAt(cel);
	}

	// chooses the weapon and pulls the trigger: a gun's first shot goes within 0.1 s
	static void Fire(mainCharacterCtrlMulti m, string bron)
	{
		m.gameCtrl.ustawBron(bron);
		Sz(m).strzelaj();
		// 0.1 s is enough for a gun's first shot, but the trigger stays held until Stop.
		Host.Run(0.1f);
	}

	// throws and returns the thrown object in the frame it appears
	static GameObject Rzut(mainCharacterCtrlMulti m, string bron, string obiekt)
	{
		m.gameCtrl.ustawBron(bron);
		Sz(m).strzelaj();
		GameObject g = null;
		// Polls for up to 50 frames and returns null if no object of that name appears. The
		// empty-stock case relies on that null.
		for (int i = 0; i < 50 && g == null; i++)
		{
			Host.Frame();
			g = GameObject.Find(obiekt + "(Clone)");
		}
		return g;
	}

	static void Stop(mainCharacterCtrlMulti m)
	{
		Sz(m).przestanStrzelac();
		// Releases the trigger and waits 0.2 s, so the next Fire starts a new pull.
		Host.Run(0.2f);
	}

	[Fact]
	public void Shooting_PistolHitsBot_TakesItsView_BloodAtThePoint_BotAttacked()
	{
		var m = Join();
		PlayerPrefs.SetInt("ammoPistolet_m", 5);
		PlayerPrefs.SetInt("ammoPistolet_k", 20);
		var bot = Bot;
		// The scene bot starts with no owner, and a pistol hit hands its view to me.
		Assert.Null(bot.pv.owner);
		Aim(m, new Vector3(0, 1, -30));
		Fire(m, "pistolet");

		// The magazine goes from 5 to 4 with the reserve unchanged, and the bot loses 10 hp. The
		// blood sits at z -29.5, half a unit short of the aim point at -30.
		Assert.Equal("4/20", Ammo(m));
		Assert.Equal(PhotonNetwork.player, bot.pv.owner);
		Assert.Equal(90, bot.hp);
		Assert.Equal(-29.5f, GameObject.Find("krew(Clone)").transform.position.z, 2);
	}

	[Fact]
	public void Shooting_Guns_ReloadFromBought_MinigunTakesTwoToNine_TeslaCountsAlone()
	{
		var m = Join();
		// Aimed upward so that no shot hits anything. An empty magazine reloads from the bought
		// reserve: 0/20 becomes 20/0 and is saved, and a reserve of 5 gives 5/0.
		Aim(m, new Vector3(0, 50, 10));
		PlayerPrefs.SetInt("ammoPistolet_m", 0);
		PlayerPrefs.SetInt("ammoPistolet_k", 20);
		Fire(m, "pistolet");
		Assert.Equal("20/0", Ammo(m));
		Assert.Equal(20, PlayerPrefs.GetInt("ammoPistolet_m"));
		Stop(m);
		PlayerPrefs.SetInt("ammoPistolet_m", 0);
		PlayerPrefs.SetInt("ammoPistolet_k", 5);
		Fire(m, "pistolet");
		Assert.Equal("5/0", Ammo(m));
		Stop(m);

		PlayerPrefs.SetInt("ammoMinigun_m", 50);
		PlayerPrefs.SetInt("ammoMinigun_k", 100);
		Fire(m, "minigun");
		// The minigun fires several rounds inside the 0.1 s: 50 leaves 41 to 48, so 2 to 9 are
		// spent, and the reserve stays at 100.
		int zostalo = int.Parse(Ammo(m).Split('/')[0]);
		Assert.InRange(zostalo, 41, 48);
		Assert.EndsWith("/100", Ammo(m));
		Stop(m);

		PlayerPrefs.SetInt("ammoTesla_m", 3);
		// The tesla's text has no reserve part: 3 becomes "2".
		Fire(m, "tesla");
		Assert.Equal("2", Ammo(m));
	}

	[Fact]
	public void Shooting_FlamethrowerOnBot_AttacksWithoutOwnershipOrBlood()
	{
		var m = Join();
		PlayerPrefs.SetInt("ammoMiotacz_m", 3);
		var bot = Bot;
		Aim(m, new Vector3(0, 1, -30));
		// The flamethrower spends 3 to 2 and takes 10 hp from the bot, without taking its view and
		// without any blood.
		Fire(m, "miotacz");

		Assert.Equal("2", Ammo(m));
		Assert.Equal(90, bot.hp);
		Assert.Null(bot.pv.owner);
		Assert.Equal(0, Ile("krew"));
	}

	[Fact]
	public void Shooting_AnotherPlayer_HitWithMyId_KillScoresMyName()
	{
		// Mode "2" is free-for-all. Ola's copy stands at z 5, and the shot is aimed at height 1.5.
		var m = Join("2");
		PlayerPrefs.SetInt("ammoPistolet_m", 5);
		PhotonPlayer ola = PhotonHost.AddPlayer("Ola");
		ola.customProperties["kolorFlagi"] = 1;
		var inny = PhotonHost.Instantiate(ola, Scenes.GraczMulti, new Vector3(0, 1, 5), Quaternion.identity).GetComponent<mainCharacterCtrlMulti>();
		Host.Frame();
		Aim(m, new Vector3(0, 1.5f, 5));
		Fire(m, "pistolet");

		// One hit takes 5 to 9 and leaves one blood object.
		Assert.InRange(inny.hpWartosc, 91, 95);
		Assert.Equal(1, Ile("krew"));

		inny.hpWartosc = 1;
		// With Ola at 1 hp and the trigger still held, 0.767 s brings the next shot. The room then
		// gives the point to this device's nick "Ala", with 1 point.
		Host.Run(0.767f);
		Assert.Equal("Ala", PhotonNetwork.room.customProperties["dlaKogoPkt"]);
		Assert.Equal(1, PhotonNetwork.room.customProperties["Ala_name"]);
	}

	[Fact]
	public void Shooting_Machines_RobotCarTankAirplane_EachLosesOneHp_Sparks()
	{
		var m = Join();
		PlayerPrefs.SetInt("ammoPistolet_m", 10);
		Aim(m, new Vector3(-10, 1, 0));
		Fire(m, "pistolet");
		// The first shot goes at (-10, 1, 0), then three more aims each wait 0.767 s, four shots
		// in all. Each of the four machines drops to 99, there are four sparks and the magazine
		// goes from 10 to 6.
		foreach (var cel in new[] { new Vector3(10, 0.75f, 0), new Vector3(0, 0.75f, 20), new Vector3(20, 1, 20) })
		{
			Aim(m, cel);
			Host.Run(0.767f);
		}

		foreach (string n in new[] { "robot", "car", "tank", "airplane" })
			Assert.Equal(99, Maszyna(n).hpValue);
		Assert.Equal(4, Ile("iskry"));
		Assert.Equal("6", Ammo(m).Split('/')[0]);
	}

	[Fact]
	public void Throws_GrenadeCocktailPoisonC4_MadeAtTheThrowPoint_MultiOn_OneAmmoLess_PushedForward()
	{
		var m = Join();
		var sz = Sz(m);
		foreach (string n in new[] { "granat", "koktajl", "trucizna", "c4" })
		{
			// The key is built from the weapon name with its first letter in capitals: "granat"
			// gives "ammoGranat_m" and "c4" gives "ammoC4_m".
			string klucz = "ammo" + char.ToUpper(n[0]) + n.Substring(1) + "_m";
			PlayerPrefs.SetInt(klucz, 2);
			var g = Rzut(m, n, n);
			// Each throw appears at pktUtworzeniaBroni, flagged multi and owned by me. The stock
			// goes from 2 to 1 both on screen and in prefs, the speed is 20 along z and sound 6
			// plays.
			Assert.Equal(sz.pktUtworzeniaBroni.position, g.transform.position);
			Assert.True(g.GetComponent<obiektRzucany>().multi);
			Assert.Equal(PhotonNetwork.player, g.GetComponent<PhotonView>().owner);
			Assert.Equal("1", Ammo(m));
			Assert.Equal(1, PlayerPrefs.GetInt(klucz));
			Assert.Equal(20, g.GetComponent<Rigidbody>().velocity.z, 1);
			Assert.Same(m.gameCtrl.wszystkieDzwieki[6], m.gameCtrl.zrodloDzwieku.lastPlayed);
			// Destroyed, then 0.2 s passes, so the next iteration's Find cannot return this
			// object.
			Object.Destroy(g);
			Host.Run(0.2f);
		}
	}

	[Fact]
	public void Throws_EmptyGrenadeStock_NothingThrown_FiringEnds_PistolFiresAfter()
	{
		var m = Join();
		PlayerPrefs.SetInt("ammoPistolet_m", 5);
		PlayerPrefs.SetInt("ammoGranat_m", 0);
		// With an empty grenade stock nothing appears in 50 frames, yet firing ends, so the pistol
		// fires afterwards: 5 becomes 4, with the reserve shown as 80.
		Assert.Null(Rzut(m, "granat", "granat"));
		Aim(m, new Vector3(0, 50, 10));
		Fire(m, "pistolet");
		Assert.Equal("4/80", Ammo(m));
	}

	[Fact]
	public void Throws_BazookaRocketWithItsSoundAndStrongPush_KnifeThrown()
	{
		var m = Join();
		var sz = Sz(m);
		PlayerPrefs.SetInt("ammoBazooka_m", 2);
		// The bazooka's object is "nabojBazooki". It starts at pktUtworzeniaRakiety with speed 120
		// and sound 10, while the knife leaves from pktUtworzeniaBroni at 20.
		var r = Rzut(m, "bazooka", "nabojBazooki");
		Assert.Equal(sz.pktUtworzeniaRakiety.position, r.transform.position);
		Assert.Equal(120, r.GetComponent<Rigidbody>().velocity.z, 1);
		Assert.True(r.GetComponent<obiektRzucany>().multi);
		Assert.Equal("1", Ammo(m));
		Assert.Same(m.gameCtrl.wszystkieDzwieki[10], m.gameCtrl.zrodloDzwieku.lastPlayed);
		Host.Run(0.2f);

		PlayerPrefs.SetInt("ammoNoz_m", 2);
		var noz = Rzut(m, "noz", "noz");
		Assert.Equal(sz.pktUtworzeniaBroni.position, noz.transform.position);
		Assert.Equal(20, noz.GetComponent<Rigidbody>().velocity.z, 1);
		Assert.Equal("1", Ammo(m));
	}

	[Fact]
	public void Grenade_ThrownAtABot_LandsAmongBotPlayerAndCar_ExplodesAndHitsThemAll()
	{
		var m = Join();
		var bot = Bot;
		// Neutral, so the bot stays where it is placed. The grenade thrown from (12, 1, -7) lands
		// near the bot at (12, 0, -3), and frames run until it is destroyed, for at most 200
		// frames.
		bot.mojeZachowanie = enemyCtrl.zachowanie.neutralny;
		bot.transform.position = new Vector3(12, 0, -3);
		m.transform.position = new Vector3(12, 1, -7);
		PlayerPrefs.SetInt("ammoGranat_m", 1);
		var g = Rzut(m, "granat", "granat");
		for (int i = 0; i < 200 && g; i++)
			Host.Frame();

		Assert.NotNull(GameObject.Find("effectExplosion(Clone)"));
		Assert.Null(GameObject.Find("granat(Clone)"));
		// The blast takes 10 from the bot, 5 to 9 from me with the hp text in step, and 10 from
		// the car. The robot is out of range and stays at 100.
		Assert.Equal(90, bot.hp);
		Assert.InRange(m.hpWartosc, 91, 95);
		Assert.Equal(m.hpWartosc + " HP", m.hp.text);
		Assert.Equal(90, Maszyna("car").hpValue);
		Assert.Equal(100, Maszyna("robot").hpValue);
	}

	[Fact]
	public void Grenade_FreeForAll_AnotherPlayersGrenadeKillsMe_ScoresTheThrower_StatsAfter3s()
	{
		var m = Join("2");
		var ola = PhotonHost.AddPlayer("Ola");
		PhotonNetwork.room.customProperties["Ola_name"] = 0;
		// Ola's grenade is created at my position, kinematic so that it stays there, and flagged
		// multi as a throw would be.
		var g = PhotonHost.Instantiate(ola, "bronie/granat", m.transform.position, Quaternion.identity);
		g.GetComponent<obiektRzucany>().multi = true;
		g.GetComponent<Rigidbody>().isKinematic = true;
		m.hpWartosc = 1;
		for (int i = 0; i < 200 && g; i++)
			Host.Frame();

		// At 1 hp the explosion kills me, and Ola_name goes from 0 to 1. The stats scene loads
		// between 2.9 s and 3.1 s.
		Assert.Equal("0 HP", m.hp.text);
		Assert.Equal(1, PhotonNetwork.room.customProperties["Ola_name"]);
		Host.Run(2.9f);
		Assert.Equal("Multiplayer", SceneManager.GetActiveScene().name);
		Host.Run(0.2f);
		Assert.Equal("stats", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Bot_VeryAggressive_ModelOfItsKind_ChasesAndHitsEveryHalfSecond()
	{
		var m = Join();
		// A second bot, made as a scene object at (0, 0, -10). The kind postac2 uses model child
		// 1, whose Animator becomes anim.
		var bot = PhotonNetwork.InstantiateSceneObject("enemy 1_bot", new Vector3(0, 0, -10), Quaternion.identity, 0, null).GetComponent<enemyCtrl>();
		bot.mojaPostac = enemyCtrl.rodzajPrzeciwnika.postac2;
		bot.mojeZachowanie = enemyCtrl.zachowanie.bardzoAgresywny;
		Host.Frame();
		var model = bot.transform.GetChild(1);
		Assert.Same(model.GetComponent<Animator>(), bot.anim);
		Assert.True(bot.anim.GetBool("biegnie"));

		// Within 2.6 s the bot runs to me and strikes once, with blood 1.5 above my position.
		// Within another 0.55 s it strikes again for 5 to 9.
		Host.Run(2.6f);
		Assert.InRange(m.hpWartosc, 91, 95);
		Assert.True(Vector3.Distance(bot.transform.position, m.transform.position) < 2);
		var krew = GameObject.Find("krew(Clone)").transform.position;
		Assert.Equal(m.transform.position.y + 1.5f, krew.y, 2);
		int hp = m.hpWartosc;
		Host.Run(0.55f);
		Assert.InRange(m.hpWartosc, hp - 9, hp - 5);

		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		// After two hits the bar reads 0.9, the hp before the latest hit. For this kind the hurt
		// sound comes from the model's AudioSource, twice, and never from child 0.
		Assert.Equal(0.9f, model.GetChild(0).GetChild(0).localScale.x, 3);
		Assert.Equal(2, model.GetComponent<AudioSource>().playCount);
		Assert.Equal(0, bot.transform.GetChild(0).GetComponent<AudioSource>().playCount);
	}

	[Fact]
	public void Bot_Aggressive_ComingAlongADiagonal_Strikes()
	{
		var m = Join();
		// Placed off the straight line to the bot's home at (0, 0, -30). The bot still reaches me
		// and strikes within 2.2 s.
		m.transform.position = new Vector3(6, 1, -25);
		Host.Run(2.2f);
		Assert.InRange(m.hpWartosc, 91, 95);
		Assert.Equal(1, Ile("krew"));
	}

	[Fact]
	public void Bot_Aggressive_Shot_ChasesMeIntoItsTrigger_StrikesOnce()
	{
		var m = Join();
		m.transform.position = new Vector3(0, 1, -15);
		Bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Host.Run(4f);
		Assert.InRange(m.hpWartosc, 91, 95);
		Assert.Equal(1, Ile("krew"));
	}

	[Fact]
	public void Bot_VeryAggressive_GoesHome_WhenThePlayersModelIsHidden_OrThePlayerIsDead()
	{
		var m = Join();
		var bot = PhotonNetwork.InstantiateSceneObject("enemy 1_bot", new Vector3(0, 0, -10), Quaternion.identity, 0, null).GetComponent<enemyCtrl>();
		bot.mojeZachowanie = enemyCtrl.zachowanie.bardzoAgresywny;
		var nma = bot.GetComponent<NavMeshAgent>();
		Host.Run(0.5f);
		// Hiding my model sends the bot home to (0, 0, -10) within 0.1 s, and it deals no damage
		// for 3 s.
		m.ren.gameObject.SetActive(false);
		Host.Run(0.1f);
		Assert.Equal(new Vector3(0, 0, -10), Cel(nma));
		Host.Run(3);
		Assert.Equal(100, m.hpWartosc);

		m.ren.gameObject.SetActive(true);
		m.hpWartosc = 5;
		bot.StartCoroutine("idzZaGraczem");
		Host.Run(2.8f);
		Assert.Equal("0 HP", m.hp.text);
		Assert.Equal(new Vector3(0, 0, -10), Cel(nma));
		Host.Run(2);
		Assert.False(bot.anim.GetBool("biegnie"));
	}

	[Fact]
	public void Bot_Aggressive_PlayerEntersTrigger_TakesViewAndChases_LeavesGoesHomeAndStops()
	{
		var m = Join();
		var bot = Bot;
		var nma = bot.GetComponent<NavMeshAgent>();
		// At z -22, the bot takes its view, starts running and heads for my z.
		m.transform.position = new Vector3(0, 1, -22);
		Host.Frame();
		Assert.Equal(PhotonNetwork.player, bot.pv.owner);
		Assert.True(bot.anim.GetBool("biegnie"));
		Assert.Equal(-22, Cel(nma).z, 2);

		Host.Run(0.3f);
		// Leaving to z 10 sends the bot home to (0, 0, -30).
		m.transform.position = new Vector3(0, 1, 10);
		Host.Frame();
		Assert.Equal(new Vector3(0, 0, -30), Cel(nma));
		Host.Run(2);
		// it stops within its stopping distance of home
		Assert.InRange(Vector3.Distance(new Vector3(0, 0, -30), bot.transform.position), 0.5f, 1.5f);
		Assert.False(bot.anim.GetBool("biegnie"));
		Assert.Equal(100, m.hpWartosc);
	}

	[Fact]
	public void Bot_Attacked_SoundHpBar_ChasesBack_PassiveStays_CowardRuns()
	{
		var m = Join();
		var bot = Bot;
		var nma = bot.GetComponent<NavMeshAgent>();
		var pasek = bot.transform.GetChild(0).GetChild(0).GetChild(0);
		// After the first hit the hp is 90 but the bar is still 1. The hurt sound plays once from
		// child 0, and a frame later the bot heads for my z.
		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Assert.Equal(90, bot.hp);
		Assert.Equal(1f, pasek.localScale.x, 3);
		Assert.Equal(1, bot.transform.GetChild(0).GetComponent<AudioSource>().playCount);
		Host.Frame();
		Assert.True(bot.anim.GetBool("biegnie"));
		Assert.Equal(m.transform.position.z, Cel(nma).z, 2);

		// Passive: with the destination reset to its own place, a second hit leaves its velocity
		// at zero after 0.5 s, with hp 80 and the bar at 0.9.
		bot.mojeZachowanie = enemyCtrl.zachowanie.pasywny;
		nma.SetDestination(bot.transform.position);
		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Host.Run(0.5f);
		Assert.Equal(80, bot.hp);
		Assert.Equal(0.9f, pasek.localScale.x, 3);
		Assert.True(nma.velocity == Vector3.zero);

		// Coward: it heads for a point within ±100 in x and ±20 in z of where it stood, but never
		// that point itself.
		bot.mojeZachowanie = enemyCtrl.zachowanie.tchorzliwy;
		var pos = bot.transform.position;
		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Assert.Equal(70, bot.hp);
		Assert.InRange(Cel(nma).x, pos.x - 100, pos.x + 100);
		Assert.InRange(Cel(nma).z, pos.z - 20, pos.z + 20);
		Assert.NotEqual(pos, Cel(nma));
	}

	[Fact]
	public void Bot_AtZeroHp_NextHitRespawnsItAtItsStart()
	{
		Join();
		var bot = Bot;
		bot.transform.position = new Vector3(5, 0, -20);
		// At 10 hp one hit brings it to 0 and it stays. The next hit replaces it with a clone at
		// home, (0, 0, -30), not at (5, 0, -20).
		bot.hp = 10;
		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Host.Frame();
		Assert.Equal(0, bot.hp);
		Assert.NotNull(GameObject.Find("enemy 1_bot"));

		bot.pv.RPC("atakowany", PhotonTargets.AllBuffered);
		Host.Frame();
		Assert.Null(GameObject.Find("enemy 1_bot"));
		Assert.Equal(new Vector3(0, 0, -30), GameObject.Find("enemy 1_bot(Clone)").transform.position);
	}

	[Fact]
	public void Zniszcz_AfterItsTime_MineNetworkDestroyed_OthersCopyAndLocalRemoved()
	{
		Join();
		var ola = PhotonHost.AddPlayer("Ola");
		// One networked object of mine, one of Ola's and one plain local object. Only the first
		// two are multi, and all three last 1 s.
		var obiekty = new[] {
			PhotonNetwork.Instantiate("krew", Vector3.zero, Quaternion.identity, 0),
			PhotonHost.Instantiate(ola, "iskry", Vector3.zero, Quaternion.identity),
			new GameObject("lokalny") };
		for (int i = 0; i < 3; i++)
		{
			var z = obiekty[i].AddComponent<zniszcz>();
			z.multi = i < 2;
			z.czasDoZniszczenia = 1;
		}
		// All three are still there at 0.9 s and all are gone by 1.1 s.
		Host.Run(0.9f);
		Assert.All(obiekty, o => Assert.True(o));
		Host.Run(0.2f);
		Assert.All(obiekty, o => Assert.False(o));
	}
}
