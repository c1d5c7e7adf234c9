using UnityEngine;
using globalData;

// The rotation panel that tworzenieSwiata / tworzenieSwiataMulti open for an item tagged "obrot":
// its rotate button turns the placed item, its confirm button charges the item's stock and closes it.
public class obrotItemuPanel : MonoBehaviour {
	// Set in the multiplayer player prefab: the placed item is its stworzonyItem. Empty in single player (dane.stworzonyItem).
	public tworzenieSwiataMulti swiatMulti;

	GameObject stworzonyItem() {
		return swiatMulti != null ? swiatMulti.stworzonyItem : dane.stworzonyItem;
	}

	public void obroc() {
		stworzonyItem().transform.Rotate(0f, 90f, 0f);
	}

	public void potwierdz() {
		dane.ldi.aktualnij();
		gameObject.SetActive(false);
	}
}
