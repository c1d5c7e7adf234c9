// Issue 8: the single-player level jobs, run from the example's "Lvl1" scene.
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Single-player tests: each one loads "Lvl1" through SceneTest, drives input with Host (clicks,
/// presses, axes and simulated seconds), and then reads the results from the instalujDane
/// singleton, PlayerPrefs, UI texts and scene objects.
/// </summary>
public class SinglePlayerTests : SceneTest
{
	/// <summary>
	/// Gra reads getInstance on every access, so each shortcut below resolves against the scene
	/// that is loaded at that moment. It is never cached from an earlier Load.
	/// </summary>
	static instalujDane Gra { get { return instalujDane.getInstance; } }
	static Transform Gracz { get { return Gra.postacGlowna.transform; } }
	static mainCharacterCtrl Ruch { get { return Gra.postacGlowna.GetComponent<mainCharacterCtrl>(); } }
	static strzelajZbroni Bron { get { return Gra.postacGlowna.GetComponent<strzelajZbroni>(); } }
	/// <summary>
	/// Ostatni is the clip the game's audio source played last. Tests compare it with
	/// wszystkieDzwieki by index, and one test resets it to null to prove that nothing played.
	/// </summary>
	static AudioClip Ostatni { get { return Gra.zrodloDzwieku.lastPlayed; } }
	static AudioClip Dzwiek(int i) { return Gra.wszystkieDzwieki[i]; }
	static Button Btn(string name) { return GameObject.Find(name).GetComponent<Button>(); }
	static przeciwnikCtrl Wrog() { return GameObject.Find("przeciwnik").GetComponent<przeciwnikCtrl>(); }
	static string Scena { get { return SceneManager.GetActiveScene().name; } }
	/// <summary>
	/// Stan checks the current state of animator layer 0 only.
	/// </summary>
	static bool Stan(Animator a, string s) { return a.GetCurrentAnimatorStateInfo(0).IsName(s); }

	static void Wybierz(string bron)
	{
		// The weapon button is looked up by the name "btn_" plus the weapon, so
		// Wybierz("pistolet") clicks "btn_pistolet". The click goes straight to the button, so the
		// table does not need to be open first.
		Host.Click(Gra.tabelaWyboruBroni.transform.Find("btn_" + bron).GetComponent<Button>());
	}

	// tags of the items in a table's holders, "" for an empty one
	static string[] Tagi(Transform tabela)
	{
		// A row's first child is its holder, and the item is the holder's first child. Rows of
		// item, empty, item give { tag, "", tag }.
		return Enumerable.Range(0, tabela.childCount).Select(i => tabela.GetChild(i).GetChild(0))
			.Select(h => h.childCount == 0 ? "" : h.GetChild(0).tag).ToArray();
	}

	static string[] AktywneBronie()
	{
		// Only weapon children that are active themselves count, in hierarchy order. After
		// choosing "dlon" no child is active, so the result is empty.
		return Enumerable.Range(0, Gra.wszystkieBronieGracza.childCount).Select(i => Gra.wszystkieBronieGracza.GetChild(i).gameObject)
			.Where(g => g.activeSelf).Select(g => g.name).ToArray();
	}

	static void Trzymaj(float sekundy)
	{
		var strzal = GameObject.Find("strzal");
		Host.Press(strzal);
		Host.Run(sekundy);
		Host.Release(strzal);
	}

	/// <summary>
	/// Setting hp to 1 makes a single dostalZBroni hit fatal whatever its damage. The extra frame
	/// lets Unity finish destroying the object.
	/// </summary>
	static void Zabij(przeciwnikCtrl p)
	{
		p.hp = 1;
		p.dostalZBroni(p.transform.position, false, false, p.gameObject);
		Host.Frame();
	}

	[Fact]
	public void NowyZapis_MonetyAmunicjaItemyIGrupaCLvl()
	{
		// cLvl 1 picks group 1 of enemiesLevels, which the last asserts check.
		PlayerPrefs.SetInt("cLvl", 1);
		// With empty PlayerPrefs the load writes a new save, and the asserts check its starting
		// values.
		Load("Lvl1");

		Assert.Equal("x1000", Gra.monety.text);
		Assert.Equal(1000, PlayerPrefs.GetInt("monety"));
		// Each key is "ammo" plus the suffix. The ammo text shows the "_m" value, then a slash,
		// then the "_k" value, as the "20/80" check for the pistol shows.
		var ammo = new[] { ("Pistolet_m", 20), ("Pistolet_k", 80), ("Shotgun_m", 7), ("Shotgun_k", 98), ("M16_m", 30), ("M16_k", 90),
			("Minigun_m", 100), ("Minigun_k", 100), ("Tesla_m", 100), ("Trucizna_m", 100), ("Miotacz_m", 10), ("Noz_m", 10),
			("Koktajl_m", 100), ("C4_m", 100), ("Granat_m", 100), ("Bazooka_m", 100) };
		foreach (var (klucz, ile) in ammo)
			Assert.Equal(ile, PlayerPrefs.GetInt("ammo" + klucz));
		Assert.Equal(1, PlayerPrefs.GetInt("lvl"));
		var itemy = Resources.LoadAll<GameObject>("szescianyDoTabeli");
		foreach (GameObject item in itemy)
			Assert.Equal(500, PlayerPrefs.GetInt(item.name + "_count"));

		// blocks fill the second table from its first holder, every other item the first table
		int klocki = itemy.Count(i => i.tag.Contains("klocek"));
		// Suppose 3 of 10 items are blocks. Then t2 holds 3 block tags followed by empties, and t1
		// holds 7 non-block tags followed by empties.
		string[] t2 = Tagi(Gra.tabelaItemow2), t1 = Tagi(Gra.tabelaItemow1);
		Assert.All(t2.Take(klocki), t => Assert.Contains("klocek", t));
		Assert.All(t2.Skip(klocki), t => Assert.Equal("", t));
		Assert.All(t1.Take(itemy.Length - klocki), t => Assert.True(t != "" && !t.Contains("klocek")));
		Assert.All(t1.Skip(itemy.Length - klocki), t => Assert.Equal("", t));

		Assert.True(Gra.enemiesLevels.GetChild(1).gameObject.activeSelf);
		Assert.False(Gra.enemiesLevels.GetChild(0).gameObject.activeSelf);
		// The player starts at the active group's x and z, to 3 decimals; y is not checked.
		Assert.Equal(Gra.enemiesLevels.GetChild(1).position.x, Gracz.position.x, 3);
		Assert.Equal(Gra.enemiesLevels.GetChild(1).position.z, Gracz.position.z, 3);
	}

	[Fact]
	public void ZapisZMonetami_AmunicjaNietknieta()
	{
		// A save that already has coins keeps 250 coins and does not get the new-save ammo keys.
		PlayerPrefs.SetInt("monety", 250);
		Load("Lvl1");

		Assert.Equal("x250", Gra.monety.text);
		Assert.False(PlayerPrefs.HasKey("ammoPistolet_m"));
		Assert.False(PlayerPrefs.HasKey("ammoBazooka_m"));
	}

	[Fact]
	public void WyborPistoletu_AmunicjaBronIEfekt_TabelaZnika()
	{
		Load("Lvl1");
		Host.Click(Btn("bronBtn"));
		Assert.True(Gra.tabelaWyboruBroni.activeSelf);

		Wybierz("pistolet");

		// The pistol's new-save ammo is 20 and 80.
		Assert.Equal("20/80", Gra.ammoCount.text);
		Assert.Same(Gra.ammoSprite[0], Gra.ammoImg.sprite);
		Assert.Equal(new[] { "pistolet" }, AktywneBronie());
		Assert.Same(Gra.wszystkieBronieGracza.Find("pistolet").GetChild(0).GetComponent<ParticleSystem>(), dane.efektBroni);
		// The table is still open 0.1 s after the choice and hidden by 0.2 s.
		Host.Run(0.1f);
		Assert.True(Gra.tabelaWyboruBroni.activeSelf);
		Host.Run(0.1f);
		Assert.False(Gra.tabelaWyboruBroni.activeSelf);
	}

	[Fact]
	public void BronBezAmunicji_Nieskonczonosc_DlonChowaWszystko()
	{
		Load("Lvl1");

		Wybierz("topor");
		// The axe has no ammo keys, so the text shows "∞" and no particle effect is set.
		Assert.Equal("∞", Gra.ammoCount.text);
		Assert.Equal(new[] { "topor" }, AktywneBronie());
		Assert.Null(dane.efektBroni);

		Wybierz("dlon");
		Assert.Empty(AktywneBronie());
		Assert.Equal("∞", Gra.ammoCount.text);
		Assert.Equal("dlon", dane.nazwaAktualnejBroni);
	}

	[Fact]
	public void Sklep_AmunicjaDoShotguna()
	{
		Load("Lvl1");
		// The magazine is emptied and the reserve set to 3, so the purchase result can be told
		// apart from the earlier state.
		PlayerPrefs.SetInt("ammoShotgun_m", 0);
		PlayerPrefs.SetInt("ammoShotgun_k", 3);
		Host.Click(Btn("sklepBtn"));

		Host.Click(Gra.tabelaSklepu.transform.Find("sklep_shotgun").GetComponent<Button>());
		Assert.Equal("x200", Gra.cenaAmmoText.text);
		Assert.True(Gra.buyAmmoBtn.interactable);
		Assert.Equal("BUY", Gra.buyAmmoTxt.text);

		Host.Click(Gra.buyAmmoBtn);
		// After buying, the values equal the new-save pair 7/98, and 1000 - 200 = 800 coins
		// remain. The shotgun is also equipped.
		Assert.Equal(7, PlayerPrefs.GetInt("ammoShotgun_m"));
		Assert.Equal(98, PlayerPrefs.GetInt("ammoShotgun_k"));
		Assert.Equal(800, PlayerPrefs.GetInt("monety"));
		Assert.Equal("x800", Gra.monety.text);
		Assert.Equal("7/98", Gra.ammoCount.text);
		Assert.Equal(new[] { "shotgun" }, AktywneBronie());

		// Running forward for 1 s picks up the level's coin, which turns 800 into 801.
		Host.SetAxis("Vertical", 1);
		Host.Run(1f);
		Assert.Equal(801, PlayerPrefs.GetInt("monety"));
		Assert.Equal("x801", Gra.monety.text);
	}

	[Fact]
	public void Sklep_BrakMonet_NieznanaAmunicja()
	{
		Load("Lvl1");

		// These calls use the shop methods without clicking. 5000 is more than the 1000 coins
		// held, so the buy button turns off and reads "NO\nCASH".
		Gra.amunicjeDoJakiejBroniChceKupic("shotgun");
		Gra.sprawdzCzyGraczMaWystarczajacoDuzoMonet(5000);
		Assert.False(Gra.buyAmmoBtn.interactable);
		Assert.Equal("NO\nCASH", Gra.buyAmmoTxt.text);

		Gra.sprawdzCzyGraczMaWystarczajacoDuzoMonet(200);
		// With the unknown name "laser", kupAmmo spends nothing and leaves the ammo text empty.
		Gra.amunicjeDoJakiejBroniChceKupic("laser");
		Gra.kupAmmo();
		Assert.Equal(1000, PlayerPrefs.GetInt("monety"));
		Assert.Equal("x1000", Gra.monety.text);
		Assert.Equal("", Gra.ammoCount.text);
	}

	[Fact]
	public void Zdrowie_Trafienie()
	{
		Load("Lvl1");

		// A hit of 20 leaves 480, so health starts at 500. The hit plays sound 9 and starts the
		// blood animation, while movement stays enabled.
		dane.hpGracza(-20);

		Assert.Equal("480 HP", Gra.hp.text);
		Assert.Same(Dzwiek(9), Ostatni);
		Assert.True(Stan(Gra.efektKrwiAnim, "efektKrwiGraczaAnim"));
		Assert.True(Ruch.enabled);
	}

	[Fact]
	public void Zdrowie_Smierc_MenuPoDwochSekundach()
	{
		Load("Lvl1");

		// A hit of 500 brings health to 0. The death camera turns on, the UI hides, control stops,
		// and "Menu" loads between 1.9 and 2.1 s.
		dane.hpGracza(-500);

		Assert.Equal("0 HP", Gra.hp.text);
		Assert.True(Ruch.cameraDie.activeSelf);
		Assert.False(Ruch.UIGry.activeSelf);
		Assert.False(Ruch.enabled);
		Assert.True(Stan(Gra.animatorGlownejPostaci, "die_anim"));
		Assert.True(Stan(Gra.koniecGry, "sciemniaObraz"));
		Host.Run(1.9f);
		Assert.Equal("Lvl1", Scena);
		Host.Run(0.2f);
		Assert.Equal("Menu", Scena);
	}

	[Fact]
	public void Zdrowie_UpadekPonizejPoziomu()
	{
		Load("Lvl1");

		// Dropping one unit below ponizejPowierchni triggers the same death path within one frame.
		Gracz.position = new Vector3(0, Gra.ponizejPowierchni - 1, 0);
		Host.Frame();

		Assert.Equal("0 HP", Gra.hp.text);
		Assert.True(Ruch.cameraDie.activeSelf);
		Assert.False(Ruch.enabled);
		Host.Run(2.1f);
		Assert.Equal("Menu", Scena);
	}

	[Fact]
	public void Moneta_ZebranaPrzezGracza()
	{
		Load("Lvl1");

		// The coin lies within one second's forward run. Picking it up bumps coinsEarned and the
		// coin total by 1 and plays sound 14.
		Host.SetAxis("Vertical", 1);
		Host.Run(1f);

		Assert.Null(GameObject.Find("moneta"));
		Assert.Equal(1, PlayerPrefs.GetInt("coinsEarned"));
		Assert.Equal(1001, PlayerPrefs.GetInt("monety"));
		Assert.Equal("x1001", Gra.monety.text);
		Assert.Same(Dzwiek(14), Ostatni);
	}

	[Fact]
	public void Moneta_NiezebranaZnikaPo15s()
	{
		Load("Lvl1");

		// A coin nobody picks up disappears between 14.8 s and 15.1 s, without counting as earned.
		Host.Run(14.8f);
		Assert.NotNull(GameObject.Find("moneta"));
		Host.Run(0.3f);
		Assert.Null(GameObject.Find("moneta"));
		Assert.Equal(0, PlayerPrefs.GetInt("coinsEarned"));
	}

	[Fact]
	public void Pistolet_StrzalyDoPrzeciwnika()
	{
		Load("Lvl1");
		Wybierz("pistolet");
		var wrog = Wrog();
		var strzal = GameObject.Find("strzal");

		// Holding fire shoots on the first frame: one round, sound 1, the weapon effect, 5 to 9 hp
		// of damage and a blood spray. The next shot lands by 1.0 s, and none follow in the 2 s
		// after release.
		Host.Press(strzal);
		Host.Run(0.1f);
		Assert.Equal("19/80", Gra.ammoCount.text);
		Assert.Same(Dzwiek(1), Ostatni);
		Assert.True(dane.efektBroni.isPlaying);
		Assert.InRange(wrog.hp, 91, 95);
		Assert.NotNull(GameObject.Find("BloodSprayEffect(Clone)"));
		Host.Run(0.9f);
		Assert.Equal("18/80", Gra.ammoCount.text);
		Assert.InRange(wrog.hp, 82, 90);

		Host.Release(strzal);
		Host.Run(2f);
		Assert.Equal("18/80", Gra.ammoCount.text);
		Assert.False(Gra.animatorGlownejPostaci.GetBool("strzela"));
	}

	[Fact]
	public void Pistolet_ZabityPrzeciwnikLiczySie()
	{
		Load("Lvl1");
		Wybierz("pistolet");
		var wrog = Wrog();
		// hp 1 makes the first shot fatal. The extra frame completes the destroy, and "wrog ==
		// null" relies on Unity's overloaded equality for destroyed objects.
		wrog.hp = 1;

		Trzymaj(0.1f);
		Host.Frame();

		Assert.True(wrog == null);
		Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
		Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
		Assert.Equal(1, dane.liczbaPunktow);
	}

	[Fact]
	public void Pistolet_PustyMagazynPrzeladowuje_BezAmunicjiNieStrzela()
	{
		Load("Lvl1");
		Wybierz("pistolet");
		var wrog = Wrog();
		// With an empty magazine, holding fire reloads 20 from the reserve (80 becomes 60), plays
		// sound 13 and does no damage.
		PlayerPrefs.SetInt("ammoPistolet_m", 0);

		Trzymaj(1f);
		Assert.Equal("20/60", Gra.ammoCount.text);
		Assert.Same(Dzwiek(13), Ostatni);
		Assert.Equal(100, wrog.hp);
		Host.Run(0.3f);

		// With both counts at 0, holding fire plays nothing, deals no damage and leaves "strzela"
		// off. The text keeps showing "20/60" while the prefs hold 0.
		PlayerPrefs.SetInt("ammoPistolet_m", 0);
		PlayerPrefs.SetInt("ammoPistolet_k", 0);
		Gra.zrodloDzwieku.lastPlayed = null;
		Trzymaj(1f);
		Assert.Equal("20/60", Gra.ammoCount.text);
		Assert.Null(Ostatni);
		Assert.Equal(100, wrog.hp);
		Assert.Equal(0, PlayerPrefs.GetInt("ammoPistolet_m"));
		Assert.False(Gra.animatorGlownejPostaci.GetBool("strzela"));

		// A reserve of only 5 reloads to 5/0.
		PlayerPrefs.SetInt("ammoPistolet_k", 5);
		Trzymaj(1f);
		Assert.Equal("5/0", Gra.ammoCount.text);
	}

	[Fact]
	public void Topor_SiegaTylkoDwieJednostki()
	{
		Load("Lvl1");
		Wybierz("topor");
		var wrog = Wrog();

		// At the enemy's starting distance an axe swing plays sound 6 but misses. Moved 2 units
		// ahead along z, the enemy is hit.
		Trzymaj(0.6f);
		Host.Run(0.2f);
		Assert.Same(Dzwiek(6), Ostatni);
		Assert.Equal(100, wrog.hp);

		wrog.transform.position = Gracz.position + new Vector3(0, 0, 2);
		Trzymaj(0.6f);
		Assert.True(wrog.hp < 100);
	}

	[Fact]
	public void Granat_RzutPoPolSekundzie_KolejnyPoKoncuAnimacjiRzutu()
	{
		Load("Lvl1");
		// The throw animation is set to 1 s. The grenade spawns between 0.4 and 0.6 s after the
		// press, and the count shows a single number.
		Host.SetStateLength("rzut_anim", 1f);
		Wybierz("granat");
		var strzal = GameObject.Find("strzal");

		Host.Press(strzal);
		Host.Run(0.4f);
		Assert.Same(Dzwiek(6), Ostatni);
		Assert.Null(GameObject.Find("granat(Clone)"));
		Host.Run(0.2f);
		Assert.NotNull(GameObject.Find("granat(Clone)"));
		Assert.Equal("99", Gra.ammoCount.text);
		Host.Release(strzal);
		Host.Run(0.2f);

		// the throw animation still runs: this press throws nothing
		Trzymaj(0.6f);
		Host.Run(0.3f);
		Assert.Equal("99", Gra.ammoCount.text);

		// This press starts at 1.7 s, after the animation, and throws the second grenade.
		Trzymaj(0.6f);
		Assert.Equal("98", Gra.ammoCount.text);
	}

	[Fact]
	public void Granat_RzuconyWeWroga_PoZapalnikuRaniTylkoBliskiego()
	{
		Load("Lvl1");
		var wrog = Wrog();
		// A copy of the enemy sits 30 units away along x. The blast comes between 3.1 and 3.6 s
		// after the press and hurts only the near enemy.
		var daleko = Object.Instantiate(wrog.gameObject, wrog.transform.position + new Vector3(30, 0, 0), Quaternion.identity).GetComponent<przeciwnikCtrl>();
		Wybierz("granat");
		Trzymaj(0.6f);
		Host.Run(2.5f);
		Assert.Equal(100, wrog.hp);
		Host.Run(0.5f);
		Assert.InRange(wrog.hp, 91, 95);
		Assert.Equal(100, daleko.hp);
	}

	[Fact]
	public void Bazooka_RakietaLeciDoPrzodu_WrogTrzydziesciPrzedTraciHp()
	{
		Load("Lvl1");
		// The enemy is placed 30 units ahead. The rocket leaves within 0.35 s moving along +z,
		// plays sound 10 and hits within a further second.
		Wrog().transform.position = Gracz.position + new Vector3(0, 0, 30);
		Wybierz("bazooka");

		Trzymaj(0.35f);

		var rakieta = GameObject.Find("nabojBazooki(Clone)");
		Assert.NotNull(rakieta);
		Assert.Same(Dzwiek(10), Ostatni);
		Assert.Equal("99", Gra.ammoCount.text);
		Assert.True(rakieta.GetComponent<Rigidbody>().velocity.z > 0);
		Host.Run(1f);
		Assert.InRange(Wrog().hp, 91, 95);
	}

	[Fact]
	public void Rekin_TracHpCo005s_SmiercLiczySie()
	{
		Load("Lvl1");
		// A minimal enemy-tagged target 5 units ahead: a 2-unit box raised 1 unit, an Animator and
		// SharkCharacter.
		var rekin = new GameObject("rekin");
		rekin.tag = "enemy";
		rekin.transform.position = Gracz.position + new Vector3(0, 0, 5);
		var box = rekin.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(2, 2, 2);
		var anim = rekin.AddComponent<Animator>();
		var shark = rekin.AddComponent<SharkCharacter>();

		// Firing is started directly. The first hit lands by 0.07 s and the second by 0.12 s,
		// about 0.05 s apart.
		Bron.zacznijStrzelac();
		Host.Run(0.07f);
		Assert.InRange(shark.hp, 91, 95);
		Host.Run(0.05f);
		Assert.InRange(shark.hp, 82, 90);

		// With hp 1, the next hit plays "death" and updates the same kill, exp and point counters
		// as an ordinary enemy kill.
		shark.hp = 1;
		Host.Run(0.05f);
		Assert.True(Stan(anim, "death"));
		Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
		Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
		Assert.Equal(1, dane.liczbaPunktow);
		Bron.przestanStrzelacZbroni();
	}

	static przeciwnikCtrl[] Jednostki(spawnPoint sp)
	{
		// Units are matched to a spawn point by their sp field, so units from other points are
		// left out.
		return Object.FindObjectsOfType<przeciwnikCtrl>().Where(p => p.sp == sp).ToArray();
	}

	[Fact]
	public void SpawnPoint_CzolgiCoPiecSekund_PauzaIWolneMiejsce()
	{
		Load("Lvl1");
		var sp = GameObject.Find("spawnPoint").GetComponent<spawnPoint>();
		// In tank mode the first tank appears between 0.95 and 1.05 s as one of three prefabs. It
		// stands 50 to 100 units from the point at ground height, straight along its forward (dot
		// product about 1). A second tank follows by about 6 s.
		sp.wyborJednostki = spawnPoint.rodzajJednostki.Czolgi;

		Host.Run(0.95f);
		Assert.Empty(Jednostki(sp));
		Host.Run(0.1f);
		var czolg = Assert.Single(Jednostki(sp));
		Assert.Contains(czolg.name, new[] { "jednostka0(Clone)", "jednostka1(Clone)", "jednostka2(Clone)" });
		Vector3 odSp = czolg.transform.position - new Vector3(sp.transform.position.x, 0, sp.transform.position.z);
		Assert.InRange(odSp.magnitude, 50f, 100f);
		Assert.InRange(Vector3.Dot(odSp.normalized, sp.transform.forward), 0.999f, 1.001f);
		Host.Run(5f);
		Assert.Equal(2, Jednostki(sp).Length);
		Assert.Equal(2, dane.aktualnaIloscCzolgow);

		// at 7 s a tank dies; the point stops at 10 s and goes on at 15 s, its next tank at 16 s
		Host.Run(1f);
		Zabij(Jednostki(sp)[0]);
		Assert.Single(Jednostki(sp));
		Assert.Equal(1, dane.aktualnaIloscCzolgow);
		// The tank died at about 7.05 s, so the count is still one at 15.85 s and two at 16.15 s.
		// It stays at two through 21.15 s.
		Host.Run(8.8f);
		Assert.Single(Jednostki(sp));
		Host.Run(0.3f);
		Assert.Equal(2, Jednostki(sp).Length);
		Host.Run(5f);
		Assert.Equal(2, Jednostki(sp).Length);
	}

	[Fact]
	public void SpawnPoint_LimitCzolgowZDane()
	{
		Load("Lvl1");
		var sp = GameObject.Find("spawnPoint").GetComponent<spawnPoint>();
		sp.wyborJednostki = spawnPoint.rodzajJednostki.Czolgi;
		// With the limit at 1, only one tank exists at 6.2 s, although a second would otherwise
		// have appeared by about 6 s.
		dane.maxIloscCzolgow = 1;

		Host.Run(6.2f);

		Assert.Single(Jednostki(sp));
		Assert.Equal(1, dane.aktualnaIloscCzolgow);
		// a tank of another point goes: this point, one of two, makes its second at 16 s
		dane.aktualnaIloscCzolgow--;
		Host.Run(10f);
		Assert.Equal(2, Jednostki(sp).Length);
	}

	[Fact]
	public void SpawnPoint_PostacZTeksturaZPostacieTex()
	{
		Load("Lvl1");
		var sp = GameObject.Find("spawnPoint").GetComponent<spawnPoint>();

		// In the default mode one unit, "jednostka9(Clone)", appears by 1.1 s. Its texture is one
		// of postacieTex entries 2 to 5, and it counts as a zombie.
		Host.Run(1.1f);

		var postac = Assert.Single(Jednostki(sp));
		Assert.Equal("jednostka9(Clone)", postac.name);
		Assert.Contains(postac.GetComponent<Renderer>().material.mainTexture, sp.postacieTex.Skip(2).Take(4));
		Assert.Equal(1, dane.aktualnaIloscZombie);
	}

	[Fact]
	public void LvlBasedScript_RodzajZPoziomuIPiecMiejsc()
	{
		// The extra frame lets the level script configure group 1. Its three spawn points are all
		// set to tanks, with limits 4, 4 and 3.
		PlayerPrefs.SetInt("cLvl", 1);
		Load("Lvl1");
		Host.Frame();

		var grupa = Gra.enemiesLevels.GetChild(1);
		var sps = Enumerable.Range(0, grupa.childCount).Select(i => grupa.GetChild(i).GetComponent<spawnPoint>()).ToArray();
		Assert.All(sps, sp => Assert.Equal(spawnPoint.rodzajJednostki.Czolgi, sp.wyborJednostki));
		Assert.Equal(new[] { 4, 4, 3 }, sps.Select(sp => sp.maxIloscJednostek));
	}

	[Fact]
	public void Poziomy_PunktZaZabicie_KoniecPoziomuDoMenu()
	{
		Load("Lvl1");
		// The target is 2 points. The first kill gives one point, lvl stays 1 and no scene change
		// comes after 2.1 s. The second kill raises lvl to 2, and "Menu" loads between 1.8 and 2.1
		// s.
		Gra.liczbaPkt = 2;
		var wrog = Wrog();
		var drugi = Object.Instantiate(wrog.gameObject).GetComponent<przeciwnikCtrl>();

		Zabij(wrog);
		Assert.Equal(1, dane.liczbaPunktow);
		Assert.Equal(1, PlayerPrefs.GetInt("lvl"));
		Host.Run(2.1f);
		Assert.Equal("Lvl1", Scena);

		Zabij(drugi);
		Assert.Equal(2, dane.liczbaPunktow);
		Assert.Equal(2, PlayerPrefs.GetInt("lvl"));
		Host.Run(1.8f);
		Assert.Equal("Lvl1", Scena);
		Host.Run(0.3f);
		Assert.Equal("Menu", Scena);
	}

	[Fact]
	public void Ruch_JoystickDoPrzodu_PuszczenieZatrzymuje()
	{
		Load("Lvl1");
		var anim = Gra.animatorGlownejPostaci;

		// Half a second of forward input moves 2 to 3 units on the ground. After release, 0.1 s is
		// allowed for stopping, and z then stays still.
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.InRange(Gracz.position.z, 2f, 3f);
		Assert.Equal(0f, Gracz.position.y, 2);
		Assert.True(anim.GetBool("biegnie"));

		Host.SetAxis("Vertical", 0);
		Host.Run(0.1f);
		float z = Gracz.position.z;
		Host.Run(0.2f);
		Assert.Equal(z, Gracz.position.z, 3);
		Assert.Equal(0f, Gracz.position.y, 2);
		Assert.False(anim.GetBool("biegnie"));
		Assert.True(Gra.postacGlowna.GetComponent<CharacterController>().isGrounded);
	}

	[Fact]
	public void Skok_TylkoZZiemi()
	{
		Load("Lvl1");
		// The 0.1 s run lets the controller settle on the ground before jumping.
		Host.Run(0.1f);

		Host.Click(Btn("skok"));
		Host.Run(0.2f);
		Assert.True(Gracz.position.y > 0.1f);
		Host.Run(2f);
		Assert.Equal(0f, Gracz.position.y, 2);

		// At y 5 the player is in the air. Calling podskok there does not stop the fall, so a jump
		// only starts from the ground.
		Gracz.position = new Vector3(0, 5, 0);
		Host.Frame();
		float y = Gracz.position.y;
		Ruch.podskok();
		Host.Frame();
		Assert.True(Gracz.position.y < y);
	}

	[Fact]
	public void Jetpack_UkrywaSkok_RuchWzgledemKamery()
	{
		Load("Lvl1");
		var skok = GameObject.Find("skok");

		// The jetpack hides the jump button and lifts the player above 1 unit within 1.2 s.
		Host.Click(Btn("jetpack"));
		Assert.False(skok.activeSelf);
		Host.Run(1.2f);
		Assert.True(Gracz.position.y > 1f);

		Vector3 p = Gracz.position;
		Host.SetAxis("Vertical", 1);
		Host.Frame();
		// One frame of forward input moves the player by the camera's forward direction times
		// 0.25, in both z and y.
		Vector3 oczekiwane = Camera.main.transform.TransformDirection(0, 0, 1) * 0.25f;
		Assert.Equal(oczekiwane.z, Gracz.position.z - p.z, 3);
		Assert.Equal(oczekiwane.y, Gracz.position.y - p.y, 3);

		Host.SetAxis("Vertical", 0);
		Host.Click(Btn("jetpack"));
		Assert.True(skok.activeSelf);
	}

	[Fact]
	public void PostacWlaczona_ZerujeStatystykiMeczu()
	{
		Load("Lvl1");
		PlayerPrefs.SetInt("expGained", 7);
		PlayerPrefs.SetInt("coinsEarned", 3);
		PlayerPrefs.SetInt("killedEnemies", 2);

		// Turning the movement component off and on runs its enable path, which sets all three
		// match statistics back to 0.
		Ruch.enabled = false;
		Ruch.enabled = true;

		Assert.Equal(0, PlayerPrefs.GetInt("expGained"));
		Assert.Equal(0, PlayerPrefs.GetInt("coinsEarned"));
		Assert.Equal(0, PlayerPrefs.GetInt("killedEnemies"));
	}
}
