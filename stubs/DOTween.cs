// Stand-in for DOTween (DG.Tweening): delayed calls, repeated or killed, run on the engine stand-in's frames.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public sealed class Tween
	{
		internal static readonly List<Tween> active = new List<Tween>();
		internal float delay, elapsed;
		internal int loops = 1;
		internal TweenCallback callback;

		public Tween SetLoops(int loops)
		{
			this.loops = loops;
			return this;
		}

		public void Kill(bool complete = false) => active.Remove(this);

		internal static void Update()
		{
			foreach (Tween t in active.ToList())
			{
				t.elapsed += Time.unscaledDeltaTime;
				if (t.elapsed < t.delay || !active.Contains(t)) continue;
				t.elapsed -= t.delay;
				t.callback();
				if (--t.loops == 0) t.Kill();
			}
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var t = new Tween { delay = delay, callback = callback };
			Tween.active.Add(t);
			return t;
		}
	}
}
