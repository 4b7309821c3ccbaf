// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, messages and coroutines): behaves as the engine does for the calls the scripts
// make. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, unlike Unity, which adds the object's type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var live = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy);
			if (type == typeof(GameObject)) return live.ToArray();
			return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, keepOnLoad, isPrefab;
		internal Func<GameObject> build;
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if (!asset) Engine.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy { get { return activeSelf_ && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == activeSelf_) return;
			var before = ActiveDescendants();
			activeSelf_ = value;
			Switched(before);
		}

		internal List<GameObject> ActiveDescendants() { return Descendants().Where(g => g.activeInHierarchy).ToList(); }

		// Sends the enable and disable messages to what the change switched on or off.
		internal void Switched(List<GameObject> before)
		{
			var now = ActiveDescendants();
			foreach (var g in before.Except(now))
				foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) Engine.Deactivate(c);
			foreach (var g in now.Except(before))
				foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) Engine.Activate(c);
		}

		internal IEnumerable<GameObject> Descendants()
		{
			yield return this;
			foreach (var t in transform.children.ToList())
				foreach (var g in t.gameObject.Descendants()) yield return g;
		}

		/// <summary>
		/// The component's name is copied once here, so renaming the object later leaves its
		/// components' names unchanged, unlike Unity, where a component's name always reads and
		/// writes its object's name.
		/// </summary>
		void Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			SerializedDefaults.ApplyDefaults(c, 0);
			if (c is MonoBehaviour) Engine.Created((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Descendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in Descendants().Where(g => g == this || g.activeInHierarchy).ToList())
				received |= Messages.Send(g, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Active objects only, at any depth.
		public static GameObject Find(string name)
		{
			// A name holding '/' is matched here as one whole name, while Unity reads it as a path
			// down the hierarchy.
			return Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool enabled_ = true;
		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				var mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || !gameObject.activeInHierarchy) return;
				Messages.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabled_ && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal float resumeAt;
		internal int frame;
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	// Finds and calls the scripts' message methods, private ones too, as the engine does.
	static class Messages
	{
		static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> cache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

		static MethodInfo[] All(Type type, string name)
		{
			var key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
			return cache[key] = list.ToArray();
		}

		// A one-parameter method that takes the value, else one that takes nothing.
		internal static MethodInfo Find(Type type, string name, object value)
		{
			var all = All(type, name);
			return all.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value))
				?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
		}
		static bool Accepts(Type p, object value) { return value == null ? !p.IsValueType : p.IsInstanceOfType(value); }

		internal static bool Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			object result;
			try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			var routine = result as IEnumerator;
			if (routine != null) Engine.StartCoroutine(mb, routine, null);
			return true;
		}

		internal static bool Call(MonoBehaviour mb, string name, object value = null)
		{
			var m = Find(mb.GetType(), name, value);
			return m != null && Invoke(mb, m, value);
		}

		internal static bool Send(GameObject go, string name, object value, bool includeDisabled)
		{
			bool received = false;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed && (includeDisabled || mb.enabled)) received |= Call(mb, name, value);
			return received;
		}

		internal static bool Has(Type type, string name) { return All(type, name).Length > 0; }
	}

	// The defaults the engine gives serialized fields when it loads a scene.
	static class SerializedDefaults
	{
		internal static void ApplyDefaults(object o, int depth)
		{
			if (o == null || depth > 7) return;
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					if (ft == typeof(string)) { if (v == null) f.SetValue(o, ""); }
					else if (ft.IsArray)
					{
						if (v == null) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
						else if (IsSerializable(ft.GetElementType())) foreach (var e in (Array)v) ApplyDefaults(e, depth + 1);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						if (v == null) f.SetValue(o, Activator.CreateInstance(ft));
						else if (IsSerializable(ft.GetGenericArguments()[0])) foreach (var e in (IList)v) ApplyDefaults(e, depth + 1);
					}
					else if (IsSerializable(ft))
					{
						if (v == null) { v = Activator.CreateInstance(ft, true); f.SetValue(o, v); }
						ApplyDefaults(v, depth + 1);
					}
				}
		}

		static bool IsSerializable(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false);
		}
	}
}
