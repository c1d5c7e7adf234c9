// Issue 11: the multiplayer room and player jobs, from the "Multiplayer" scene through its lobby.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : SceneTest
{
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>
	/// The live room properties table. Writing into it directly skips SetCustomProperties, which
	/// the round-timer case uses on purpose.
	/// </summary>
	static Hashtable Room { get { return PhotonNetwork.room.customProperties; } }

	// another device's player in the room, with the team its own device gave it
	static mainCharacterCtrlMulti Other(string name, int kolorFlagi)
	{
		// kolorFlagi 0 is red and 1 is blue in the assertions below. The copy spawns at (0, 1, 5).
		PhotonPlayer p = PhotonHost.AddPlayer(name);
		p.customProperties["kolorFlagi"] = kolorFlagi;
		var go = PhotonHost.Instantiate(p, Scenes.GraczMulti, new Vector3(0, 1, 5), Quaternion.identity);
		Host.Frame();
		return go.GetComponent<mainCharacterCtrlMulti>();
	}

	static void SetRoom(params object[] keyValues)
	{
		var h = new Hashtable();
		// Key and value pairs. An odd count throws IndexOutOfRangeException.
		for (int i = 0; i < keyValues.Length; i += 2)
			h[keyValues[i]] = keyValues[i + 1];
		// All pairs go in one SetCustomProperties call, not one call per key.
		PhotonNetwork.room.SetCustomProperties(h);
	}

	static void Kill(mainCharacterCtrlMulti victim, int killerId)
	{
		// At 1 hp any hit kills. The RPC goes to the victim's owner, carrying the killer's player
		// ID.
		victim.hpWartosc = 1;
		victim.photonView.RPC("graczDostalOdInnegoGracza", victim.photonView.owner, killerId);
	}

	static bool At(string name, float z)
	{
		// True when the named object is within 0.01 of (0, 1, z).
		return Vector3.Distance(GameObject.Find(name).transform.position, new Vector3(0, 1, z)) < 0.01f;
	}

	static bool State(Animator a, string s) { return a.GetCurrentAnimatorStateInfo(0).IsName(s); }

	static Text Child(Transform t, int i) { return t.GetChild(i).GetComponent<Text>(); }

	[Fact]
	public void Lobby_NickTyped_ModePressed_Play_JoinsRoomOfTheMode_AndCreatesMyPlayer()
	{
		var m = Join("2");

		// Join("2") stores the nick "Ala", connects and joins "pokoj2" with m = "2", then spawns
		// my player prefab.
		Assert.Equal("Ala", PlayerPrefs.GetString("nick"));
		Assert.Equal("Ala", PhotonNetwork.playerName);
		Assert.True(PhotonNetwork.connected);
		Assert.Equal("2", Room["m"]);
		Assert.Equal("pokoj2", PhotonNetwork.room.name);
		Assert.Equal(Scenes.GraczMulti + "(Clone)", m.name);
	}

	[Fact]
	public void CharacterChoice_PressOnCharacter_ChoosesIt_PressOnNothingKeepsIt()
	{
		Load("Multiplayer");
		Assert.Equal("0", PlayerPrefs.GetString("wyborPostaci"));
		var wybor = Object.FindObjectOfType<wyborPostaciMulti>();
		var postac = GameObject.Find("2");
		var anim = postac.GetComponent<Animator>();
		Host.SetStateLength("dostal_anim", 5);

		// A press on character "2" saves "2", plays the sound, plays dostal_anim and moves the
		// selector to its x. Idle returns between 0.44 s and 0.48 s.
		Host.SetMouse(Camera.main.WorldToScreenPoint(postac.transform.position));
		Host.Press(wybor.gameObject);

		Assert.Equal("2", PlayerPrefs.GetString("wyborPostaci"));
		Assert.True(wybor.aSource.isPlaying);
		Assert.True(State(anim, "dostal_anim"));
		Assert.Equal(postac.transform.position.x, wybor.wyborPostaci.position.x);
		Host.Run(0.44f);
		Assert.True(State(anim, "dostal_anim"));
		Host.Run(0.04f);
		Assert.True(State(anim, "idle"));

		// A press at the top of the screen hits no character and keeps the choice.
		Host.SetMouse(new Vector3(960, 1080, 0));
		Host.Press(wybor.gameObject);
		Assert.Equal("2", PlayerPrefs.GetString("wyborPostaci"));
		Assert.Equal(postac.transform.position.x, wybor.wyborPostaci.position.x);
	}

	[Fact]
	public void PlayerSetup_Mine_FirstPlayerRed_RoomScoresAdded_CanvasMaterialNickname()
	{
		var m = Join("1", "2");

		Assert.Equal("100 HP", m.hp.text);
		Assert.Equal(0, PhotonNetwork.player.customProperties["kolorFlagi"]);
		Assert.Equal(0, Room["red"]);
		Assert.Equal(0, Room["blue"]);
		Assert.Equal(-1, Room["dlaKogoPkt"]);
		Assert.Equal(false, Room["koniecGry"]);
		Assert.Equal(0, Room["Ala_name"]);
		Assert.Null(m.canvas.parent);
		Assert.Same(Resources.Load("materialyMulti/2"), m.ren.sharedMaterial);
		Assert.True(m.nickname == null);
		Assert.False(m.prawaReka.GetChild(0).gameObject.activeSelf);

		// a later player on this device adds only its own score
		SetRoom("red", 2);
		// A second instance on this device leaves red at 2 instead of resetting it. It adds
		// Ola_name = 0 and leaves Ala_name alone.
		PhotonNetwork.playerName = "Ola";
		PhotonNetwork.Instantiate(Scenes.GraczMulti, Vector3.zero, Quaternion.identity, 0);
		Assert.Equal(2, Room["red"]);
		Assert.Equal(0, Room["Ola_name"]);
		Assert.Equal(0, Room["Ala_name"]);
	}

	[Fact]
	public void PlayerSetup_CaptureTheFlag_FlagOfTheTeamInHand()
	{
		var red = Join("0");
		// Capture the flag: the first player holds the red flag, child 0, with flagaAktywna 0.
		// With one player already in the room, the one who joins is blue, 1.
		Assert.True(red.prawaReka.GetChild(0).gameObject.activeSelf);
		Assert.False(red.prawaReka.GetChild(1).gameObject.activeSelf);
		Assert.Equal(0, red.flagaAktywna);

		// a second player in the room is blue
		Restart();
		PhotonHost.AddPlayer("Ola");
		var blue = Join("0");
		Assert.Equal(1, PhotonNetwork.player.customProperties["kolorFlagi"]);
		Assert.True(blue.prawaReka.GetChild(1).gameObject.activeSelf);
		Assert.False(blue.prawaReka.GetChild(0).gameObject.activeSelf);
		Assert.Equal(1, blue.flagaAktywna);
	}

	[Fact]
	public void PlayerSetup_AnotherPlayersCopy_GetsABox_LosesCanvasCameraController()
	{
		var m = Join("1");
		var o = Other("Ola", 1);

		// Another player's copy gets a 1 x 3.2 x 1 box and keeps its canvas hidden under it. Its
		// camera and CharacterController are removed and its nickname is shown. This device adds
		// no Ola_name.
		Assert.False(o.photonView.isMine);
		Assert.Equal(new Vector3(1f, 3.2f, 1f), o.GetComponent<BoxCollider>().size);
		Assert.False(o.canvas.gameObject.activeSelf);
		Assert.Same(o.transform, o.canvas.parent);
		Assert.True(o.cam == null);
		Assert.True(o.GetComponent<CharacterController>() == null);
		Assert.True(o.nickname != null);
		Assert.Null(Room["Ola_name"]);
	}

	[Fact]
	public void HitByBot_TakesFiveToNine_AtZeroDies_ThenStats()
	{
		var m = Join("1");
		m.photonView.RPC("graczDostalOdBota", PhotonTargets.All);

		// A bot hit takes 5 to 9. The hp text and the bar scale follow, with scale equal to hp /
		// 100.
		Assert.InRange(m.hpWartosc, 91, 95);
		Assert.Equal(m.hpWartosc + " HP", m.hp.text);
		Assert.Equal(m.hpWartosc / 100f, m.pasekEnergii.transform.localScale.x);
		Assert.True(m.canvas.gameObject.activeSelf);

		// From 9 hp the text must read exactly "0 HP". Then die_anim plays, the canvas goes off
		// and child 0 turns on. About 3 s later the player is disconnected and sent to stats.
		m.hpWartosc = 9;
		m.photonView.RPC("graczDostalOdBota", PhotonTargets.All);
		Assert.Equal("0 HP", m.hp.text);
		Assert.True(State(m.mojAnimator, "die_anim"));
		Assert.False(m.canvas.gameObject.activeSelf);
		Assert.True(m.transform.GetChild(0).gameObject.activeSelf);
		Host.Run(2.9f);
		Assert.Equal("Multiplayer", Scene);
		Host.Run(0.2f);
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void BelowTheGround_AboveTheLevelsLimit_IsNoFall()
	{
		var m = Join("1");
		// y -1 is still above the level's limit, so there are no errors and no damage.
		m.transform.position = new Vector3(0, -1, 0);
		Host.Frame();
		Assert.True(m.transform.position.y < 0);
		Assert.Empty(Host.Errors);
		Assert.Equal("100 HP", m.hp.text);
	}

	[Fact]
	public void HitByPlayer_Alive_PlaysHit_DeadInTeamMode_PointToTheOtherTeam()
	{
		var m = Join("1");
		var ola = Other("Ola", 1).photonView.owner;
		m.photonView.RPC("graczDostalOdInnegoGracza", m.photonView.owner, ola.ID);
		Assert.InRange(m.hpWartosc, 91, 95);
		// A hit that does not kill plays dostal_anim.
		Assert.True(State(m.mojAnimator, "dostal_anim"));

		Kill(m, ola.ID);
		Assert.Equal("0 HP", m.hp.text);
		Assert.Equal(1, Room["blue"]);
		Assert.Equal(0, Room["red"]);
		Assert.Equal(1, Room["dlaKogoPkt"]);
		Assert.Equal("BLUE", Child(m.plusOne.transform, 1).text);
		Host.Run(3.1f);
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void HitByPlayer_BluePlayerKilled_PointToRed()
	{
		Join("1");
		var o = Other("Ola", 1);
		// Blue Ola killed by me gives red 1 point, and dlaKogoPkt is 0.
		Kill(o, PhotonNetwork.player.ID);
		Assert.Equal(1, Room["red"]);
		Assert.Equal(0, Room["blue"]);
		Assert.Equal(0, Room["dlaKogoPkt"]);
	}

	[Fact]
	public void HitByPlayer_DeadInFreeForAll_PointToTheKillersName()
	{
		var m = Join("2");
		var o = Other("Ola", 1);
		var ola = o.photonView.owner;
		// Ola's own device added her score
		SetRoom("Ola_name", 0);

		// Free-for-all: the kill credits Ola_name and sets dlaKogoPkt to "Ola", while my score
		// stays 0. My tag becomes "Untagged", and plusOne shows "Ola" under "PLAYER:".
		Kill(m, ola.ID);
		Assert.Equal(1, Room["Ola_name"]);
		Assert.Equal("Ola", Room["dlaKogoPkt"]);
		Assert.Equal(0, Room["Ala_name"]);
		Assert.Equal("Untagged", m.tag);
		Assert.Equal("Ola", Child(m.plusOne.transform, 1).text);
		Assert.Equal("PLAYER:", Child(m.plusOne.transform, 2).text);

		// a grenade's point goes to its thrower, who sent the hit: this device
		o.hpWartosc = 1;
		// dostalZGranata carries no killer ID, and the point goes to "Ala", the thrower on this
		// device.
		o.photonView.RPC("dostalZGranata", ola);
		Assert.Equal(1, Room["Ala_name"]);
	}

	[Fact]
	public void HitByPlayer_DeadInCaptureTheFlag_DropsTheFlagsInHand()
	{
		var m = Join("0");
		var ola = Other("Ola", 1).photonView.owner;
		// The red player dies holding the red flag. It drops at (0, 1, 5), no blue flag appears,
		// the hand is empty, flagaAktywna becomes 3 and no team scores.
		Kill(m, ola.ID);
		Assert.True(At("flaga_czerwona(Clone)", 5));
		Assert.Null(GameObject.Find("flaga_niebieska(Clone)"));
		Assert.False(m.prawaReka.GetChild(0).gameObject.activeSelf);
		Assert.Equal(3, m.flagaAktywna);
		Assert.Equal(0, Room["blue"]);

		// a blue player carrying both flags drops both
		Restart();
		ola = PhotonHost.AddPlayer("Ola");
		var blue = Join("0");
		// A blue player holding the red flag as well, with flagaAktywna 2, drops both: red at z 5
		// and blue at z 10.
		blue.prawaReka.GetChild(0).gameObject.SetActive(true);
		blue.flagaAktywna = 2;
		Kill(blue, ola.ID);
		Assert.True(At("flaga_czerwona(Clone)", 5));
		Assert.True(At("flaga_niebieska(Clone)", 10));
		Assert.False(blue.prawaReka.GetChild(1).gameObject.activeSelf);
		Assert.Equal(3, blue.flagaAktywna);
	}

	[Fact]
	public void KillingAnotherPlayer_GivesTheKillerExpCoinsAndAKill()
	{
		Join("1");
		Kill(Other("Ola", 1), PhotonNetwork.player.ID);

		// Exp gains 5 to 14 from 0, coins gain 1 to 9 on top of the 1000 first-run coins, and the
		// kill count becomes 1.
		Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
		Assert.Equal(PlayerPrefs.GetInt("expGained"), PlayerPrefs.GetInt("exp"));
		Assert.InRange(PlayerPrefs.GetInt("coinsEarned"), 1, 9);
		Assert.Equal(1000 + PlayerPrefs.GetInt("coinsEarned"), PlayerPrefs.GetInt("monety"));
		Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));

		// at 100 exp the kill is a level up instead
		PlayerPrefs.SetInt("exp", 100);
		// At 100 exp and level 3 the kill gives level 4 and resets exp to 0, and the kill is still
		// counted.
		PlayerPrefs.SetInt("lvlOfPlayer", 3);
		Kill(Other("Ela", 0), PhotonNetwork.player.ID);
		Assert.Equal(4, PlayerPrefs.GetInt("lvlOfPlayer"));
		Assert.Equal(0, PlayerPrefs.GetInt("exp"));
		Assert.Equal(2, PlayerPrefs.GetInt("killedEnemies"));

		// another player's kill: only the killer's device sends the reward, not this one
		Kill(Other("Ola", 1), Other("Iza", 0).photonView.ownerId);
		// Still 2 kills after a kill by Iza.
		Assert.Equal(2, PlayerPrefs.GetInt("killedEnemies"));
	}

	[Fact]
	public void MatchEnd_RedReachesScore_RedWins_ThenLeavesToStats()
	{
		var m = Join("1");
		PlayerPrefs.SetInt("won", 2);
		SetRoom("red", m.SCORE, "dlaKogoPkt", 0);

		Text end = Child(m.timeout, 1);
		Assert.True(m.timeout.gameObject.activeInHierarchy);
		Assert.Equal("RED TEAM HAS WON THE MATCH", end.text);
		Assert.Equal(Color.red, end.color);
		Assert.Equal(3, PlayerPrefs.GetInt("won"));
		Host.Run(4.9f);
		Assert.True(PhotonNetwork.inRoom);
		Host.Run(0.2f);
		Assert.False(PhotonNetwork.inRoom);
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void MatchEnd_BlueReachesScore_BlueWins_NotWonByARedPlayer()
	{
		var m = Join("1");
		// Blue wins in blue, and won is not raised for a red player.
		SetRoom("blue", m.SCORE, "dlaKogoPkt", 1);
		Text end = Child(m.timeout, 1);
		Assert.Equal("BLUE TEAM HAS WON THE MATCH", end.text);
		Assert.Equal(Color.blue, end.color);
		Assert.Equal(0, PlayerPrefs.GetInt("won"));
	}

	[Fact]
	public void MatchEnd_FreeForAll_PlayerReachesScore_Wins()
	{
		var m = Join("2");
		// Free-for-all: Ola reaching SCORE ends the match under her name.
		SetRoom("Ola_name", m.SCORE, "dlaKogoPkt", "Ola");
		Assert.True(m.timeout.gameObject.activeInHierarchy);
		Assert.Equal("Ola HAS WON THE MATCH", Child(m.timeout, 1).text);
	}

	[Fact]
	public void MatchEnd_TimeUp_HigherTeamWins_TieHasNoWinner()
	{
		var m = Join("1");
		// When time is up, red 3 against blue 1 wins. UIGry is hidden and timeout moves under the
		// canvas.
		SetRoom("red", 3, "blue", 1, "koniecGry", true);
		Assert.Equal("RED TEAM HAS WON THE MATCH", Child(m.timeout, 1).text);
		Assert.Equal(1, PlayerPrefs.GetInt("won"));
		Assert.False(m.UIGry.activeSelf);
		Assert.Same(m.canvas, m.timeout.parent);
		Assert.True(m.timeout.gameObject.activeInHierarchy);

		// A tie reads in yellow with timeout child 2 hidden, and won stays at the 1 from before.
		SetRoom("red", 1, "blue", 1, "koniecGry", true);
		Assert.Equal("THERE IS NO WINNER", Child(m.timeout, 1).text);
		Assert.Equal(Color.yellow, Child(m.timeout, 1).color);
		Assert.False(m.timeout.GetChild(2).gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("won"));
	}

	[Fact]
	public void MatchEnd_FreeForAll_TimeUp_TopPlayerWins_NoPointNoWinner()
	{
		var m = Join("2");
		// Free-for-all when time is up: the top score, Ala with 4 against Ola's 1, wins and won
		// becomes 1.
		SetRoom("Ola_name", 1, "Ala_name", 4, "dlaKogoPkt", "Ala", "koniecGry", true);
		Assert.Equal("Ala HAS WON THE MATCH", Child(m.timeout, 1).text);
		Assert.Equal(1, PlayerPrefs.GetInt("won"));

		// nobody scored: no winner once the time is up
		Restart();
		m = Join("2");
		// Nobody has a score, so time up gives no winner and won stays 0.
		m.TIME = 1;
		SetRoom("koniecGry", true);
		Assert.Equal("THERE IS NO WINNER", Child(m.timeout, 1).text);
		Assert.True(m.timeout.gameObject.activeInHierarchy);
		Assert.Equal(0, PlayerPrefs.GetInt("won"));
	}

	[Fact]
	public void Point_BelowScore_ShowsTheTeamForFourSeconds()
	{
		var m = Join("1");
		// A point below SCORE shows plusOne in red for 4 s: on at 3.9 s, off at 4.1 s, with its
		// text then cleared.
		SetRoom("red", 1, "dlaKogoPkt", 0);
		Text kto = Child(m.plusOne.transform, 1);
		Assert.True(m.plusOne.activeSelf);
		Assert.Equal("RED", kto.text);
		Assert.Equal(Color.red, kto.color);
		Assert.False(m.timeout.gameObject.activeSelf);
		Host.Run(3.9f);
		Assert.True(m.plusOne.activeSelf);
		Host.Run(0.2f);
		Assert.False(m.plusOne.activeSelf);
		Assert.Equal("", kto.text);

		SetRoom("blue", 1, "dlaKogoPkt", 1);
		Assert.Equal("BLUE", kto.text);
		Assert.Equal(Color.blue, kto.color);
	}

	[Fact]
	public void Point_BelowScore_FreeForAll_ShowsThePlayer()
	{
		var m = Join("2");
		// A free-for-all point shows "PLAYER:" and the scorer's name.
		SetRoom("Ola_name", 1, "dlaKogoPkt", "Ola");
		Assert.True(m.plusOne.activeSelf);
		Assert.Equal("PLAYER:", Child(m.plusOne.transform, 2).text);
		Assert.Equal("Ola", Child(m.plusOne.transform, 1).text);
		Assert.False(m.timeout.gameObject.activeSelf);
	}

	[Fact]
	public void RoundTimer_CountsDown_ThenEndsTheMatchOnce()
	{
		var m = Join("1");
		// The timer and TIME both use 10 s. After 1 s the text reads 9 with three decimals, with a
		// dot or a comma depending on culture.
		Object.FindObjectOfType<InRoomRoundTimer>().SecondsPerTurn = 10;
		m.TIME = 10;
		Host.Run(1);
		Assert.Matches(@"^Remaining time: 9[.,]\d{3}$", m.odliczanyCzas.text);
		Assert.Equal(false, Room["koniecGry"]);

		Host.Run(9);
		Assert.Equal("Remaining time: 0.0", m.odliczanyCzas.text);
		Assert.Equal(true, Room["koniecGry"]);
		Assert.Equal("THERE IS NO WINNER", Child(m.timeout, 1).text);
		// Writing false straight into the room and running a frame leaves it false, so the end is
		// not triggered again. Stats load 5 s later.
		Room["koniecGry"] = false;
		Host.Frame();
		Assert.Equal(false, Room["koniecGry"]);
		Host.Run(5);
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void Disconnected_GoesToStats()
	{
		Join("1");
		// A disconnect leads to stats within one frame.
		PhotonNetwork.Disconnect();
		Host.Frame();
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void StateSync_AnotherCopyTakesMyTextureNameFlagStateAndWeapon()
	{
		var m = Join("0", "2");
		var o = Other("Ola", 1);
		m.gameCtrl.ustawBron("pistolet");
		m.mojAnimator.Play("pistolet_anim");

		// Capture the flag with character 2. After the sync Ola's copy shows my material, my nick,
		// the red flag and pistol_anim. Only "pistolet" is active, and its particles are playing.
		PhotonHost.Sync(m.photonView, o.photonView);

		Assert.Same(Resources.Load("materialyMulti/2"), o.ren.sharedMaterial);
		Assert.Equal("Ala", o.nicknameTxt.text);
		Assert.True(o.prawaReka.GetChild(0).gameObject.activeSelf);
		Assert.False(o.prawaReka.GetChild(1).gameObject.activeSelf);
		Assert.True(State(o.mojAnimator, "pistolet_anim"));
		Transform bronie = o.wszystkieBronie;
		Assert.Equal(new[] { "pistolet" }, bronie.Cast<Transform>().Where(b => b.gameObject.activeSelf).Select(b => b.name).ToArray());
		Assert.True(bronie.Find("pistolet").GetChild(0).GetComponent<ParticleSystem>().isPlaying);

		// bare hands right after the shot: no weapon shown, nothing fails
		m.gameCtrl.ustawBron("dlon");
		PhotonHost.Sync(m.photonView, o.photonView);
		Assert.Empty(Host.Errors);
		Assert.DoesNotContain(bronie.Cast<Transform>(), b => b.gameObject.activeSelf);
	}

	[Fact]
	public void LevelSetup_FirstRun_CoinsAmmoAndItems()
	{
		var m = Join("1");
		var d = m.gameCtrl;
		// First run: x1000 coins, 20 pistol rounds and 500 grass. Items are split by whether their
		// tag contains "klocek".
		Assert.Equal("x1000", d.monety.text);
		Assert.Equal(20, PlayerPrefs.GetInt("ammoPistolet_m"));
		Assert.Equal(500, PlayerPrefs.GetInt("c_trawa_klocek_count"));
		// every item of "szescianyDoTabeli" in a cell: blocks ("klocek") in the second table, the others in the first
		string[] t1 = Tags(d.tabelaItemow1), t2 = Tags(d.tabelaItemow2);
		Assert.All(t2, t => Assert.Contains("klocek", t));
		Assert.All(t1, t => Assert.DoesNotContain("klocek", t));
		Assert.Equal(Resources.LoadAll<GameObject>("szescianyDoTabeli").Select(g => g.tag).OrderBy(t => t), t1.Concat(t2).OrderBy(t => t));
		Assert.NotEmpty(t1);
		Assert.NotEmpty(t2);
	}

	static string[] Tags(Transform tabela)
	{
		// Tags of the items in each cell's holder, with empty holders skipped.
		return tabela.Cast<Transform>().Select(c => c.GetChild(0)).Where(h => h.childCount > 0).Select(h => h.GetChild(0).tag).ToArray();
	}

	[Fact]
	public void LevelSetup_SavedCoins_AreShown()
	{
		// Saved coins are shown as x250, and with coins already saved no first-run ammo is
		// written.
		PlayerPrefs.SetInt("monety", 250);
		var m = Join("1");
		Assert.Equal("x250", m.gameCtrl.monety.text);
		Assert.False(PlayerPrefs.HasKey("ammoPistolet_m"));
	}

	[Fact]
	public void WeaponAndShop_Buttons_ShowAmmo_BuyOrNoCash()
	{
		var d = Join("1").gameCtrl;
		// The shotgun button shows "7/98" with ammo sprite 1, the shotgun model and the current
		// weapon name.
		Click("btn_shotgun");
		Assert.Equal("7/98", d.ammoCount.text);
		Assert.Same(d.ammoSprite[1], d.ammoImg.sprite);
		Assert.True(d.wszystkieBronieGracza.Find("shotgun").gameObject.activeSelf);
		Assert.Equal("shotgun", globalData.dane.nazwaAktualnejBroni);

		// 2000 is more than the 1000 coins, so the button reads "NO\nCASH" and is disabled.
		d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(2000);
		Assert.Equal("NO\nCASH", d.buyText.text);
		Assert.False(d.buyAmmoBtn.interactable);

		PlayerPrefs.SetInt("ammoShotgun_m", 0);
		// Shotgun ammo costs x200. Buying gives 7 rounds and takes the coins from 1000 to 800.
		Click("sklepBtn");
		Click("sklep_shotgun");
		Assert.Equal("x200", d.cenaAmmoText.text);
		Assert.Equal("BUY", d.buyText.text);
		Host.Click(d.buyAmmoBtn);
		Assert.Equal(7, PlayerPrefs.GetInt("ammoShotgun_m"));
		Assert.Equal(800, PlayerPrefs.GetInt("monety"));
		Assert.Equal("x800", d.monety.text);

		// an unknown name costs nothing
		d.amunicjeDoJakiejBroniChceKupic("laser");
		// An unknown name such as "laser" leaves the coins at 800.
		d.kupAmmo();
		Assert.Equal(800, PlayerPrefs.GetInt("monety"));
	}

	[Fact]
	public void WeaponTable_ClosesAfterAMoment_ShowingChat_LevelEndGoesToStats()
	{
		var d = Join("1").gameCtrl;
		// The weapon table stays at 0.12 s, is closed by 0.16 s and the chat is shown. After
		// koniecGryLvl, stats load between 1.9 s and 2.1 s.
		Click("btn_dlon");
		Host.Run(0.12f);
		Assert.True(d.tabelaWyboruBroni.activeSelf);
		Assert.False(d.chat.activeSelf);
		Host.Run(0.04f);
		Assert.False(d.tabelaWyboruBroni.activeSelf);
		Assert.True(d.chat.activeSelf);

		d.koniecGryLvl();
		Host.Run(1.9f);
		Assert.Equal("Multiplayer", Scene);
		Host.Run(0.2f);
		Assert.Equal("stats", Scene);
	}

	[Fact]
	public void PlayerList_ShowsEveryPlayerWithTheTeamFlag_AgainCloses()
	{
		var m = Join("1");
		PhotonHost.AddPlayer("Ola").customProperties["kolorFlagi"] = 1;
		PhotonHost.AddPlayer("Ela").customProperties["kolorFlagi"] = 0;
		var panele = m.canvas.GetComponent<wlaczLubWylaczTabeleBroni>();
		// The first toggle after inventory shows the touchpad and turns dragging off. Two more
		// toggles, close then open, then a frame.
		Click("inwentarzBtn");
		panele.wlaczLubWylaczListeGraczy();
		Assert.True(m.touchpad.activeSelf);
		Assert.False(globalData.dane.moznaPrzeciagac);
		panele.wlaczLubWylaczListeGraczy();
		panele.wlaczLubWylaczListeGraczy();
		Host.Frame();

		Transform siatka = panele.siatkaListyGraczy;
		// Three rows in join order, with red for team 0 and blue for team 1. The content height is
		// 210, and the chat and weapon table are hidden.
		Assert.Equal(3, siatka.childCount);
		Assert.Equal(new[] { "Ala", "Ola", "Ela" }, siatka.Cast<Transform>().Select(r => r.GetChild(0).GetChild(0).GetComponent<Text>().text).ToArray());
		Assert.Equal(new[] { Color.red, Color.blue, Color.red }, siatka.Cast<Transform>().Select(r => r.GetChild(1).GetComponent<Image>().color).ToArray());
		Assert.Equal(210, siatka.parent.GetComponent<RectTransform>().sizeDelta.y);
		Assert.True(panele.listaGraczy.activeSelf);
		Assert.False(panele.chat.activeSelf);
		Assert.False(panele.tabela.activeSelf);

		// The fourth toggle closes the list and brings back chat and chatCd.
		panele.wlaczLubWylaczListeGraczy();
		Assert.False(panele.listaGraczy.activeSelf);
		Assert.True(panele.chat.activeSelf);
		Assert.True(panele.chatCd.activeSelf);
	}

	[Fact]
	public void OwnershipRequest_GivesTheViewToTheRequester()
	{
		Join("1");
		var ola = PhotonHost.AddPlayer("Ola");
		var car = GameObject.Find("car").GetComponent<PhotonView>();
		// The scene car's view starts as mine, and RequestOwnership hands it to Ola.
		Assert.True(car.isMine);
		PhotonHost.RequestOwnership(car, ola);
		Assert.Equal(ola, car.owner);
		Assert.False(car.isMine);
	}
}
