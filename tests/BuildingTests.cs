// Issue 9: building, pickup, saving, inventory and the generator, run from the example's "Lvl1" scene.
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests : SceneTest
{
	/// <summary>
	/// Trawa is where the level's first "swiat" block stands: a long press there removes child 0
	/// and leaves a "c_trawa_klocek" collectible at that point. Ziemia is a ground point with no
	/// block, where a long press removes nothing and a placed block lands 1.25 higher.
	/// </summary>
	static readonly Vector3 Trawa = new Vector3(-30, 1.25f, 20), Ziemia = new Vector3(-8, 0, 4);
	/// <summary>
	/// These are looked up again on every use, so they still point into the current scene after a
	/// test calls Load again.
	/// </summary>
	static tworzenieSwiata Budowa { get { return Object.FindObjectOfType<tworzenieSwiata>(); } }
	static Transform Swiat { get { return GameObject.Find("swiat").transform; } }
	static GameObject Pad { get { return GameObject.Find("touchPad"); } }
	static Button Btn(string name) { return GameObject.Find(name).GetComponent<Button>(); }
	// the inventory item of that tag, in its cell (open or closed inventory)
	static loadDataItemu Item(string tag)
	{
		// Each child of a table is a cell whose child 0 is a holder; an occupied holder carries
		// the item as its own child 0. Empty holders are skipped, and First throws, failing the
		// test, when no cell has that tag.
		return new[] { dane.tabelaItemow, dane.tabelaItemow2 }.SelectMany(t => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetChild(0)))
			.Where(h => h.childCount > 0).Select(h => h.GetChild(0).GetComponent<loadDataItemu>()).First(l => l.tag == tag);
	}
	/// <summary>
	/// These are the tags of the direct children in hierarchy order, so comparing two arrays checks
	/// both which blocks exist and their order.
	/// </summary>
	static string[] Tagi(Transform t) { return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).tag).ToArray(); }
	static zbierzItem[] Zbierane { get { return Object.FindObjectsOfType<zbierzItem>(); } }

	static void Blisko(Vector3 a, Vector3 b) { Assert.True(Vector3.Distance(a, b) < 0.01f, a + " != " + b); }

	// drags an inventory item onto a hotbar toggle's holder
	static void Przeciagnij(loadDataItemu item, Toggle toggle)
	{
		// The drop lands on the toggle's child 0, the holder that an accepted item is moved under.
		Host.Drag(item.gameObject, Vector2.one);
		Host.Drop(toggle.transform.GetChild(0).gameObject, item.gameObject);
	}

	// loads the level and puts the item on that hotbar toggle (0-4 on "strona_1", 5-9 on "strona_2") through the inventory, the only toggle on
	static loadDataItemu NaPasek(string tag, int toggle)
	{
		Load("Lvl1");
		var tg = Budowa.toggles;
		// Opening the inventory is what enables dragging. Clicking the same button again closes it
		// and brings the touch pad back.
		Host.Click(Btn("inwentarzBtn"));
		var item = Item(tag);
		Przeciagnij(item, tg[toggle]);
		Host.Click(Btn("inwentarzBtn"));
		// Each toggle is assigned directly, so all the others are cleared in the same pass. The
		// returned item gives tests its count label, and it compares equal to null once its last
		// unit is used.
		for (int i = 0; i < tg.Length; i++)
			tg[i].isOn = i == toggle;
		return item;
	}

	// a press on the touch pad over a world point, held that long
	static void Dotknij(Vector3 gdzie, float sekundy)
	{
		var pad = Pad;
		// The mouse is put where the scene's main camera sees the world point. The extra frame
		// after the release lets the scene react before the caller asserts.
		Host.SetMouse(Camera.main.WorldToScreenPoint(gdzie));
		Host.Press(pad);
		Host.Run(sekundy);
		Host.Release(pad);
		Host.Frame();
	}

	[Fact]
	public void ShortPressOnGroundPlacesTheHotbarBlock()
	{
		var item = NaPasek("c_trawa_klocek", 5);
		Dotknij(Ziemia, 0.1f);
		// Lvl1 starts with four "swiat" blocks, so the placed one is child index 4. The count
		// starts at 500 (a pickup gives 501), so one placement leaves 499 in both the label and
		// PlayerPrefs.
		Assert.Equal(5, Swiat.childCount);
		var blok = Swiat.GetChild(4);
		Assert.Equal("c_trawa_klocek", blok.tag);
		Blisko(Ziemia + Vector3.up * 1.25f, blok.position);
		// aClips[0] is the clip played on placing; the removal test expects aClips[1].
		Assert.Same(Budowa.aClips[0], Budowa.aSource.lastPlayed);
		Assert.Equal("499", item.txt.text);
		Assert.Equal(499, PlayerPrefs.GetInt("c_trawa_klocek_count"));

		// a hold past 1 s removes without placing; a tap just after a removal removes nothing
		Dotknij(Trawa, 1.2f);
		// The 1.2 s hold on the Trawa block takes the count from 5 to 4 while the label stays at
		// 499, so nothing was placed.
		Assert.Equal(4, Swiat.childCount);
		Assert.Equal("499", item.txt.text);
		var kamien = Swiat.GetChild(1).gameObject;
		Dotknij(blok.position, 0.6f);
		Dotknij(kamien.transform.position, 0.1f);
		// The half-second run leaves time for any delayed removal before kamien is checked.
		// Unity's overloaded == makes a destroyed object equal null.
		Host.Run(0.5f);
		Assert.True(kamien != null);
	}

	[Fact]
	public void PressOnABlockPlacesBesideItsFaceAndTheLastOneEmptiesTheSlot()
	{
		var item = NaPasek("c_kamien_klocek", 5);
		// The count is set to 1 after the item reaches the hotbar, so the next placement uses the
		// last unit.
		PlayerPrefs.SetInt("c_kamien_klocek_count", 1);
		Dotknij(Trawa, 0.1f);
		var blok = Swiat.GetChild(4);
		Assert.Equal("c_kamien_klocek", blok.tag);
		// The new block sits on the +x side of the pressed block, one 2.5-unit block width from
		// its centre.
		Blisko(Trawa + Vector3.right * 2.5f, blok.position);
		Assert.False(PlayerPrefs.HasKey("c_kamien_klocek_count"));
		Assert.True(item == null);
		Dotknij(Ziemia, 0.1f);
		// Pressing again with the slot emptied adds nothing: 4 scene blocks plus the one placed.
		Assert.Equal(5, Swiat.childCount);
	}

	[Fact]
	public void ObrotItemOpensThePanelWhichTurnsChargesAndCloses()
	{
		var item = NaPasek("c_krzeslo_obrot", 1);
		var panel = instalujDane.getInstance.obrotItemu;
		Dotknij(Ziemia, 0.1f);
		var blok = Swiat.GetChild(4);
		// Placing an "obrot" item opens the panel and takes no charge yet, so the count stays at
		// 500 until confirmed.
		Assert.True(panel.activeSelf);
		Assert.Equal(500, PlayerPrefs.GetInt("c_krzeslo_obrot_count"));
		Dotknij(Ziemia + Vector3.forward * 4, 0.1f);
		// Pressing elsewhere while the panel is open places nothing.
		Assert.Equal(5, Swiat.childCount);
		Host.Click(Btn("obroc"));
		Assert.Equal(90f, blok.eulerAngles.y, 2);
		Host.Click(Btn("potwierdz"));
		Assert.False(panel.activeSelf);
		Assert.Equal("499", item.txt.text);
		Assert.Equal(499, PlayerPrefs.GetInt("c_krzeslo_obrot_count"));
	}

	[Fact]
	public void LongPressRemovesABlockAndLeavesACollectible()
	{
		Load("Lvl1");
		var blok = Swiat.GetChild(0).gameObject;
		Dotknij(Trawa, 0.6f);
		Assert.True(blok == null);
		Assert.Equal(3, Swiat.childCount);
		// After the 0.6 s press, the block is replaced by exactly one enabled collectible of its
		// tag at its position. Within 10 s that collectible is gone.
		var zbior = Assert.Single(Zbierane);
		Assert.Equal("c_trawa_klocek", zbior.tag);
		Assert.True(zbior.enabled);
		Blisko(Trawa, zbior.transform.position);
		Assert.Same(Budowa.aClips[1], Budowa.aSource.lastPlayed);
		Host.Run(10);
		Assert.Empty(Zbierane);
	}

	[Fact]
	public void LongPressLeavesTheGroundAndTakesAMultiPartBlockWhole()
	{
		Load("Lvl1");
		Dotknij(Ziemia, 0.6f);
		// A long press on the ground removes nothing, and no collectible appears.
		Assert.Equal(4, Swiat.childCount);
		Assert.Empty(Zbierane);
		var sofa = Swiat.GetChild(3).gameObject;
		Host.Run(0.5f);
		// This point is 10 units west of Trawa, on child 3. The whole object goes as one, leaving
		// a single collectible of its tag.
		Dotknij(new Vector3(-40, 1.25f, 20), 0.6f);
		Assert.True(sofa == null);
		Assert.Equal("c_sofa_obrot_x2", Assert.Single(Zbierane).tag);
	}

	// a collectible of that tag just ahead of the player, who walks into it
	static AudioSource Zbierz(string tag)
	{
		var gracz = GameObject.FindGameObjectWithTag("Player").transform;
		// The collectible is spawned 1.2 ahead of and 1 above the player. The Vertical axis is
		// held at 1 for 0.2 s to walk into it, then reset so the player stops.
		var go = (GameObject)Object.Instantiate(Resources.Load("szescianyDoZebrania/" + tag), gracz.position + new Vector3(0, 1, 1.2f), Quaternion.identity);
		go.GetComponent<zbierzItem>().enabled = true;
		Host.SetAxis("Vertical", 1);
		Host.Run(0.2f);
		Host.SetAxis("Vertical", 0);
		return go.GetComponent<AudioSource>();
	}

	[Fact]
	public void WalkingIntoACollectibleAddsToItsSlot()
	{
		Load("Lvl1");
		var item = Item("c_trawa_klocek");
		var dzwiek = Zbierz("c_trawa_klocek");
		Assert.Equal(1, dzwiek.playCount);
		Assert.Equal("501", item.txt.text);
		Assert.Equal(501, PlayerPrefs.GetInt("c_trawa_klocek_count"));
		// The collectible is still present just after the pickup and gone 0.16 s later.
		Assert.Single(Zbierane);
		Host.Run(0.16f);
		Assert.Empty(Zbierane);
	}

	[Fact]
	public void ACollectibleFromALongPressIsPickedUpWithoutError()
	{
		Load("Lvl1");
		Dotknij(Trawa, 0.6f);
		// Moving the collectible onto the player replaces the walk, and one frame is enough for
		// the pickup: 500 + 1 = 501.
		Zbierane[0].transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;
		Host.Frame();
		Assert.Equal(501, PlayerPrefs.GetInt("c_trawa_klocek_count"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PickupFindsTheHotbarSlotOrFillsTheFirstEmptyCell()
	{
		// These keys are written before the level loads, so the inventory is built with them.
		PlayerPrefs.SetInt("firstRun", 1);
		PlayerPrefs.SetInt("c_kamien_klocek_count", 7);
		PlayerPrefs.SetInt("c_krzeslo_obrot_count", 7);
		var krzeslo = NaPasek("c_krzeslo_obrot", 1);
		Zbierz("c_krzeslo_obrot");
		Assert.Equal("8", krzeslo.txt.text);
		Assert.Equal(8, PlayerPrefs.GetInt("c_krzeslo_obrot_count"));
		Zbierz("c_trawa_klocek");
		Assert.Equal(1, PlayerPrefs.GetInt("c_trawa_klocek_count"));
		// Once the krzeslo item has moved to the hotbar, cell 0 of the second table holds kamien.
		// The new trawa item fills cell 1, the first empty one, with a count of 1.
		var cele = Enumerable.Range(0, dane.tabelaItemow2.childCount).Select(i => dane.tabelaItemow2.GetChild(i).GetChild(0)).ToArray();
		Assert.Equal("c_kamien_klocek", cele[0].GetChild(0).tag);
		Assert.Equal("c_trawa_klocek", cele[1].GetChild(0).tag);
		Assert.Equal(0, cele[2].childCount);
		// a full table: no count, no stray item
		foreach (Transform c in dane.tabelaItemow)
			new GameObject("x").transform.SetParent(c.GetChild(0));
		Zbierz("c_podloga1");
		Assert.False(PlayerPrefs.HasKey("c_podloga1_count"));
		Assert.DoesNotContain(Object.FindObjectsOfType<loadDataItemu>(), l => l.tag == "c_podloga1");
	}

	[Fact]
	public void ABlockBesideAnotherSnapsToItsFace()
	{
		Load("Lvl1");
		var blok = (GameObject)Object.Instantiate(Resources.Load("szesciany/c_kamien_klocek"), Trawa + Vector3.right * 1.8f, Quaternion.identity);
		// beside a two-cell sofa: half of it and half a block away
		var obok = (GameObject)Object.Instantiate(blok, new Vector3(-38.2f, 1.25f, 20), Quaternion.identity);
		Host.Frame();
		Blisko(Trawa + Vector3.right * 2.5f, blok.transform.position);
		Blisko(new Vector3(-36.25f, 1.25f, 20), obok.transform.position);
	}

	[Fact]
	public void SavedWorldIsRebuiltWhenTheLevelLoadsAgain()
	{
		Load("Lvl1");
		// Child 2 is turned before saving so the reload must restore rotation as well as position.
		Swiat.GetChild(2).eulerAngles = new Vector3(0, 90, 0);
		var tagi = Tagi(Swiat);
		var pozycje = Enumerable.Range(0, 4).Select(i => Swiat.GetChild(i).position).ToArray();
		Host.Click(Btn("zapiszBtn"));
		// The save writes the block count, one tag key per index ("szescianNr" plus the index) and
		// per-axis keys such as "x_szescianNr2". Child 2 stands at x = -30.
		Assert.Equal(4, PlayerPrefs.GetInt("liczbaSzescianow"));
		Assert.Equal("c_kamien_klocek", PlayerPrefs.GetString("szescianNr2"));
		Assert.Equal(-30f, PlayerPrefs.GetFloat("x_szescianNr2"), 3);

		Load("Lvl1");
		var cc = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterController>();
		// The controller is switched off here, and the game turns it back on between 1.05 s and
		// 2.55 s after the load.
		cc.enabled = false;
		var stare = Swiat.GetChild(0).gameObject;
		Host.Run(1.05f);
		// Within 1.05 s the scene's own blocks are destroyed and rebuilt from the save, in the
		// saved order.
		Assert.True(stare == null);
		Assert.Equal(tagi, Tagi(Swiat));
		for (int i = 0; i < 4; i++)
			Blisko(pozycje[i], Swiat.GetChild(i).position);
		Assert.Equal(90f, Swiat.GetChild(2).eulerAngles.y, 2);
		Assert.False(cc.enabled);
		Host.Run(1.5f);
		Assert.True(cc.enabled);

		// with every block removed, the save loads an empty world
		foreach (Transform t in Swiat)
			Object.Destroy(t.gameObject);
		// Destroy takes effect at the end of the frame, so one frame runs before saving to make
		// the save see zero blocks.
		Host.Frame();
		Host.Click(Btn("zapiszBtn"));
		Load("Lvl1");
		Host.Run(1.05f);
		// An empty save also clears the scene's own blocks.
		Assert.Equal(0, Swiat.childCount);
	}

	[Fact]
	public void LoadingSkipsATagOutsideItsList()
	{
		PlayerPrefs.SetInt("liczbaSzescianow", 2);
		PlayerPrefs.SetString("szescianNr0", "c_nieznany");
		PlayerPrefs.SetString("szescianNr1", "c_podloga1");
		// No y key is written, and the rebuilt block stands at y = 0.
		PlayerPrefs.SetFloat("x_szescianNr1", 20);
		PlayerPrefs.SetFloat("z_szescianNr1", 20);
		Load("Lvl1");
		Host.Run(2.6f);
		// The unknown tag is skipped without a logged error, and the default blocks are still
		// cleared.
		Assert.Equal(new[] { "c_podloga1" }, Tagi(Swiat));
		Blisko(new Vector3(20, 0, 20), Swiat.GetChild(0).position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InventoryMovesAWeaponItemToTheHotbarAndRefusesABlock()
	{
		Load("Lvl1");
		var pad = Pad;
		var tg = Budowa.toggles;
		var holder = tg[1].transform.GetChild(0);
		var chat = GameObject.Find("chat");
		Host.Click(Btn("inwentarzBtn"));
		Assert.True(dane.moznaPrzeciagac);
		Assert.True(dane.tabelaItemow.gameObject.activeInHierarchy);
		// While the inventory is open, the touch pad and chat are hidden.
		Assert.False(pad.activeSelf);
		Assert.False(chat.activeSelf);

		var bron = Item("c_krzeslo_obrot");
		Przeciagnij(bron, tg[1]);
		// The "c_krzeslo_obrot" item is accepted and moved under the toggle's holder.
		Assert.Same(holder, bron.transform.parent);
		var klocek = Item("c_trawa_klocek");
		var komorka = klocek.transform.parent;
		Przeciagnij(klocek, tg[2]);
		// The block item is refused: it returns to its own cell, and the target holder ends with a
		// single child.
		Assert.Same(komorka, klocek.transform.parent);
		Assert.Equal(1, tg[2].transform.GetChild(0).childCount);

		Host.Click(Btn("inwentarzBtn"));
		Assert.False(dane.moznaPrzeciagac);
		Assert.True(pad.activeSelf);
		Assert.True(chat.activeSelf);
		Assert.False(dane.tabelaItemow.gameObject.activeInHierarchy);
	}

	[Fact]
	public void EachPanelButtonOpensItsPanelAndClosesTheOthers()
	{
		Load("Lvl1");
		var gra = instalujDane.getInstance;
		var pad = Pad;
		Host.Click(Btn("inwentarzBtn"));
		// Another panel button closes the open inventory and shows the pad again. Dragging stays
		// off afterwards.
		Host.Click(Btn("bronBtn"));
		Assert.True(gra.tabelaWyboruBroni.activeSelf);
		Assert.False(dane.tabelaItemow.gameObject.activeInHierarchy);
		Assert.True(pad.activeSelf);
		Host.Click(Btn("inwentarzBtn"));
		Host.Click(Btn("sklepBtn"));
		Assert.True(gra.tabelaSklepu.activeSelf);
		Assert.False(gra.tabelaWyboruBroni.activeSelf);
		Assert.True(pad.activeSelf);
		Assert.False(dane.moznaPrzeciagac);
	}

	// the scene's switched-off generator, set up and switched on; returns where its objects stand
	static Vector3[] Generuj()
	{
		var g = GameObject.Find("generator").GetComponent<generator>();
		// With randomize off, three objects on a 2 x 2 grid fill the cells in a fixed order.
		// Enabling the switched-off component starts it, and one frame runs it.
		g.objectsToCreate = 3;
		g.sizeOfGrid.x = 2;
		g.sizeOfGrid.z = 2;
		g.randomize = false;
		g.enabled = true;
		Host.Frame();
		// One position is returned per renderer under a clone named "drzewo(Clone)"; the
		// three-element expected arrays mean one renderer per clone.
		return Object.FindObjectsOfType<MeshRenderer>().Where(r => r.transform.parent != null && r.transform.parent.name == "drzewo(Clone)")
			.Select(r => r.transform.parent.position).ToArray();
	}

	[Fact]
	public void GeneratorFillsTheGridInOrder()
	{
		PlayerPrefs.SetInt("cLvl", 1);
		Load("Lvl1");
		// The cell spacing is 20. z advances before x, so the three objects fill (0,0), (0,20) and
		// (20,0), and (20,20) stays empty.
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 20), new Vector3(20, 0, 0) }, Generuj());
	}

	[Fact]
	public void GeneratorLeavesACellWithAColliderAboveEmpty()
	{
		PlayerPrefs.SetInt("cLvl", 1);
		Load("Lvl1");
		var dach = new GameObject("dach");
		// The collider stands 5 above cell (20,0). That cell is skipped, and the third object
		// moves on to (20,20).
		dach.transform.position = new Vector3(20, 5, 0);
		dach.AddComponent<BoxCollider>();
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 20), new Vector3(20, 0, 20) }, Generuj());
	}
}
