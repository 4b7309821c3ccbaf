// Stand-in for the Unity engine's renderers, materials, lights, cameras, animation, particles, audio and settings: placeholders that keep what the scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;

		public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }

		public void SetTexture(string name, Texture texture) { textures[name] = texture; }
		public Texture GetTexture(string name) { Texture texture; textures.TryGetValue(name, out texture); return texture; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Texture : Object
	{
		public float mipMapBias { get; set; }
		public Texture(string name) { this.name = name; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class Camera : Behaviour { }

	public class AnimationState
	{
		public float speed { get; set; } = 1f;
		public float time { get; set; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				// Any name gives a state, created on first use, so Play always returns true here;
				// in Unity the indexer gives null and Play returns false for a clip the Animation
				// does not have.
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		public bool Play(string animation) { return this[animation] != null; }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
	}

	public class ParticleSystem : Component
	{
		readonly List<float> deaths = new List<float>();	// game time at which each live particle ends

		public int maxParticles { get; set; } = 1000;
		public float startSize { get; set; } = 1f;
		public int particleCount { get { deaths.RemoveAll(t => t <= Time.time); return deaths.Count; } }

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { deaths.Add(Time.time + lifetime); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class Profiler
	{
		public static int maxNumberOfSamplesPerFrame { get; set; }
	}
}
