// Stand-in for DOTween (DG.Tweening): tweens a value through a getter and a setter, frame by frame
// in the engine stand-in's frame.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo }

	public class Tweener
	{
		readonly Action<float> apply;
		readonly float duration;
		float elapsed;
		int loops = 1;
		LoopType loopType;
		bool killed;

		internal Tweener(Action<float> apply, float duration)
		{
			this.apply = apply;
			this.duration = duration;
			Engine.tweens.Add(Step);
		}

		/// <summary>-1 loops for good.</summary>
		public Tweener SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
		public void Kill() { killed = true; }

		bool Step()
		{
			if (killed) return false;
			elapsed += Time.deltaTime;
			var loop = (int)(elapsed / duration);
			var done = loops >= 0 && loop >= Math.Max(1, loops);
			var t = done ? 1 : elapsed / duration - loop;
			if (loopType == LoopType.Yoyo && (done ? Math.Max(1, loops) - 1 : loop) % 2 == 1) t = 1 - t;
			apply(t);
			return !done;
		}
	}

	public static class DOTween
	{
		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			var start = getter();
			return new Tweener(t => setter(start + (endValue - start) * t), duration);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			var start = getter();
			return new Tweener(t => setter(start + (endValue - start) * t), duration);
		}
	}
}
