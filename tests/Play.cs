using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's scenes as the start program does, with a PlayerPrefs file and a seed of the
/// test's own, and drives them with the start program's commands.
/// </summary>
static class Play
{
	public static string Prefs { get { return Path.Combine(Path.GetTempPath(), "tests-prefs.json"); } }

	public static void Start(string scene = "Boot", bool keepSave = false)
	{
		if (!keepSave) File.Delete(Prefs);
		PlayerPrefs.path = Prefs;
		UnityEngine.Random.InitState(7);
		Application.systemLanguage = SystemLanguage.English;
		DebugWindow.muteki = DebugWindow.alwaysAttack = false;
		Program.Start(scene);
	}

	public static void Do(params string[] lines)
	{
		foreach (var line in lines) Program.Run(line);
	}

	public static GameManager GM { get { return Singleton<GameManager>.Instance; } }
	public static UserData Save { get { return Singleton<UserData>.Instance; } }
	public static bool Shown(string name) { return Program.Find(name) != null; }
	public static string Text(string path) { return Program.Find(path).GetComponent<Text>().text; }

	/// <summary>The Boot scene, until the title shows.</summary>
	public static void Title(bool keepSave = false)
	{
		Start("Boot", keepSave);
		Do("wait 4");
	}

	/// <summary>Play, then the first tap.</summary>
	public static void Game(bool keepSave = false)
	{
		Title(keepSave);
		Do("press Play", "tap");
	}
}
