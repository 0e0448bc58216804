// Stand-in for the Unity engine's rendering, camera, text and audio components (not a renderer):
// sprites are blank placeholders with a size, renderers report their bounds, an orthographic
// camera maps screen points to the world, audio sources play silent clips for the clip's length,
// ParticleSystem keeps the values it is given, and Animator plays the clips the host gives it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		readonly Vector3 size;

		// Host side: a blank placeholder of the given size in world units.
		public Sprite(string name, float width, float height)
		{
			this.name = name;
			size = new Vector3(width, height, 0);
		}

		public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
	}

	public class Texture : Object
	{
	}

	public enum RenderTextureFormat { ARGB32 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
		internal Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	// A plain renderer is a 1x1 quad under its transform's scale.
	public class Renderer : Component
	{
		Material shared;
		bool instanced;
		public bool enabled = true;

		public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

		// As in Unity, reading .material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (!instanced) shared = shared == null ? new Material() : new Material(shared);
				instanced = true;
				return shared;
			}
			set { sharedMaterial = value; }
		}

		protected virtual Vector3 LocalSize { get { return new Vector3(1, 1, 0); } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		protected override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : sprite.bounds.size; } }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class TextAsset : Object
	{
		// Host side: the asset's contents.
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public RenderTexture targetTexture;

		static Camera cached;

		// The first camera of the loaded scene, as the one tagged MainCamera.
		public static Camera main
		{
			get
			{
				if (cached != null && cached.enabled && cached.gameObject.InScene && cached.gameObject.activeInHierarchy) return cached;
				cached = null;
				foreach (GameObject g in Engine.SceneObjects())
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return cached = c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x * 2 - 1) * orthographicSize * aspect, p.y + (position.y * 2 - 1) * orthographicSize, p.z + position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// Host side: where a world point shows on the screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(((position.x - p.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((position.y - p.y) / orthographicSize + 1) / 2 * Screen.height, position.z - p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f)), new Vector3(0, 0, 1));
		}
	}

	public class AudioClip : Object
	{
		// Host side: a silent clip that lasts the given number of seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		float startTime;
		bool playing;
		public AudioClip clip;
		public bool loop;

		public void Play()
		{
			playing = clip != null;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }

		public bool isPlaying { get { return playing && (loop || Time.time - startTime < clip.length); } }
	}

	// An animation clip as the host gives it: the trigger that starts it (at rest, or as the clip named
	// in after ends), its length, and the script fields it sets at times into it, as curves would.
	public class AnimationClip
	{
		public readonly string name, trigger, after;
		public readonly float length;
		internal readonly List<KeyValuePair<float, KeyValuePair<string, object>>> keys = new List<KeyValuePair<float, KeyValuePair<string, object>>>();

		internal AnimationClip(string name, string trigger, float length, string after)
		{
			this.name = name;
			this.trigger = trigger;
			this.length = length;
			this.after = after;
		}

		// Sets the public field of that name, on the animator's object, to the value at the time given.
		public AnimationClip Set(float time, string field, object value)
		{
			int i = keys.FindLastIndex(k => k.Key <= time) + 1;
			keys.Insert(i, new KeyValuePair<float, KeyValuePair<string, object>>(time, new KeyValuePair<string, object>(field, value)));
			return this;
		}
	}

	// Keeps the values it is given; a trigger stays set until a clip it starts takes it, as in Unity.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public float speed = 1;
		List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip playing;
		float clipTime;
		int nextKey;

		public void SetBool(string name, bool value) { values[name] = value; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetTrigger(string name) { values[name] = true; }

		// Host side: a clip of this animator (a copy of the object shares its clips).
		public AnimationClip AddClip(string name, string trigger, float length, string after = null)
		{
			AnimationClip clip = new AnimationClip(name, trigger, length, after);
			clips.Add(clip);
			return clip;
		}

		// Run by the engine after each frame's updates: plays on, or starts the clip a set trigger calls for.
		internal void Animate(float deltaTime)
		{
			string state = null;
			if (playing != null)
			{
				clipTime += deltaTime * speed;
				ApplyKeys();
				if (clipTime < playing.length) return;
				state = playing.name;
				playing = null;
			}
			foreach (AnimationClip clip in clips)
			{
				object set;
				if (clip.after == state && values.TryGetValue(clip.trigger, out set) && Equals(set, true))
				{
					values[clip.trigger] = false;
					playing = clip;
					clipTime = 0;
					nextKey = 0;
					ApplyKeys();
					return;
				}
			}
		}

		void ApplyKeys()
		{
			for (; nextKey < playing.keys.Count && playing.keys[nextKey].Key <= clipTime; nextKey++)
			{
				KeyValuePair<string, object> key = playing.keys[nextKey].Value;
				foreach (Component c in GetComponents<Component>())
				{
					System.Reflection.FieldInfo field = c.GetType().GetField(key.Key);
					if (field != null) field.SetValue(c, key.Value);
				}
			}
		}
	}

	public enum ParticleSystemSimulationSpace { Local, World }

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public ParticleSystemSimulationSpace simulationSpace;
		public Color startColor = Color.white;
		public float startLifetime = 1, startSize = 1, startSpeed = 1;
		public bool isPlaying;
		public int particleCount;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { particleCount++; }
	}
}
