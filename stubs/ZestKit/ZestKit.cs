// Stand-in for the Prime31 ZestKit tween library: a small working tween engine ticked each frame in game time; not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31.ZestKit
{
	public enum EaseType { Linear, CubicOut }
	public enum LoopType { None, PingPong }

	public static class ZestKit
	{
		// When true, a tween whose Unity target was destroyed stops instead of running on.
		public static bool enableBabysitter;

		internal static float ease(EaseType type, float t)
		{
			if (type == EaseType.CubicOut) { t -= 1; return t * t * t + 1; }
			return t;
		}
	}

	// The hidden object that ticks every running tween once a frame (recreated after Engine.Reset).
	class ZestKitTicker : MonoBehaviour
	{
		static ZestKitTicker instance;
		readonly List<Tweenable> tweens = new List<Tweenable>();

		internal static void add(Tweenable t)
		{
			if (instance == null)
			{
				var go = new GameObject("ZestKit");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ZestKitTicker>();
			}
			if (!instance.tweens.Contains(t)) instance.tweens.Add(t);
		}

		void Update()
		{
			foreach (var t in tweens.ToArray())
				if (!t.running || (ZestKit.enableBabysitter && t.gone()) || !t.tick(Time.deltaTime))
				{
					t.running = false;
					tweens.Remove(t);
				}
		}
	}

	// Clock, ease and loops shared by tweens and parties.
	public abstract class Tweenable
	{
		internal float duration, delay, elapsed;
		internal EaseType easeType = EaseType.Linear;
		internal LoopType loopType = LoopType.None;
		internal int loops, loopsLeft;
		internal bool running, reversed;

		internal abstract void begin();          // reads the start value(s)
		internal abstract void apply(float t);   // sets the value(s) at eased progress t
		internal abstract bool gone();           // the Unity target was destroyed
		internal virtual void finish() { }

		internal void run()
		{
			elapsed = -delay;
			loopsLeft = loops;
			reversed = false;
			if (delay <= 0) begin();
			running = true;
			ZestKitTicker.add(this);
		}

		// Advances by dt; false once done (the completion handler has run).
		internal bool tick(float dt)
		{
			bool waiting = elapsed < 0;
			elapsed += dt;
			if (waiting)
			{
				if (elapsed < 0) return true;
				begin();
			}
			while (elapsed >= duration)
			{
				if (loopsLeft == 0)
				{
					running = false;
					apply(reversed ? 0 : 1);
					finish();
					return false;
				}
				loopsLeft--;
				elapsed -= duration;
				if (loopType == LoopType.PingPong) reversed = !reversed;
			}
			float p = elapsed / duration;
			apply(ZestKit.ease(easeType, reversed ? 1 - p : p));
			return true;
		}
	}

	public interface ITween<T> where T : struct
	{
		ITween<T> setEaseType(EaseType easeType);
		ITween<T> setDelay(float delay);
		ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler);
		ITween<T> start();
	}

	// A tween of one value reached through a getter and a setter.
	class Tween<T> : Tweenable, ITween<T> where T : struct
	{
		readonly object target;
		readonly Func<T> get;
		readonly Action<T> set;
		readonly Func<T, T, float, T> lerp;
		readonly T to;
		T from;
		Action<ITween<T>> onComplete;

		internal Tween(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T to, float duration)
		{
			this.target = target; this.get = get; this.set = set; this.lerp = lerp; this.to = to; this.duration = duration;
		}

		public ITween<T> setEaseType(EaseType easeType) { this.easeType = easeType; return this; }
		public ITween<T> setDelay(float delay) { this.delay = delay; return this; }
		public ITween<T> setCompletionHandler(Action<ITween<T>> completionHandler) { onComplete = completionHandler; return this; }
		public ITween<T> start() { run(); return this; }

		internal override void begin() { from = get(); }
		internal override void apply(float t) { set(lerp(from, to, t)); }
		internal override bool gone() { return target is UnityEngine.Object o && o == null; }
		internal override void finish() { if (onComplete != null) onComplete(this); }
	}

	// Runs the tweens added to it on its own clock, ease and loops (their own durations and eases are unused).
	public class TweenParty : Tweenable
	{
		readonly List<Tweenable> tweens = new List<Tweenable>();

		public TweenParty(float duration) { this.duration = duration; }

		public TweenParty addTween<T>(ITween<T> tween) where T : struct { tweens.Add((Tweenable)tween); return this; }
		public TweenParty setEaseType(EaseType easeType) { this.easeType = easeType; return this; }
		public TweenParty setLoops(LoopType loopType, int loops = 1) { this.loopType = loopType; this.loops = loopType == LoopType.None ? 0 : loops; return this; }
		public TweenParty start() { run(); return this; }
		// Halts where it is (the game only calls stop(false)).
		public void stop(bool bringToCompletion) { running = false; }

		internal override void begin() { foreach (var t in tweens) t.begin(); }
		internal override void apply(float t) { foreach (var c in tweens) c.apply(t); }
		internal override bool gone()
		{
			tweens.RemoveAll(t => t.gone());
			return tweens.Count == 0;
		}
	}

	public static class PropertyTweens
	{
		// Tweens a float field or property (public or not) of target, found by name; also callable as target.floatPropertyTo(...).
		public static ITween<float> floatPropertyTo(this object target, string propertyName, float to, float duration)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type type = target.GetType();
			PropertyInfo p = type.GetProperty(propertyName, flags);
			FieldInfo f = p == null ? type.GetField(propertyName, flags) : null;
			if (p == null && f == null) throw new ArgumentException("ZestKit: no float property or field " + propertyName + " on " + type.Name);
			Func<float> get = p != null ? () => (float)p.GetValue(target) : () => (float)f.GetValue(target);
			Action<float> set = p != null ? v => p.SetValue(target, v) : v => f.SetValue(target, v);
			return new Tween<float>(target, get, set, (a, b, t) => a + (b - a) * t, to, duration);
		}
	}

	public static class ZestKitExtensions
	{
		public static ITween<Vector3> ZKpositionTo(this Transform self, Vector3 to, float duration)
		{
			return new Tween<Vector3>(self, () => self.position, v => self.position = v, (a, b, t) => a + (b - a) * t, to, duration);
		}

		public static ITween<Vector3> ZKlocalPositionTo(this Transform self, Vector3 to, float duration)
		{
			return new Tween<Vector3>(self, () => self.localPosition, v => self.localPosition = v, (a, b, t) => a + (b - a) * t, to, duration);
		}
	}
}
