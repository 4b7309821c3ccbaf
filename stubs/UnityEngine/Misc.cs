// Stand-in for the Unity engine's small static services the scripts call (Time, Application,
// Resources, Input, Screen, Debug, PlayerPrefs, JsonUtility, TextAsset, KeyCode). Not the engine
// itself: the host sets the input, the screen size and the prefs file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum KeyCode { Escape, JoystickButton7 }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get; set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }

		// The load happens at the end of the frame.
		public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
		public static void LoadLevel(int index) { Engine.pendingLevel = index; isLoadingLevel = true; }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// A texture that isn't registered comes back as a blank placeholder (missing art).
		public static Object Load(string path, Type type)
		{
			Object found;
			if (path != null && Engine.assets.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
			if (path != null && type == typeof(Texture)) return new Texture(path);
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }

		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		// The key is let go during the next frame.
		public static void PressKey(KeyCode key) { pending.Add(key); }

		internal static void BeginFrame() { up.UnionWith(pending); pending.Clear(); }
		internal static void EndFrame() { up.Clear(); }
		internal static void Clear() { axes.Clear(); pending.Clear(); up.Clear(); acceleration = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(OneLine(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + OneLine(message)); }
		public static void LogError(object message) { Engine.ErrorCount++; Console.WriteLine("Error: " + OneLine(message)); }
		public static void LogException(Exception e)
		{
			Engine.ErrorCount++;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine(OneLine(e.GetType().Name + ": " + e.Message + " " + at));
		}
		static string OneLine(object message) { return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " / "); }
	}

	// Kept in a JSON file whose path the host sets: one section for the engine's own keys, others
	// for plug-ins that keep theirs apart (the anti-cheat prefs). What is set is written at the end
	// of that frame (the game sets some 600 keys in one save) and before the path changes.
	public static class PlayerPrefs
	{
		static string path;
		static JObject file = new JObject();
		static bool dirty;

		public static string FilePath
		{
			get { return path; }
			set { Flush(); path = value; file = path != null && File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject(); }
		}

		internal static JToken Get(string section, string key) { return file[section]?[key]; }
		internal static void Set(string section, string key, JToken value)
		{
			var s = file[section] as JObject;
			if (s == null) file[section] = s = new JObject();
			s[key] = value;
			dirty = true;
		}
		internal static void Flush()
		{
			if (!dirty || path == null) return;
			File.WriteAllText(path, file.ToString(Formatting.Indented));
			dirty = false;
		}

		const string Own = "PlayerPrefs";
		public static bool HasKey(string key) { return Get(Own, key) != null; }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(Own, key); return v != null && v.Type == JTokenType.Integer ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(Own, key); return v != null && v.Type == JTokenType.Float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { var v = Get(Own, key); return v != null && v.Type == JTokenType.String ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(Own, key, value); }
		public static void SetFloat(string key, float value) { Set(Own, key, new JValue((double)value)); }
		public static void SetString(string key, string value) { Set(Own, key, value); }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, settings);
			SerializedDefaults.ApplyDefaults(objectToOverwrite, 0);
		}
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}

// The scripts name these namespaces without using a member of them.
namespace UnityEngine.UI { static class Namespace { } }
namespace UnityEngine.SceneManagement { static class Namespace { } }
