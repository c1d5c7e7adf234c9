// Stands in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject._name : _name; }
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}

		/// <summary>
		/// The id is the default hash code, which .NET does not promise to be unique, while Unity
		/// gives each live object its own id.
		/// </summary>
		public int GetInstanceID() => GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.destroyQueue.Add((obj, Host.now + t)); }

		public static Object Instantiate(Object original) => Host.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return Host.SceneObjects.ToArray();
			return Host.SceneComponents.Where(type.IsInstanceOfType).Cast<Object>().ToArray();
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, assetRoot, asset;
		string _tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			_name = name;
			Attach(new Transform());
			Host.allObjects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		internal void Attach(Component c) { c._go = this; components.Add(c); }
		// under a registered Resources asset (kept up to date by SetParent)
		internal bool IsAsset => asset;

		public Transform transform => (Transform)components[0];
		/// <summary>
		/// Any string is taken as a tag here, while Unity throws for a tag that is not defined.
		/// </summary>
		public string tag { get => _tag; set => _tag = value; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Host.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.Refresh(this, false);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

		internal IEnumerable<GameObject> Subtree(bool inactive)
		{
			if (!inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in transform.children.ToArray())
				foreach (var g in ch.gameObject.Subtree(inactive)) yield return g;
		}

		/// <summary>
		/// The name is compared whole against each object's own name, while Unity reads a name with
		/// '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Host.SceneObjects.FirstOrDefault(g => g._name == name);
		/// <summary>
		/// A tag that no object carries gives null here, while Unity throws if the tag is not
		/// defined at all.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.SceneObjects.FirstOrDefault(g => g._tag == tag);
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool awoken, on, started;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		public string tag { get => _go.tag; set => _go.tag = value; }

		// engine hooks for the stand-in components: one physics step, once per frame after Update
		internal virtual void EngineFixedStep(float dt) { }
		internal virtual void EngineFrame(float dt) { }
		internal virtual bool EngineEnabled => true;

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; if (_go != null) Host.Refresh(_go, false); }
		}
		public bool isActiveAndEnabled => _enabled && _go.activeInHierarchy;
		internal override bool EngineEnabled => _enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Host.now + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Host.now + time, rate = repeatRate });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var r = (IEnumerator)Host.Call(this, methodName, value == null ? new object[0] : new[] { value });
			return r == null ? null : Host.StartRoutine(this, r, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in Host.routines) if (c.owner == (object)this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.routines) if (c.owner == (object)this) c.done = true; }
	}
}
