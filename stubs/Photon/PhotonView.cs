// Stands in for Photon PUN's PhotonView, Photon.MonoBehaviour/PunBehaviour, PhotonStream, PhotonMessageInfo and its Hashtable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// a missing key reads as null
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}

		// SetCustomProperties' merge: the given keys overwrite, the others stay
		internal void Merge(Hashtable props)
		{
			foreach (var e in new List<KeyValuePair<object, object>>(props))
				this[e.Key] = e.Value;
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour { }
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	// actor ID of the owner; 0: a scene object, controlled by the master client
	public int ownerId;

	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); }
	}

	void Awake()
	{
		if (viewID == 0)
			viewID = PhotonHost.NextViewId();
	}

	public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }
	public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

	public static PhotonView Find(int viewID)
	{
		foreach (var v in FindObjectsOfType<PhotonView>())
			if (v.viewID == viewID)
				return v;
		return null;
	}

	// there is one copy of the object for every client, so the call runs on it at once whatever the target;
	// an exception in the method is reported (Host.Errors) as a remote call's would be, not thrown to the caller;
	// a method with a last PhotonMessageInfo parameter gets one, sent by the local player
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { Run(methodName, parameters); }
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { Run(methodName, parameters); }

	void Run(string methodName, object[] parameters)
	{
		parameters = parameters ?? new object[0];
		bool found = false;
		foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
			for (var t = mb.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && m.GetBaseDefinition().DeclaringType == t
						&& (m.GetParameters().Length == parameters.Length || WithInfo(m, parameters)))
					{
						var target = mb;
						var method = m;
						var args = WithInfo(m, parameters) ? parameters.Append(new PhotonMessageInfo { photonView = this, sender = PhotonNetwork.player }).ToArray() : parameters;
						Host.Guard(() => Call(method, target, args));
						found = true;
					}
		if (!found)
			Debug.LogError("PhotonView.RPC: no method " + methodName + " with " + parameters.Length + " parameters on " + gameObject.name);
	}

	static bool WithInfo(MethodInfo m, object[] parameters)
	{
		var p = m.GetParameters();
		return p.Length == parameters.Length + 1 && p[parameters.Length].ParameterType == typeof(PhotonMessageInfo);
	}

	internal static void Call(MethodInfo m, object target, object[] args)
	{
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}

public class PhotonStream
{
	internal List<object> data;
	int next;
	public readonly bool isWriting;

	public PhotonStream(bool write) : this(write, new List<object>()) { }
	internal PhotonStream(bool write, List<object> data) { isWriting = write; this.data = data; }

	public void SendNext(object obj) { data.Add(obj); }
	public object ReceiveNext() { return data[next++]; }

	public void Serialize<T>(ref T value)
	{
		if (isWriting) SendNext(value);
		else value = (T)ReceiveNext();
	}
}

public class PhotonMessageInfo
{
	public PhotonView photonView;
	public PhotonPlayer sender;
}
