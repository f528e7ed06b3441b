// The start program: it does Unity's part. It loads a scene, then runs the typed commands, one a
// line, until the input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public const float Frame = 1f / 60;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Boot");
		string line;
		while ((line = Console.ReadLine()) != null)
			try { Run(line); }
			catch (ArgumentException e) { Console.WriteLine(e.Message); }
		// Unity writes the prefs when the application quits.
		PlayerPrefs.Save();
	}

	/// <summary>A new world with the given scene loaded.</summary>
	public static void Start(string scene)
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Frame); i > 0; i--)
			Engine.Step(Frame);
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Run(string line)
	{
		var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "wait":
				Wait(Num(words[1]));
				return;
			case "tap":
				Engine.Tap();
				break;
			case "key":
				Engine.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "tilt":
				Engine.SetAttitude(Quaternion.Euler(-Num(words[2]), Num(words[1]), 0));
				return;
			case "press":
				Press(Find(words[1]));
				break;
			case "swipe":
				Swipe(Find(words[1]), Num(words[2]));
				break;
			case "slide":
				Find(words[1], o => o.GetComponent<Slider>() != null).GetComponent<Slider>().value = Num(words[2]);
				break;
			case "away":
				Engine.SendAll("OnApplicationPause", true);
				Engine.SendAll("OnApplicationPause", false);
				break;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("unknown command: " + line);
				return;
		}
		Engine.Step(Frame);
	}

	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>The active object of that name, or whose path ends with the given "a/b" path (and that passes only, if given).</summary>
	public static GameObject Find(string name, Func<GameObject, bool> only = null)
	{
		var go = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && (only == null || only(o)) && ("/" + PathOf(o.transform)).EndsWith("/" + name));
		if (go == null) throw new ArgumentException("no active object " + name);
		return go;
	}

	static T Handler<T>(GameObject go) where T : class
	{
		for (var t = go.transform; t != null; t = t.parent)
		{
			var h = t.GetComponent<T>();
			if (h != null) return h;
		}
		return null;
	}

	static PointerEventData Pointer(float dx)
	{
		var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
		return new PointerEventData { pressPosition = at, position = at + new Vector2(dx, 0) };
	}

	public static void Press(GameObject go)
	{
		var e = Pointer(0);
		var down = Handler<IPointerDownHandler>(go);
		if (down != null) down.OnPointerDown(e);
		var up = Handler<IPointerUpHandler>(go);
		if (up != null) up.OnPointerUp(e);
		var button = go.GetComponent<Button>();
		if (button != null && button.IsInteractable()) button.onClick.Invoke();
		var toggle = go.GetComponent<Toggle>();
		if (toggle != null && toggle.IsInteractable()) toggle.isOn = !toggle.isOn;
	}

	static void Swipe(GameObject go, float dx)
	{
		var e = Pointer(dx);
		var down = Handler<IPointerDownHandler>(go);
		if (down != null) down.OnPointerDown(e);
		var drag = Handler<IDragHandler>(go);
		if (drag != null) drag.OnDrag(e);
		if (down is IPointerUpHandler) ((IPointerUpHandler)down).OnPointerUp(e);
	}

	static void Show()
	{
		foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			var text = go.GetComponent<Text>();
			if (text != null) Console.WriteLine(PathOf(go.transform) + ": " + text.text);
		}
		var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
		if (gm == null) return;
		Console.WriteLine("state {0}, timer {1:F1}, player {2}, enemies {3}, items {4}", gm.state, gm.timer, gm.player.transform.position,
			gm.spawner.GetEnemyList().Count, gm.spawner.GetItemList().Count);
	}
}
