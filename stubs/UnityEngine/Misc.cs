// Stands in for Unity's Time, Debug, Resources, StaticBatchingUtility, SceneManager, coroutine yield
// instructions and the inspector attributes the game's scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Host.now;
		public static float deltaTime => Host.Step;
		public static float fixedDeltaTime => Host.Step;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		// only a renderer would show it
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	// only a renderer would need the batch
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class Resources
	{
		static object Match(Object a, Type type)
		{
			if (type.IsInstanceOfType(a)) return a;
			if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return null;
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type) => Host.assets.Where(a => a.path == path).Select(a => (Object)Match(a.asset, type)).FirstOrDefault(o => o != null);
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object[] LoadAll(string path, Type type)
		{
			string pre = path == "" ? "" : path.TrimEnd('/') + "/";
			return Host.assets.Where(a => a.path.StartsWith(pre)).Select(a => (Object)Match(a.asset, type)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int lastFrame;
		internal double resumeAt;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	/// <summary>
	/// The header text is dropped here, while Unity's HeaderAttribute keeps it in a header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	/// <summary>
	/// The height is dropped here, while Unity's SpaceAttribute keeps it in a height field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	// AddComponent adds the required component first when it is missing
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Serialization
{
	/// <summary>
	/// This stub has no constructor that takes a name, while Unity's FormerlySerializedAsAttribute
	/// takes the old field name and keeps it.
	/// </summary>
	public class FormerlySerializedAsAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Host.sceneName };
		// loads at the end of the frame
		public static void LoadScene(string sceneName)
		{
			if (Host.scenes.Any(s => s.name == sceneName)) Host.pendingScene = sceneName;
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
		}
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < Host.scenes.Count) Host.pendingScene = Host.scenes[sceneBuildIndex].name;
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
		}
	}
}
