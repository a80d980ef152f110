// Stands in for DOTween (Demigiant's tween library, namespace DG.Tweening): the core — Tween,
// Tweener, Sequence, DOTween.Sequence(), the settings chain (SetEase, SetLoops, SetDelay,
// OnComplete), Kill and Pause. Tweens advance from one hidden MonoBehaviour's Update, as in DOTween:
// a tween starts on the next update and takes its start values then (after its delay); a zero
// duration completes in that first update; a tween whose target was destroyed stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad, InBack, OutBack, OutElastic }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360 }
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, delay, elapsedDelay, position;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool started, paused, killed;
		internal Sequence parent;

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		public void Kill() { killed = true; }
		public void Pause() { paused = true; }

		internal virtual bool TargetLost() => target is not null && target == null;

		// Renders the tween at `pos` seconds of play (loops included).
		internal abstract void Goto(float pos);

		// One frame of a top-level tween.
		internal void Step(float dt)
		{
			if (TargetLost()) { killed = true; return; }
			if (paused) return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
			}
			position += dt;
			bool done = duration <= 0 || (loops >= 0 && position >= FullDuration);
			if (done) position = duration <= 0 ? 0 : FullDuration;
			Goto(position);
			if (done) { killed = true; Fire(onComplete); }
		}

		// Splits a play position into the eased-free fraction of the current cycle (yoyo applied).
		internal float CycleFraction(float pos, out int cycle)
		{
			if (duration <= 0) { cycle = 0; return 1f; }
			cycle = (int)(pos / duration);
			float inCycle = pos - cycle * duration;
			if (loops >= 0 && cycle >= loops) { cycle = loops - 1; inCycle = duration; }
			float f = Math.Clamp(inCycle / duration, 0f, 1f);
			return loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1f - f : f;
		}

		internal static void Fire(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); }
			catch (Exception e) { Debug.LogError("DOTween callback error: " + e); }
		}
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> setup;
		Action<float> apply;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = Math.Max(0f, duration);
			this.setup = setup;
		}

		internal override void Goto(float pos)
		{
			if (!started) { started = true; apply = setup(); }
			float f = CycleFraction(pos, out _);
			apply(Eval(ease, f));
		}

		internal static float Eval(Ease e, float t)
		{
			const float s = 1.70158f;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.OutElastic:
					if (t <= 0) return 0;
					if (t >= 1) return 1;
					const float period = 0.3f;
					double s1 = period / (2 * Math.PI) * Math.Asin(1 / s);
					return (float)(s * Math.Pow(2, -10 * t) * Math.Sin((t - s1) * 2 * Math.PI / period) + 1);
				default: return t * (2 - t); // OutQuad, DOTween's default ease
			}
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item { public float at; public Tween tween; public float last = -1f; }
		readonly List<Item> items = new List<Item>();
		float lastInsert, lastSp;
		int lastCycle;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t) => Insert(duration, t);
		public Sequence Join(Tween t) => Insert(lastInsert, t);
		public Sequence AppendInterval(float interval) { duration += interval; return this; }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.parent = this;
			if (t.loops < 0) t.loops = 1;
			atPosition += t.delay;
			t.delay = 0;
			lastInsert = atPosition;
			items.Add(new Item { at = atPosition, tween = t });
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		// DOTween: SetDelay on a Sequence behaves as PrependInterval.
		internal void PrependInterval(float interval)
		{
			foreach (var it in items) it.at += interval;
			duration += interval;
			lastInsert += interval;
		}

		internal override bool TargetLost()
		{
			foreach (var it in items) if (it.tween.TargetLost()) return true;
			return false;
		}

		internal override void Goto(float pos)
		{
			float f = CycleFraction(pos, out int cycle);
			float sp = f * duration;
			if (cycle != lastCycle)
			{
				// finish the previous cycle, then rewind for a restart
				bool prevBackward = loopType == LoopType.Yoyo && lastCycle % 2 == 1;
				Render(prevBackward ? 0f : duration);
				if (loopType == LoopType.Restart) Render(0f);
				lastCycle = cycle;
			}
			Render(sp);
		}

		void Render(float sp)
		{
			bool forward = sp >= lastSp;
			lastSp = sp;
			for (int k = 0; k < items.Count; k++)
			{
				var it = items[forward ? k : items.Count - 1 - k];
				if (sp < it.at && it.last < 0) continue;
				float full = it.tween.FullDuration;
				float local = Math.Clamp(sp - it.at, 0f, full);
				if (local == it.last) continue;
				bool completes = forward && local >= full && it.last < full;
				it.last = local;
				it.tween.Goto(local);
				if (completes) Fire(it.tween.onComplete);
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> active = new List<Tween>();
		static DOTweenComponent host;

		static DOTween() { EngineHost.OnReset += () => { active.Clear(); host = null; }; }

		public static Sequence Sequence()
		{
			var s = new Sequence();
			Add(s);
			return s;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			if (host == null)
			{
				// first tween, or the host object was destroyed (e.g. by a host reset): start afresh
				active.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				host = go.AddComponent<DOTweenComponent>();
			}
			active.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (var t in active.ToArray())
				if (!t.killed && t.parent == null) t.Step(dt);
			active.RemoveAll(t => t.killed || t.parent != null);
		}

		internal static void KillTarget(UnityEngine.Object target)
		{
			foreach (var t in active)
				if (t.parent == null && ReferenceEquals(t.target, target)) t.Kill();
		}
	}

	// The hidden component whose Update advances every tween.
	public sealed class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t is Sequence s) s.PrependInterval(delay);
			else t.delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
