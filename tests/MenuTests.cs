// Issue 10: the menu (rozpocznijGre, selectMission, lvlExpCoins, unlockWeapon) and the stats screen.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Name of the active scene, read again on each access, so it reflects any scene load that a
	/// click or a store answer started.
	/// </summary>
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>
	/// Reads the Text component of the object with that name. A missing object or component throws
	/// instead of returning an empty string, so a renamed label fails loudly.
	/// </summary>
	static string Txt(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	/// <summary>
	/// A click followed by one Host.Frame, so handlers that write prefs or load a scene have had a
	/// frame before the assertions run.
	/// </summary>
	static void Press(string button)
	{
		Click(button);
		Host.Frame();
	}

	/// <summary>
	/// The AMN_Singleton instance of the Amazon billing manager. PaidAnswer feeds a purchase result
	/// straight into it, without going through a button.
	/// </summary>
	static SA_AmazonBillingManager Store { get { return AMN_Singleton<SA_AmazonBillingManager>.instance; } }

	// the store as a paying player's device would answer
	static void PaidAnswer()
	{
		// A successful purchase response goes directly to the manager's handler, and the frame
		// after it lets the scene change that follows take place.
		Store.OnPurchaseProductReceived(new AMN_PurchaseResponse(true));
		Host.Frame();
	}

	[Fact]
	public void NewSave_ShowsNoBattlesWon_AndSavesZero()
	{
		Load("Menu");
		// A new save has no "won" key. Opening the menu must show it as 0 and also write it as 0.
		Assert.Equal("TOTAL BATTELES WON: 0", Txt("won"));
		Assert.True(PlayerPrefs.HasKey("won"));
		Assert.Equal(0, PlayerPrefs.GetInt("won"));
	}

	[Fact]
	public void SavedWins_AreShown()
	{
		PlayerPrefs.SetInt("won", 3);
		Load("Menu");
		Assert.Equal("TOTAL BATTELES WON: 3", Txt("won"));
	}

	[Fact]
	public void Play_Unpaid_StoreSaysNo_StaysInMenu()
	{
		Load("Menu");
		// With no "access" pref and no store answer, Play must leave the menu open, write nothing
		// and leave Scenes.Sku unowned.
		Press("Play");
		Assert.Equal("Menu", Scene);
		Assert.False(PlayerPrefs.HasKey("access"));
		Assert.DoesNotContain(Scenes.Sku, AMN_PlayerData.GetAvailableSKUs());
	}

	[Fact]
	public void PaidAnswer_SavesAccess_OwnsSku_OpensPrison()
	{
		Load("Menu");
		// No button is pressed here: the paid answer alone saves "access", adds Scenes.Sku to the
		// owned SKUs and moves to "Prison Scene".
		PaidAnswer();
		Assert.Equal("access", PlayerPrefs.GetString("access"));
		Assert.Contains(Scenes.Sku, AMN_PlayerData.GetAvailableSKUs());
		Assert.Equal("Prison Scene", Scene);
	}

	[Fact]
	public void Paid_NextStart_PlayOpensPrison()
	{
		Load("Menu");
		PaidAnswer();
		// Reloading the menu keeps the saved "access" pref, so Play opens "Prison Scene" without
		// waiting for a store answer.
		Load("Menu");
		Press("Play");
		Assert.Equal("Prison Scene", Scene);
	}

	[Fact]
	public void SinglePlayer_SecondOfTwoMissions_StartsLvl1WithGroup1()
	{
		Load("Menu");
		Transform misje = GameObject.Find("selectMission").transform;
		Assert.Equal(2, misje.childCount);
		// The toggle index picks the mission. Child 1 turned on gives cLvl 1 and activates child 1
		// of enemiesLevels. Child 0 is turned off so only one toggle is on.
		misje.GetChild(0).GetComponent<Toggle>().isOn = false;
		misje.GetChild(1).GetComponent<Toggle>().isOn = true;
		Press("SinglePlayer");
		// An extra frame after Press, so Lvl1 and instalujDane.getInstance exist before they are
		// read.
		Host.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("cLvl"));
		Assert.Equal("Lvl1", Scene);
		Assert.Equal(2, instalujDane.getInstance.enemiesLevels.childCount);
		Assert.True(instalujDane.getInstance.enemiesLevels.GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void MultiplayerButton_LoadsMultiplayer()
	{
		Load("Menu");
		Press("MultiplayerBtn");
		Assert.Equal("Multiplayer", Scene);
	}

	[Fact]
	public void LevelExpCoins_ShowSavedValues()
	{
		PlayerPrefs.SetInt("lvlOfPlayer", 2);
		PlayerPrefs.SetInt("exp", 40);
		PlayerPrefs.SetInt("monety", 900);
		Load("Menu");
		Assert.Equal("LEVEL: 2", Txt("level"));
		// Exp is shown against 100, the same value at which a kill turns into a level up in
		// MultiplayerTests.
		Assert.Equal("EXP: 40/100", Txt("exp"));
		Assert.Equal("Coins: 900", Txt("coins"));
	}

	// one toggle per weapon of the weapon table (15)
	[Theory, InlineData(2), InlineData(15)]
	public void Level_UnlocksAsManyWeapons(int lvl)
	{
		// Trace for lvl 2: children 0 and 1 are interactable with their child 1 hidden, and
		// children 2 to 14 show child 1 and are not interactable. At lvl 15 none of the 15 is
		// locked.
		PlayerPrefs.SetInt("lvl", lvl);
		Load("Menu");
		Transform bronie = GameObject.Find("unlockWeapon").transform;
		Assert.Equal(15, bronie.childCount);
		for (int i = 0; i < 15; i++) {
			Assert.Equal(i >= lvl, bronie.GetChild(i).GetChild(1).gameObject.activeSelf);
			Assert.Equal(i < lvl, bronie.GetChild(i).GetComponent<Toggle>().interactable);
		}
	}

	[Fact]
	public void Stats_ShowRoundAndPayKills()
	{
		PlayerPrefs.SetInt("killedEnemies", 4);
		PlayerPrefs.SetInt("expGained", 30);
		PlayerPrefs.SetInt("coinsEarned", 12);
		PlayerPrefs.SetInt("monety", 500);
		Load("stats");
		Assert.Equal("ENEMIES KILLED: 4", Txt("enemiesKilled"));
		Assert.Equal("EXP GAINED: 30", Txt("expGained"));
		Assert.Equal("COINS EARNED: 12", Txt("coinsEarned"));
		// Opening the stats screen writes the coins itself: 500 saved before, 600 expected after.
		Assert.Equal(600, PlayerPrefs.GetInt("monety"));
	}

	[Fact]
	public void LoadLvl_Disconnects_AndLoadsMenu()
	{
		// Connects before the stats scene, so MenuBtn must both drop the connection and load Menu.
		PhotonNetwork.ConnectUsingSettings("1");
		Load("stats");
		Press("MenuBtn");
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("Menu", Scene);
	}
}
