// Stands in for the Unity engine's player loop: the host side used by the example and the tests
// (scenes, assets, frames), plus the internal machinery of the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Host
	{
		public const float Step = 0.02f;
		public static event Action Resetting;
		// exceptions thrown by game code inside messages, coroutines and invokes (logged, the frame goes on, as in Unity)
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static double now;
		// frames run since Reset (Time.frameCount)
		internal static int FrameCount;
		internal static int building;
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();
		internal static readonly List<(string name, Action builder)> scenes = new List<(string, Action)>();
		internal static readonly List<(Object obj, double t)> destroyQueue = new List<(Object, double)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static string sceneName = "", pendingScene;

		internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }

		// active scene GameObjects (activeInHierarchy), a snapshot in creation order
		internal static IEnumerable<GameObject> SceneObjects => allObjects.Where(g => !g.destroyed && !g.IsAsset && g.activeInHierarchy).ToArray();
		// components on active scene GameObjects, a snapshot
		internal static Component[] SceneComponents => SceneObjects.SelectMany(g => g.components).Where(c => !c.destroyed).ToArray();

		static partial void ResetMedia();

		public static void Reset()
		{
			foreach (var g in allObjects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			allObjects.Clear(); assets.Clear(); scenes.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); Errors.Clear();
			Physics.overlaps.Clear();
			now = 0; FrameCount = 0; building = 0;
			sceneName = ""; pendingScene = null;
			Random.InitState(0);
			ResetMedia();
			Resetting?.Invoke();
		}

		public static void AddScene(string name, Action builder) => scenes.Add((name, builder));

		public static void LoadScene(string name)
		{
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("Scene not registered: " + name);
			pendingScene = null;
			foreach (var g in allObjects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.IsAsset) DestroyNow(g);
			sceneName = name;
			Build(scenes[i].builder);
		}

		public static void Build(Action create)
		{
			building++;
			try { create(); }
			finally { building--; }
			if (building == 0) foreach (var g in allObjects.ToArray()) Refresh(g, false);
		}

		public static GameObject Asset(string path)
		{
			var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { assetRoot = true, asset = true };
			assets.Add((path, go));
			return go;
		}

		public static void AddAsset(string path, Object asset)
		{
			if (asset is GameObject g) { g.assetRoot = true; foreach (var x in g.Subtree(true)) x.asset = true; }
			if (string.IsNullOrEmpty(asset._name) && !(asset is Component)) asset._name = path.Substring(path.LastIndexOf('/') + 1);
			assets.Add((path, asset));
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / Step - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		static bool Live(Component c) => !c.destroyed && c.on && c.started && c._go.activeInHierarchy;

		/// <summary>
		/// Each call is one frame of exactly Step seconds with one FixedUpdate pass, so now grows
		/// by 0.02 per frame; in Unity frame length varies and FixedUpdate runs zero or more times
		/// a frame to keep its fixed rate.
		/// </summary>
		public static void Frame()
		{
			FrameCount++;
			now = FrameCount * (double)Step;
			foreach (var c in SceneComponents)
				if (c is MonoBehaviour && c.on && !c.started && !c.destroyed) { c.started = true; Message(c, "Start"); }
			var mbs = SceneComponents.Where(c => c is MonoBehaviour && c.started).ToArray();
			foreach (var c in mbs) if (Live(c)) Message(c, "FixedUpdate");
			foreach (var c in SceneComponents) if (!c.destroyed && c.EngineEnabled && c._go.activeInHierarchy) Guard(() => c.EngineFixedStep(Step));
			Physics.StepTriggers();
			foreach (var c in mbs) if (Live(c)) Message(c, "Update");
			RunRoutines();
			RunInvokes();
			foreach (var c in mbs) if (Live(c)) Message(c, "LateUpdate");
			foreach (var c in SceneComponents) if (!c.destroyed && c.EngineEnabled && c._go.activeInHierarchy) Guard(() => c.EngineFrame(Step));
			var due = destroyQueue.Where(d => d.t <= now + 1e-6).ToList();
			destroyQueue.RemoveAll(d => d.t <= now + 1e-6);
			foreach (var d in due) DestroyNow(d.obj);
			if (pendingScene != null) LoadScene(pendingScene);
		}

		public static void SendToAll(string message, params object[] args)
		{
			foreach (var g in SceneObjects) Send(g, message, args);
		}

		// calls the method of that name (any access level) on every MonoBehaviour of one GameObject, enabled or not
		internal static void Send(GameObject go, string message, params object[] args)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Message(c, message, args);
		}

		// a message: the method's result, started as a coroutine when it is one
		internal static void Message(Component c, string name, params object[] args)
		{
			if (Call(c, name, args) is IEnumerator e) StartRoutine((MonoBehaviour)c, e, null);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
				found = ms.FirstOrDefault(m => m.GetParameters().Length == argc) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			return methods[(type, name, argc)] = found;
		}

		// calls a method by name on a component; exceptions are logged as Unity does and kept in Errors
		internal static object Call(Component c, string name, params object[] args)
		{
			args = args ?? new object[0];
			var m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(m.IsStatic ? null : c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
			catch (ArgumentException e) { Report(e); return null; }
		}

		internal static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Report(e); }
		}

		// printed once per distinct error, as Unity's console collapses repeats
		static readonly HashSet<string> printed = new HashSet<string>();
		static void Report(Exception e)
		{
			Errors.Add(e);
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			if (printed.Add(text)) Console.Error.WriteLine(text);
		}

		// Awake (first time active), OnEnable/OnDisable on changes; stops coroutines when the object goes inactive
		internal static void Refresh(GameObject go, bool recurse = true)
		{
			if (building > 0 || go.destroyed || go.IsAsset) return;
			foreach (var c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (!c.awoken && go.activeInHierarchy)
				{
					c.awoken = true;
					if (c is MonoBehaviour) Message(c, "Awake");
				}
				bool want = c.awoken && !c.destroyed && go.activeInHierarchy && c.EngineEnabled;
				if (want == c.on) continue;
				c.on = want;
				if (!(c is MonoBehaviour mb)) continue;
				if (!want && !go.activeInHierarchy) mb.StopAllCoroutines();
				Message(c, want ? "OnEnable" : "OnDisable");
			}
			if (recurse) foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject, true);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = go.Subtree(true).ToArray();
				foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.on) { c.on = false; if (c is MonoBehaviour) Message(c, "OnDisable"); }
				foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken && c is MonoBehaviour) Message(c, "OnDestroy");
				go.transform.SetParentRaw(null);
				foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; allObjects.Remove(g); }
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it with an
				// error in the console.
				if (c is Transform) return;
				if (c.on) { c.on = false; if (c is MonoBehaviour) Message(c, "OnDisable"); }
				if (c.awoken && c is MonoBehaviour) Message(c, "OnDestroy");
				c.destroyed = true;
				c._go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// coroutines ------------------------------------------------------------
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner._go.activeInHierarchy && !owner._go.IsAsset)
			{
				// Written to standard output and not added to Errors, while Unity logs this
				// message as an error.
				Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, method = method };
			co.stack.Push(routine);
			routines.Add(co);
			StepRoutine(co);
			return co;
		}

		static void StepRoutine(Coroutine co)
		{
			co.lastFrame = FrameCount; co.resumeAt = 0; co.waitFor = null;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) Finish(co);
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator e2) { co.stack.Push(e2); continue; }
				if (y is WaitForSeconds w) { co.resumeAt = now + w.seconds; return; }
				if (y is Coroutine c) { if (c.done) continue; co.waitFor = c; return; }
				// Any other yielded value, null, WaitForEndOfFrame or WaitForFixedUpdate alike,
				// resumes in the next frame's coroutine pass after Update; Unity resumes
				// WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the
				// next fixed step.
				return;
			}
		}

		// a finished coroutine resumes the ones waiting on it in the same frame
		static void Finish(Coroutine co)
		{
			co.done = true;
			foreach (var r in routines.ToArray()) if (r.waitFor == co && !r.done) StepRoutine(r);
		}

		static void RunRoutines()
		{
			foreach (var co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed) { co.done = true; continue; }
				if (!co.owner._go.activeInHierarchy || co.lastFrame == FrameCount) continue;
				if (co.resumeAt > now + 1e-6 || (co.waitFor != null && !co.waitFor.done)) continue;
				StepRoutine(co);
			}
			routines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				int guard = 0;
				while (invokes.Contains(inv) && inv.due <= now + 1e-6 && guard++ < 100)
				{
					if (inv.owner.destroyed) { invokes.Remove(inv); break; }
					if (!inv.owner._go.activeInHierarchy) break;
					if (inv.rate < 0) invokes.Remove(inv);
					else inv.due += inv.rate > 0 ? inv.rate : Step;
					Message(inv.owner, inv.method);
				}
			}
		}

		// Instantiate -----------------------------------------------------------
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?._go;
			if (srcGo == null)
			{
				// An object that is not a GameObject or component is copied memberwise, so its
				// reference fields point at the same lists and objects as the original's; Unity's
				// Instantiate copies the serialized data of such an object instead.
				var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy._name = original._name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var made = new List<GameObject>();
			building++;
			GameObject root;
			try
			{
				root = CloneGo(srcGo, null, map, pairs, made);
				root._name = srcGo._name + "(Clone)";
				foreach (var (a, b) in pairs)
				{
					CopyFields(a, b, map);
					if (a is Behaviour ab) ((Behaviour)b).enabled = ab.enabled;
				}
				var t = root.transform;
				t.position = pos ?? srcGo.transform.position;
				t.rotation = rot ?? srcGo.transform.rotation;
			}
			finally { building--; }
			if (building == 0) foreach (var g in made) Refresh(g, false);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneGo(GameObject g, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs, List<GameObject> made)
		{
			var n = new GameObject(g._name) { active = g.active, tag = g.tag };
			made.Add(n);
			map[g] = n;
			if (g.transform is RectTransform) n.transform.ReplaceWith(new RectTransform());
			var t = n.transform;
			t.localPosition = g.transform.localPosition; t.localRotation = g.transform.localRotation; t.localScale = g.transform.localScale;
			map[g.transform] = t;
			pairs.Add((g.transform, t));
			if (parent != null) t.SetParentRaw(parent);
			foreach (var c in g.components.Skip(1).Where(c => !c.destroyed).ToArray())
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (var ch in g.transform.children.ToArray()) CloneGo(ch.gameObject, t, map, pairs, made);
			return n;
		}

		// copies every instance field of src's class chain (up to the engine's base classes) into dst,
		// references into the cloned hierarchy (map) pointing at the clone's parts
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Copies every instance field, private and non-serialized ones too, while Unity's
			// Instantiate carries over only serialized fields.
			for (var t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(dst, MapValue(f.GetValue(src), map));
		}

		static object MapValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			var t = v.GetType();
			if (v is Object || t.IsValueType || v is string || v is Type || v is YieldInstruction || v is IEnumerator) return v;
			// Delegates are rebound to the clone's objects here, while Unity does not serialize
			// delegate fields, so they do not carry over into its clones.
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (var one in d.GetInvocationList())
				{
					var nt = MapValue(one.Target, map);
					r = Delegate.Combine(r, nt != one.Target ? Delegate.CreateDelegate(d.GetType(), nt, one.Method) : one);
				}
				return r;
			}
			if (v is Array a && a.Rank == 1)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(MapValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(MapValue(e, map));
				return nl;
			}
			string ns = t.Namespace ?? "";
			// a listener's captured values (a call with its argument) are copied like a serialized class
			if ((t.IsSerializable && !ns.StartsWith("System")) || ns.StartsWith("UnityEngine") || t.IsDefined(typeof(CompilerGeneratedAttribute)))
			{
				var n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			// Any other object, such as a Dictionary or a multi-dimensional array, ends up shared
			// by original and clone, while Unity does not serialize these and gives the clone no
			// copy.
			return v;
		}
	}
}
