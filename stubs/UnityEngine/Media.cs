// Stands in for Unity's animation, audio, particle and rendering components and their assets;
// each remembers what it was told to do so the host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public string name;
		public bool IsName(string n) { return n == name || n.EndsWith("." + name); }
	}

	// A played state lasts its length (Host.SetStateLength, default 0.5 s), then the animator is back in defaultState.
	public class Animator : Behaviour
	{
		internal static Dictionary<string, float> lengths = new Dictionary<string, float>();
		public string defaultState = "idle";
		public float playbackTime;
		string state;
		float elapsed;
		// the bool parameters that are on (a list, so a cloned animator gets its own copy)
		List<string> bools = new List<string>();

		static float Length(string s) { float l; return lengths.TryGetValue(s, out l) ? l : 0.5f; }

		public string currentState { get { return state ?? defaultState; } }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			// without a time, playing the state that already runs lets it run on
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (stateName == currentState)
					return;
				normalizedTime = 0f;
			}
			state = stateName == defaultState ? null : stateName;
			elapsed = normalizedTime * Length(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = currentState }; }

		internal override void EngineFrame(float dt)
		{
			if (!enabled || state == null)
				return;
			elapsed += dt;
			if (elapsed >= Length(state) - 0.0001f)
				state = null;
		}

		public void SetBool(string name, bool value)
		{
			bools.Remove(name);
			if (value)
				bools.Add(name);
		}
		public bool GetBool(string name) { return bools.Contains(name); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		// the clip it played last (Play or PlayOneShot) and how many times it played
		public AudioClip lastPlayed;
		public int playCount;
		bool playing;
		float endTime;

		public bool isPlaying { get { return playing && Time.time < endTime; } }

		public void Play()
		{
			if (!isActiveAndEnabled || clip == null)
				return;
			lastPlayed = clip;
			playCount++;
			playing = true;
			endTime = Time.time + clip.length;
		}

		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (!isActiveAndEnabled || c == null)
				return;
			lastPlayed = c;
			playCount++;
		}

		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public int playCount;
		public void Play() { isPlaying = true; playCount++; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		// the instance id of the renderer that owns mat (a clone has another id, so it makes its own copy)
		int ownedBy;

		internal override bool EngineEnabled => enabled;

		public Material sharedMaterial { get { return mat; } set { mat = value; ownedBy = 0; } }

		// like Unity: reading gives this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (mat == null || ownedBy != GetInstanceID())
				{
					mat = mat == null ? new Material() : new Material(mat);
					ownedBy = GetInstanceID();
				}
				return mat;
			}
			set { mat = value; ownedBy = GetInstanceID(); }
		}

		// a box at the transform's position, sized by its scale
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		// the bounds' centre in front of Camera.main and inside its view
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || cam == null || !gameObject.activeInHierarchy)
					return false;
				Vector3 s = cam.WorldToScreenPoint(bounds.center);
				return s.z > 0f && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}
}
