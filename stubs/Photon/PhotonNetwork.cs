// Stands in for Photon PUN's network side: one process is one client (the local player) in at most one room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PhotonTargets { All, AllBuffered, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
	public Hashtable CustomRoomProperties;
}

public class Room
{
	public string name;
	public Hashtable customProperties = new Hashtable();

	public void SetCustomProperties(Hashtable props)
	{
		customProperties.Merge(props);
		Host.SendToAll("OnPhotonCustomRoomPropertiesChanged", props);
	}
}

public class PhotonPlayer
{
	public readonly int ID;
	public string name = "";
	public Hashtable customProperties = new Hashtable();

	internal PhotonPlayer(int id, string name) { ID = id; this.name = name; }

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	public void SetCustomProperties(Hashtable props)
	{
		customProperties.Merge(props);
	}

	public static PhotonPlayer Find(int id)
	{
		return PhotonNetwork.players.Find(p => p.ID == id);
	}
}

public static class PhotonNetwork
{
	public static PhotonPlayer player = new PhotonPlayer(1, "");
	internal static List<PhotonPlayer> players = new List<PhotonPlayer> { player };
	internal static int lastViewId;

	public static ConnectionState connectionState;
	public static PhotonPlayer masterClient;
	public static Room room;

	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return room != null && player.isMasterClient; } }
	/// <summary>
	/// This is local game time, whereas PUN's time is the server's time, shared by all clients.
	/// </summary>
	public static double time { get { return Time.time; } }
	public static PhotonPlayer[] playerList { get { return players.ToArray(); } }

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	/// <summary>
	/// It connects at once and sends OnConnectedToMaster before returning, ignoring the game
	/// version, whereas PUN connects in the background and calls back later.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		connectionState = ConnectionState.Connected;
		Host.SendToAll("OnConnectedToMaster");
		return true;
	}

	/// <summary>
	/// It always makes a new room held only by the local player, who becomes master, and ignores
	/// the lobby, whereas PUN joins an existing room of that name and sends OnJoinedRoom later.
	/// </summary>
	public static bool JoinOrCreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		room = new Room { name = roomName };
		if (options != null && options.CustomRoomProperties != null)
			room.customProperties.Merge(options.CustomRoomProperties);
		masterClient = player;
		Host.SendToAll("OnJoinedRoom");
		return true;
	}

	/// <summary>
	/// Unlike PUN, this sends no OnLeftRoom.
	/// </summary>
	public static void LeaveRoom()
	{
		room = null;
		masterClient = null;
		players.RemoveAll(p => p != player);
	}

	public static void Disconnect()
	{
		LeaveRoom();
		connectionState = ConnectionState.Disconnected;
	}

	/// <summary>
	/// The group is ignored.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return PhotonHost.Instantiate(player, prefabName, position, rotation);
	}

	/// <summary>
	/// The data is ignored and any client may call this, whereas PUN lets only the master client
	/// create scene objects.
	/// </summary>
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return PhotonHost.Instantiate(null, prefabName, position, rotation);
	}

	// as Photon does, an object without a PhotonView is refused with an error and stays
	public static void Destroy(GameObject go)
	{
		if (go.GetComponent<PhotonView>() == null)
			Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go.name);
		else
			Object.Destroy(go);
	}
}

// The host's side: other players in the room, their objects, and the network between the views.
public static class PhotonHost
{
	[ModuleInitializer]
	internal static void Hook() { Host.Resetting += Reset; }

	public static void Reset()
	{
		PhotonNetwork.connectionState = ConnectionState.Disconnected;
		PhotonNetwork.room = null;
		PhotonNetwork.masterClient = null;
		PhotonNetwork.player = new PhotonPlayer(1, "");
		PhotonNetwork.players = new List<PhotonPlayer> { PhotonNetwork.player };
		PhotonNetwork.lastViewId = 0;
	}

	public static PhotonPlayer AddPlayer(string name)
	{
		var p = new PhotonPlayer(PhotonNetwork.players[PhotonNetwork.players.Count - 1].ID + 1, name);
		PhotonNetwork.players.Add(p);
		return p;
	}

	// makes another player (or the local one) the room's master client
	public static void SetMasterClient(PhotonPlayer p) { PhotonNetwork.masterClient = p; }

	// the connection drops: not in a room any more, OnConnectionFail(cause) to all
	public static void ConnectionFail(DisconnectCause cause)
	{
		PhotonNetwork.Disconnect();
		Host.SendToAll("OnConnectionFail", cause);
	}

	internal static int NextViewId() { return ++PhotonNetwork.lastViewId; }

	// a networked object owned by owner (null: a scene object); the clone copies the prefab's view
	// fields, so they are set on the prefab for the clone's Awake/OnEnable
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		var prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate: no prefab in Resources at " + prefabName);
			return null;
		}
		var views = prefab.Subtree(true).SelectMany(g => g.GetComponents<PhotonView>()).ToArray();
		var saved = new int[views.Length * 2];
		for (int i = 0; i < views.Length; i++)
		{
			saved[2 * i] = views[i].viewID;
			saved[2 * i + 1] = views[i].ownerId;
			views[i].viewID = NextViewId();
			views[i].ownerId = owner == null ? 0 : owner.ID;
		}
		var go = (GameObject)Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < views.Length; i++)
		{
			views[i].viewID = saved[2 * i];
			views[i].ownerId = saved[2 * i + 1];
		}
		return go;
	}

	public static void Sync(PhotonView from, PhotonView to)
	{
		var stream = new PhotonStream(true);
		Serialize(from, stream, from);
		stream = new PhotonStream(false, stream.data);
		Serialize(to, stream, from);
	}

	static void Serialize(PhotonView view, PhotonStream stream, PhotonView from)
	{
		var info = new PhotonMessageInfo { photonView = from };
		foreach (var mb in view.GetComponents<MonoBehaviour>())
		{
			var m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
			if (m != null)
				Host.Guard(() => PhotonView.Call(m, mb, new object[] { stream, info }));
		}
	}

	public static void RequestOwnership(PhotonView view, PhotonPlayer requester)
	{
		Host.SendToAll("OnOwnershipRequest", (object)new object[] { view, requester });
	}
}
