// Stand-in for HOTween (Holoville.HOTween): tweens a field or property of an object frame by frame,
// in the engine stand-in's frame, by Time.deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutCubic }
	public enum LoopType { Restart, Yoyo }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal readonly List<bool> relative = new List<bool>();
		internal EaseType ease = EaseType.EaseOutCubic;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string name, object value, bool isRelative = false)
		{
			props.Add(new KeyValuePair<string, object>(name, value));
			relative.Add(isRelative);
			return this;
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms Loops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public class Tweener
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly float shakePeriod;
		float elapsed;
		object[] starts, ends;
		bool complete;
		internal Func<bool> step;

		internal Tweener(object target, float duration, TweenParms parms, float shakePeriod = 0)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			this.shakePeriod = shakePeriod;
			step = Step;
			Engine.tweens.Add(step);
		}

		public IEnumerator WaitForCompletion()
		{
			while (!complete)
				yield return null;
		}

		object Get(string name)
		{
			var t = target.GetType();
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return f != null ? f.GetValue(target) : t.GetProperty(name).GetValue(target);
		}

		void Set(string name, object value)
		{
			var t = target.GetType();
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) f.SetValue(target, value);
			else t.GetProperty(name).SetValue(target, value);
		}

		/// <summary>
		/// Only float, Vector3, Color and Quaternion values can be tweened in this stub, because
		/// the start value's type picks the case and every other type falls through to the
		/// Quaternion cast and throws InvalidCastException. That includes an int field, whose int
		/// end value is turned into a float but whose start value stays an int. HOTween itself also
		/// tweens ints, Vector2, Vector4 and Rect.
		/// </summary>
		static object Lerp(object a, object b, float t)
		{
			if (a is float) return (float)a + ((float)b - (float)a) * t;
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
			if (a is Color) return (Color)a + ((Color)b - (Color)a) * t;
			return Quaternion.Slerp((Quaternion)a, (Quaternion)b, t);
		}

		static object Add(object a, object b)
		{
			if (a is float) return (float)a + (float)b;
			if (a is Vector3) return (Vector3)a + (Vector3)b;
			if (a is Color) return (Color)a + (Color)b;
			return (Quaternion)a * (Quaternion)b;
		}

		float Eased(float t)
		{
			return parms.ease == EaseType.Linear ? t : 1 - (1 - t) * (1 - t) * (1 - t);
		}

		// Returns false once finished.
		internal bool Step()
		{
			var obj = target as UnityEngine.Object;
			if (complete || ((object)obj != null && obj == null)) return false;
			elapsed += Time.deltaTime;
			var e = elapsed - parms.delay;
			if (e < 0) return true;
			if (starts == null)
			{
				starts = new object[parms.props.Count];
				ends = new object[parms.props.Count];
				for (int i = 0; i < starts.Length; i++)
				{
					starts[i] = Get(parms.props[i].Key);
					var v = parms.props[i].Value;
					if (v is int) v = (float)(int)v;
					ends[i] = parms.relative[i] ? Add(starts[i], v) : v;
				}
			}
			var total = duration * Math.Max(1, parms.loops);
			var done = e >= total;
			float t;
			if (shakePeriod > 0)
				t = done ? 0 : Mathf.Sin(e / shakePeriod * 2 * Mathf.PI) * (1 - e / total);
			else if (done)
				t = parms.loopType == LoopType.Yoyo && parms.loops % 2 == 0 ? 0 : 1;
			else
			{
				var loop = (int)(e / duration);
				t = Eased((e - loop * duration) / duration);
				if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			}
			for (int i = 0; i < starts.Length; i++)
				Set(parms.props[i].Key, Lerp(starts[i], ends[i], t));
			if (!done) return true;
			complete = true;
			if (parms.onComplete != null) parms.onComplete();
			return false;
		}
	}

	public static class HOTween
	{
		public static Tweener To(object target, float duration, TweenParms parms) { return new Tweener(target, duration, parms); }

		/// <summary>Shakes the property around where it started by the Prop's value, and leaves it there.</summary>
		public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period)
		{
			return new Tweener(target, duration, parms, period);
		}
	}

	public class Sequence
	{
		readonly Queue<object> parts = new Queue<object>();

		public void Append(Tweener tweener)
		{
			Engine.tweens.Remove(tweener.step);
			parts.Enqueue(tweener);
		}

		public void AppendCallback(TweenDelegate.TweenCallback callback) { parts.Enqueue(callback); }

		public void Play() { Engine.tweens.Add(Step); }

		bool Step()
		{
			while (parts.Count > 0)
			{
				var callback = parts.Peek() as TweenDelegate.TweenCallback;
				if (callback == null && ((Tweener)parts.Peek()).Step()) return true;
				parts.Dequeue();
				if (callback != null) callback();
			}
			return false;
		}
	}
}
