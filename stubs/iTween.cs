// Stand-in for iTween: moves and turns a GameObject frame by frame in the engine stand-in's frame;
// each tween ends by itself and waits while its object is inactive.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static float Num(Hashtable args, string key) { return Convert.ToSingle(args[key]); }

	static void Run(GameObject target, float time, object easeType, Action<float> apply)
	{
		float elapsed = 0;
		Engine.tweens.Add(() =>
		{
			if (target == null) return false;
			if (!target.activeInHierarchy) return true;
			elapsed += Time.deltaTime;
			var t = Math.Min(1, elapsed / time);
			apply((string)easeType == "easeOutCubic" ? 1 - (1 - t) * (1 - t) * (1 - t) : t);
			return t < 1;
		});
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		var local = args["islocal"] is bool && (bool)args["islocal"];
		var tr = target.transform;
		var from = local ? tr.localPosition : tr.position;
		var to = from;
		if (args.ContainsKey("x")) to.x = Num(args, "x");
		if (args.ContainsKey("y")) to.y = Num(args, "y");
		Run(target, Num(args, "time"), args["easetype"], t =>
		{
			if (local) tr.localPosition = Vector3.Lerp(from, to, t);
			else tr.position = Vector3.Lerp(from, to, t);
		});
	}

	static void Turn(GameObject target, float degrees, float time, object easeType)
	{
		float done = 0;
		Run(target, time, easeType, t =>
		{
			target.transform.Rotate(new Vector3(0, 0, degrees * t - done));
			done = degrees * t;
		});
	}

	/// <summary>"z" in whole turns, at "speed" degrees a second.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		var degrees = Num(args, "z") * 360;
		Turn(target, degrees, args.ContainsKey("speed") ? Math.Abs(degrees) / Num(args, "speed") : Num(args, "time"), args["easetype"]);
	}

	/// <summary>"z" in degrees over "time".</summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Turn(target, Num(args, "z"), Num(args, "time"), args["easetype"]);
	}
}
