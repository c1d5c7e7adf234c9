// Stands in for Photon PUN's utility scripts this game uses: the round timer (as the game changed it) and InputToEvent.
using UnityEngine;

// The master client stores the round's start time once as the room property "st";
// reamingTime counts SecondsPerTurn down from it and stops at 0.
public class InRoomRoundTimer : MonoBehaviour
{
	public const string StartTimeKey = "st";
	public int SecondsPerTurn = 180;

	public double reamingTime
	{
		get
		{
			object start = PhotonNetwork.room == null ? null : PhotonNetwork.room.customProperties[StartTimeKey];
			if (start == null)
				return SecondsPerTurn;
			return System.Math.Max(0.0, SecondsPerTurn - (PhotonNetwork.time - (double)start));
		}
	}

	void Update()
	{
		if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties[StartTimeKey] == null)
		{
			var props = new ExitGames.Client.Photon.Hashtable();
			props[StartTimeKey] = PhotonNetwork.time;
			PhotonNetwork.room.SetCustomProperties(props);
		}
	}
}

// On the camera: sends OnClick to the object under the pointer when the mouse button comes up over
// the object it went down on; Dragging and DragVector while held.
public class InputToEvent : MonoBehaviour
{
	public bool Dragging;
	public Vector2 DragVector;
	GameObject pressed;
	Vector3 pressPosition;

	void Update()
	{
		Vector3 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressPosition = pos;
			pressed = PointedAt(pos);
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (pressed && PointedAt(pos) == pressed)
				Host.Send(pressed, "OnClick");
			pressed = null;
			Dragging = false;
			DragVector = Vector2.zero;
		}
		else if (Input.GetMouseButton(0))
		{
			Dragging = true;
			DragVector = new Vector2(pos.x - pressPosition.x, pos.y - pressPosition.y);
		}
	}

	GameObject PointedAt(Vector3 screenPos)
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
			cam = Camera.main;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit))
			return hit.collider.gameObject;
		return null;
	}
}
