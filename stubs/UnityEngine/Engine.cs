// Stand-in for the Unity engine's player loop: scenes and prefabs registered by the start code,
// the frame (0.02 s of game time times Time.timeScale), message order, coroutines, end-of-frame
// destroys and level loads. Not the engine itself; the host calls Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Stack<List<MonoBehaviour>> building = new Stack<List<MonoBehaviour>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static int pendingLevel = -1;

		public static bool QuitRequested { get; internal set; }
		public static int ErrorCount { get; internal set; }

		public static IEnumerable<GameObject> RootObjects
		{
			get { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); }
		}

		// A fresh world: every object gone, nothing registered, time and input back to the start.
		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); building.Clear();
			scenes.Clear(); assets.Clear();
			pendingLevel = -1; QuitRequested = false; ErrorCount = 0;
			Application.loadedLevelName = ""; Application.isLoadingLevel = false;
			Time.time = 0; Time.timeScale = 1; Time.frameCount = 0; Time.deltaTime = 0.02f;
			Input.Clear();
			// The plug-ins' own state goes with the world.
			AudioListener.volume = 1;
			QualitySettings.SetQualityLevel(0, false);
			Prime31.PlayGameServices.ResetForTests();
			BillingStore.PayForTests = false;
			PhotonNetwork.Reset();
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static int SceneIndex(string name) { return scenes.First(s => s.Value.Key == name).Key; }

		public static GameObject CreatePrefab(string name, Func<GameObject> build)
		{
			return new GameObject(name, true) { isPrefab = true, build = build };
		}
		public static GameObject RegisterPrefab(string name, Func<GameObject> build)
		{
			var prefab = CreatePrefab(name, build);
			assets[name] = prefab;
			return prefab;
		}
		public static void RegisterAsset(string name, Object asset) { asset.name = asset.name ?? name; assets[name] = asset; }

		// A prefab builds a fresh copy; its Awake messages run once it is built and placed.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			var prefab = original as GameObject;
			// Only objects marked as prefabs can be copied, while Unity's Instantiate also clones
			// scene objects and components.
			if (prefab == null || !prefab.isPrefab) throw new NotSupportedException("the engine stand-in instantiates prefabs only");
			GameObject go = null;
			Build(() =>
			{
				// Each copy comes from running the build function again, so changes made to the
				// prefab object itself are not carried over. Unity instead clones the original as
				// it currently is.
				go = prefab.build();
				go.name = prefab.name + "(Clone)";
				if (position.HasValue) go.transform.position = position.Value;
				if (rotation.HasValue) go.transform.rotation = rotation.Value;
			});
			return go;
		}

		static void Build(Action build)
		{
			building.Push(new List<MonoBehaviour>());
			try { build(); }
			finally
			{
				var created = building.Pop();
				if (building.Count > 0) building.Peek().AddRange(created);
				else foreach (var mb in created) Awaken(mb);
			}
		}

		internal static void Created(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (building.Count > 0) building.Peek().Add(mb);
			else Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken)
			{
				if (building.Count == 0) Awaken(mb);
				else if (!building.Peek().Contains(mb)) building.Peek().Add(mb);
			}
			else if (mb.enabled) Messages.Call(mb, "OnEnable");
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			StopCoroutines(c => c.owner == mb);
			if (mb.awoken && mb.enabled && !mb.destroyed) Messages.Call(mb, "OnDisable");
		}

		// One frame: starts, fixed step and physics, updates and coroutines, end of frame,
		// destroys, then a pending level load.
		public static void Frame()
		{
			// Every frame advances game time by the same 0.02 s times timeScale, where Unity uses
			// the real time the frame took.
			float dt = 0.02f * Time.timeScale;
			Time.frameCount++;
			Time.time += dt;
			Input.BeginFrame();
			foreach (var mb in behaviours.ToList())
				if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Messages.Call(mb, "Start"); }
			// Exactly one fixed step runs per frame here, while Unity runs as many as the elapsed
			// time needs, which may be none or several.
			if (Time.timeScale > 0)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
				PhysicsWorld.Step(Time.fixedDeltaTime);
				Resume(c => c.waitFor is WaitForFixedUpdate);
			}
			Time.deltaTime = dt;
			Send("Update");
			Resume(c => !(c.waitFor is WaitForFixedUpdate || c.waitFor is WaitForEndOfFrame || c.waitFor is Coroutine)
				&& (!(c.waitFor is WaitForSeconds) || Time.time >= c.resumeAt - 1e-4f));
			Send("LateUpdate");
			Resume(c => c.waitFor is WaitForEndOfFrame, true);
			DestroyPending();
			if (pendingLevel >= 0) LoadLevelNow();
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		static void Send(string message)
		{
			foreach (var mb in behaviours.ToList())
				if (mb.started && mb.isActiveAndEnabled && Messages.Has(mb.GetType(), message)) Messages.Call(mb, message);
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (var mb in behaviours.ToList())
				if (mb.awoken && mb.isActiveAndEnabled) Messages.Call(mb, "OnApplicationPause", paused);
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			c.waitFor = c.routine.Current;
			c.frame = Time.frameCount;
			var wait = c.waitFor as WaitForSeconds;
			if (wait != null) c.resumeAt = Time.time + wait.seconds;
			var child = c.waitFor as Coroutine;
			if (child != null)
			{
				if (child.done) c.waitFor = null;
				else child.waiters.Add(c);
			}
		}

		// A coroutine that waits on this one goes on at once.
		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (var w in c.waiters)
				if (!w.done) { w.waitFor = null; Step(w); }
		}

		static void Resume(Func<Coroutine, bool> due, bool sameFrame = false)
		{
			foreach (var c in coroutines.ToList())
				if (!c.done && (sameFrame || c.frame < Time.frameCount) && due(c)) Step(c);
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		// ---- destroys and loads
		static void DestroyPending()
		{
			while (destroyQueue.Count > 0)
			{
				var list = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (var o in list)
				{
					if (o is GameObject) DestroyNow((GameObject)o);
					else if (o is Component && !o.destroyed) DestroyComponent((Component)o);
				}
			}
		}

		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			foreach (var d in g.Descendants().ToList())
			{
				foreach (var c in d.components.ToList()) DestroyComponent(c);
				d.destroyed = true;
				objects.Remove(d);
			}
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
		}

		static void DestroyComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(x => x.owner == mb);
				if (mb.awoken && mb.isActiveAndEnabled) Messages.Call(mb, "OnDisable");
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		static void LoadLevelNow()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (var root in RootObjects)
				if (!root.keepOnLoad) DestroyNow(root);
			Application.loadedLevelName = scenes[index].Key;
			Build(scenes[index].Value);
			Application.isLoadingLevel = false;
			foreach (var mb in behaviours.ToList())
				if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnLevelWasLoaded", index);
		}
	}
}
