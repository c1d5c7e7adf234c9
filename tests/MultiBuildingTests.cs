// Issue 14: building and pickup in multiplayer, from the "Multiplayer" scene with my player in a room.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiBuildingTests : SceneTest
{
	/// <summary>
	/// The local player from Join("1") and its builder component. Every case calls Join() first to
	/// set both.
	/// </summary>
	mainCharacterCtrlMulti m;
	tworzenieSwiataMulti tw;
	/// <summary>
	/// Ground is a floor point, and Placed is where a block lands for it, its centre raised to y
	/// 1.25. Front lies on that block's face, 1.25 nearer in z, and is used to build against the
	/// block or to long-press it.
	/// </summary>
	static readonly Vector3 Ground = new Vector3(3, 0, 6), Front = new Vector3(3, 1.25f, 4.75f), Placed = new Vector3(3, 1.25f, 6);

	void Join()
	{
		m = Join("1");
		tw = m.GetComponent<tworzenieSwiataMulti>();
	}

	// a press at that point, held for hold s; then 0.5 s for the removal flag to clear
	void Tap(Vector3 at, float hold = 0)
	{
		// Converts the world point to a screen point, so the builder picks exactly that spot from
		// the camera.
		Host.SetMouse(Camera.main.WorldToScreenPoint(at));
		Host.Press(tw.gameObject);
		Host.Run(hold);
		Host.Release(tw.gameObject);
		Host.Run(0.5f);
	}

	/// <summary>
	/// Stock is kept in prefs under tag + "_count". A deleted key also reads 0 here, so cases that
	/// need to tell the two apart use HasKey.
	/// </summary>
	static int Count(string tag) { return PlayerPrefs.GetInt(tag + "_count"); }

	static GameObject[] Named(string tag)
	{
		// Only placed networked copies count: objects named tag + "(Clone)" that carry a
		// PhotonView and no zbierzItemMulti. The collectible that a removal leaves is therefore
		// never counted as a block.
		return Object.FindObjectsOfType<PhotonView>().Select(v => v.gameObject).Where(g => g.name == tag + "(Clone)" && g.GetComponent<zbierzItemMulti>() == null).ToArray();
	}

	/// <summary>
	/// 0.01 tolerance; the actual position becomes the failure message.
	/// </summary>
	static void Near(Vector3 e, Transform t) { Assert.True(Vector3.Distance(e, t.position) < 0.01f, t.position.ToString()); }

	static GameObject Block(PhotonPlayer owner, string tag, Vector3 at)
	{
		// Network-instantiates a "szesciany/" prefab on behalf of any player, for blocks this
		// device did not place.
		return PhotonHost.Instantiate(owner, "szesciany/" + tag, at, Quaternion.identity);
	}

	/// <summary>
	/// The item holder of a hotbar slot: the first child of its toggle. Its child 1 is the item,
	/// whose own child 1 is the count label that Label reads.
	/// </summary>
	Transform Hotbar(int slot) { return tw.toggles[slot].transform.GetChild(0); }

	static string Label(Transform item) { return item.GetChild(1).GetComponent<Text>().text; }

	[Fact]
	public void AnotherPlayersCopy_LosesTheBuilder_MineKeepsIt()
	{
		Join();
		var o = PhotonHost.Instantiate(PhotonHost.AddPlayer("Ola"), Scenes.GraczMulti, new Vector3(-10, 1, 10), Quaternion.identity);
		Host.Frame();
		// Another player's copy must lose tworzenieSwiataMulti, while my own keeps it, as Unity's
		// implicit bool check shows.
		Assert.True(o.GetComponent<tworzenieSwiataMulti>() == null);
		Assert.True(tw);
	}

	[Fact]
	public void ShortPress_PlacesTheHotbarBlock_OnTheGroundOrAgainstABlock_SoundAndCount()
	{
		Join();
		Tap(Ground);
		// Single also asserts that one tap made exactly one block.
		var b = Named("c_trawa_klocek").Single();
		Near(Placed, b.transform);
		Assert.True(b.GetComponent<PhotonView>().isMine);
		// Placing plays aClips[0]; removing plays aClips[1] later on.
		Assert.Same(tw.aClips[0], tw.aSource.lastPlayed);
		// One placed block takes the stock from 500 to 499, and the hotbar label follows it.
		Assert.Equal(499, Count("c_trawa_klocek"));
		Assert.Equal("499", Label(Hotbar(0).GetChild(1)));

		// 2.5 along the face (swiat is empty in the prefab and nothing sets it, so the position only)
		Tap(Front);
		// Front is at z 4.75 on the face of the block at z 6, so the new block centres at z 3.5.
		// The first block is excluded so that Single finds the new one.
		Near(new Vector3(3, 1.25f, 3.5f), Named("c_trawa_klocek").Single(g => g != b).transform);
		Assert.Equal(498, Count("c_trawa_klocek"));
	}

	[Fact]
	public void ObrotItem_OpensThePanel_FromBothBranches_CountWaitsForConfirm()
	{
		Join();
		// Hotbar slot 1 holds the rotatable c_krzeslo_obrot. A tap opens obrotItemu and keeps the
		// item in stworzonyItem, while the stock stays at 500.
		tw.toggles[0].isOn = false;
		tw.toggles[1].isOn = true;
		Tap(Ground);
		var k = tw.stworzonyItem;
		Near(Placed, k.transform);
		Assert.True(tw.obrotItemu.activeInHierarchy);
		Assert.Equal(500, Count("c_krzeslo_obrot"));

		// nothing more is placed while the panel is open
		Tap(new Vector3(-3, 0, 6));
		Assert.Single(Named("c_krzeslo_obrot"));

		Host.Click(tw.obrotItemu.transform.Find("obroc").GetComponent<Button>());
		// One press of "obroc" turns the item 90 degrees about y. Only "potwierdz" hides the panel
		// and takes one from stock, 500 to 499.
		Assert.Equal(90, k.transform.eulerAngles.y, 2);
		Host.Click(tw.obrotItemu.transform.Find("potwierdz").GetComponent<Button>());
		Assert.False(tw.obrotItemu.activeSelf);
		Assert.Equal(499, Count("c_krzeslo_obrot"));

		// against a block: the second branch opens the panel too
		Block(PhotonNetwork.player, "c_trawa_klocek", new Vector3(-3, 1.25f, 6));
		Tap(new Vector3(-3, 1.25f, 4.75f));
		Assert.True(tw.obrotItemu.activeInHierarchy);
		Near(new Vector3(-3, 1.25f, 3.5f), tw.stworzonyItem.transform);
		// Still 499, because the second chair is waiting for confirmation.
		Assert.Equal(499, Count("c_krzeslo_obrot"));
	}

	[Fact]
	public void LastOne_DeletesTheKeyAndTheHotbarItem_NoStockPlacesNothing()
	{
		Join();
		// With a stock of 1, placing the last block deletes the pref key instead of writing 0, and
		// destroys the hotbar item object.
		PlayerPrefs.SetInt("c_trawa_klocek_count", 1);
		var item = Hotbar(0).GetChild(1).gameObject;
		Tap(Ground);
		Assert.Single(Named("c_trawa_klocek"));
		Assert.False(PlayerPrefs.HasKey("c_trawa_klocek_count"));
		Assert.True(item == null);

		// Zero stock places nothing and opens no panel, even for a rotatable item.
		PlayerPrefs.SetInt("c_krzeslo_obrot_count", 0);
		tw.toggles[0].isOn = false;
		tw.toggles[1].isOn = true;
		Tap(new Vector3(-3, 0, 6));
		Assert.Empty(Named("c_krzeslo_obrot"));
		Assert.False(tw.obrotItemu.activeSelf);
	}

	[Fact]
	public void LongPress_OnMyBlock_LeavesACollectible_AndRemovesTheBlock()
	{
		Join();
		Tap(Ground);
		var b = Named("c_trawa_klocek").Single();
		// A 0.6 s hold on the block's face removes it. The collectible left at Placed is
		// zbierzItemMulti, enabled and without zbierzItem. The stock stays at 499 until the
		// collectible is walked into.
		Tap(Front, 0.6f);
		Assert.True(b == null);
		var z = Object.FindObjectOfType<zbierzItemMulti>();
		Assert.True(z.enabled);
		Assert.True(z.GetComponent<zbierzItem>() == null);
		Near(Placed, z.transform);
		Assert.Same(tw.aClips[1], tw.aSource.lastPlayed);
		Assert.Equal(499, Count("c_trawa_klocek"));
		Assert.Empty(Named("c_trawa_klocek"));

		// a hold past 1 s removes without placing
		Tap(Ground);
		Tap(Front, 1.2f);
		Assert.Empty(Named("c_trawa_klocek"));
		Assert.Equal(498, Count("c_trawa_klocek"));
	}

	[Fact]
	public void LongPress_OnAnotherPlayersBlock_TakesItsView_AndRemovesIt()
	{
		Join();
		// The block belongs to Ola. A long press takes over its view before removing it, and
		// leaves no collectible, since the block was not mine.
		var b = Block(PhotonHost.AddPlayer("Ola"), "c_trawa_klocek", Placed);
		var v = b.GetComponent<PhotonView>();
		Tap(Front, 0.6f);
		Assert.True(v.isMine);
		Assert.True(b == null);
		Assert.Null(Object.FindObjectOfType<zbierzItemMulti>());
	}

	[Fact]
	public void LongPress_OnAMultiCellItem_RemovesTheParent_CollectibleOnlyWhenMine()
	{
		Join();
		// Pressing the face of the two-cell sofa removes the whole object and leaves one
		// collectible. Ola's door is taken over and removed without adding a second one.
		var sofa = Block(PhotonNetwork.player, "c_sofa_obrot_x2", Placed);
		Tap(Front, 0.6f);
		Assert.True(sofa == null);
		Near(Placed, Object.FindObjectOfType<zbierzItemMulti>().transform);

		var drzwi = Block(PhotonHost.AddPlayer("Ola"), "c_drzwi1_obrot", new Vector3(-3, 1.25f, 6));
		var v = drzwi.GetComponent<PhotonView>();
		Tap(new Vector3(-3, 1.25f, 4.75f), 0.6f);
		Assert.True(v.isMine);
		Assert.True(drzwi == null);
		Assert.Single(Object.FindObjectsOfType<zbierzItemMulti>());
	}

	[Fact]
	public void Collectible_WalkedInto_CountsIntoMyTable_ThenGone_UntouchedGoneAfter10s()
	{
		Join();
		Tap(Ground);
		Tap(Front, 0.6f);
		var z = Object.FindObjectOfType<zbierzItemMulti>().gameObject;
		// Standing on the collectible at Placed returns the stock from 499 to 500 and updates the
		// label in tabelaItemow2. The collectible is gone within 0.2 s.
		m.transform.position = new Vector3(3, 1, 6);
		Host.Frame();
		Assert.Equal(500, Count("c_trawa_klocek"));
		var cell = m.tabelaItemow2.Cast<Transform>().Select(c => c.GetChild(0)).First(h => h.childCount > 0 && h.GetChild(0).tag == "c_trawa_klocek");
		Assert.Equal("500", Label(cell.GetChild(0)));
		Host.Run(0.2f);
		Assert.True(z == null);

		// The player moves away so that the second collectible stays untouched. Counting the 0.5 s
		// inside Tap, it is checked about 9.7 s after the release, still present, and about 10.1 s
		// after, gone.
		m.transform.position = new Vector3(0, 1, 0);
		Tap(Ground);
		Tap(Front, 0.6f);
		z = Object.FindObjectOfType<zbierzItemMulti>().gameObject;
		Host.Run(9.2f);
		Assert.True(z != null);
		Host.Run(0.4f);
		Assert.True(z == null);
	}

	[Fact]
	public void AnotherPlayersCollectible_BecomesMine_IntoTheHotbar_OrANewCell()
	{
		// The chair stock is set to 3 after Join, so the count below starts from a known value.
		PlayerPrefs.SetInt("firstRun", 1);
		Join();
		PlayerPrefs.SetInt("c_krzeslo_obrot_count", 3);
		var ola = PhotonHost.AddPlayer("Ola");
		var k = Drop(ola, "c_krzeslo_obrot", new Vector3(3, 1, 6));
		// Ola's avatar touches it first: it stays hers
		PhotonHost.Instantiate(ola, Scenes.GraczMulti, new Vector3(3, 1, 6), Quaternion.identity);
		Host.Frame();
		Assert.False(k.photonView.isMine);
		Assert.Equal(3, Count("c_krzeslo_obrot"));
		// Once my player reaches the collectible, its view becomes mine, the count goes from 3 to
		// 4 and the hotbar slot 1 label reads 4.
		m.transform.position = new Vector3(3, 1, 6);
		Host.Frame();
		Assert.True(k.photonView.isMine);
		Assert.Equal(4, Count("c_krzeslo_obrot"));
		Assert.Equal("4", Label(Hotbar(1).GetChild(1)));

		// in no table: count 1, a new item in the first free cell
		Drop(ola, "c_kamien_klocek", new Vector3(3, 1, 6));
		// A kamien block is in no table, so its count starts at 1 and a new item fills the first
		// cell of tabelaItemow2. The collectible is gone 0.2 s later.
		Host.Frame();
		Assert.Equal(1, Count("c_kamien_klocek"));
		Assert.Equal("c_kamien_klocek", m.tabelaItemow2.GetChild(0).GetChild(0).GetChild(0).tag);
		Host.Run(0.2f);
		Assert.Empty(Object.FindObjectsOfType<zbierzItemMulti>());

		// a full table: no count, no stray item
		foreach (Transform c in m.tabelaItemow)
			new GameObject("x").transform.SetParent(c.GetChild(0));
		// A dummy "x" child in the holder of each tabelaItemow cell makes every cell look
		// occupied. Collecting c_podloga1 then writes no count and creates no loadDataItemu with
		// that tag.
		Drop(ola, "c_podloga1", new Vector3(3, 1, 6));
		Host.Frame();
		Assert.False(PlayerPrefs.HasKey("c_podloga1_count"));
		Assert.DoesNotContain(Object.FindObjectsOfType<loadDataItemu>(), l => l.tag == "c_podloga1");
	}

	// another player's collectible, as stworzMalyItem left it on that device
	static zbierzItemMulti Drop(PhotonPlayer owner, string tag, Vector3 at)
	{
		// Instantiated on the owner's behalf from "szescianyDoZebrania/" as a networked object.
		var g = PhotonHost.Instantiate(owner, "szescianyDoZebrania/" + tag, at, Quaternion.identity);
		// Unity's Destroy is deferred to the end of the frame, so every caller runs a Host.Frame
		// before checking the result.
		Object.Destroy(g.GetComponent<zbierzItem>());
		var z = g.GetComponent<zbierzItemMulti>();
		z.enabled = true;
		return z;
	}
}
