using System;
using System.IO;
using System.Linq;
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
	public static string Prefs { get; private set; }

	public static void Start(string scene = "Boot", bool keepSave = false, SystemLanguage language = SystemLanguage.English)
	{
		if (!keepSave) Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		PlayerPrefs.path = Prefs;
		UnityEngine.Random.InitState(7);
		Application.systemLanguage = language;
		// A new run of the program: the game's statics as they start.
		BootLoader.initialized = DebugWindow.muteki = DebugWindow.alwaysAttack = false;
		Program.Start(scene);
	}

	public static void Do(params string[] lines)
	{
		foreach (var line in lines) Program.Run(line);
	}

	public static GameManager GM { get { return Singleton<GameManager>.Instance; } }
	public static UserData Save { get { return Singleton<UserData>.Instance; } }
	public static bool Shown(string path)
	{
		try { return Program.Find(path) != null; }
		catch (ArgumentException) { return false; }
	}
	public static string Text(string path) { return Program.Find(path).GetComponent<Text>().text; }

	public static Vector3 PlayerAt { get { return GM.player.transform.position; } }

	/// <summary>An enemy from the spawner, put where the test wants it.</summary>
	public static EnemyController Enemy(Enemies type, Vector3 at)
	{
		GM.spawner.SpawnOneEnemy(type);
		var enemy = GM.spawner.GetEnemyList().Last();
		enemy.transform.position = at;
		return enemy;
	}

	/// <summary>An enemy put on the player, half a second ago.</summary>
	public static void Die()
	{
		Enemy(Enemies.TRIANGLE, PlayerAt);
		Do("wait 0.5");
	}

	/// <summary>Whether some text, active or not, reads so (a bonus label, say).</summary>
	public static bool AnyText(string text)
	{
		return Engine.Objects.Any(o => o.GetComponent<Text>() != null && o.GetComponent<Text>().text == text);
	}

	/// <summary>An item dropped on the player, as an enemy drops one.</summary>
	public static void Pick(Items type)
	{
		GM.SpawnItem(type, PlayerAt);
		Do("wait 0.1");
	}

	public static int ItemsOf(Items type)
	{
		return GM.spawner.GetItemList().Count(i => i.GetComponent<GameItem>().type == type);
	}

	public static string Output(Action act)
	{
		var was = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { act(); }
		finally { Console.SetOut(was); }
		return output.ToString();
	}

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
