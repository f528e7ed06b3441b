/*
 * Drives the menus through the Play helper, starting each test from a fresh prefs file. Each test
 * presses buttons by name and waits between steps. It then checks the visible texts, the save data
 * in Play.Save and the audio and scene objects these screens change. The last two tests reach the
 * rank screen after a run and try the debug window's handlers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void CharacterSelectPagesUnlocksAndDressesThePlayer()
	{
		Play.Title();
		// Sixty crystals is enough for Item1's price of 50 but, as asserted further down, not for
		// Item2.
		Play.Save.crystalCount1 = 60;
		Play.Do("press Chara", "wait 0.5");
		// The controller is fetched once and read after each swipe, so its page field shows where
		// the scroll came to rest.
		var sc = Program.Find("Scroll").GetComponent<ScrollController>();
		Assert.Equal("60", Play.Text("ChrSelect/Crystal1"));
		Assert.True(Play.Shown("Item0/check"));
		Assert.True(Play.Shown("Item1/lock"));
		Assert.Equal("50", Play.Text("Item1/items/c1/Text"));
		Assert.True(Play.Shown("Item3/items/Plus"));
		Assert.False(Program.Find("Item0/chr/costume").GetComponent<Image>().enabled);
		// Item2's body is expected to use sprite index 3, so item order and sprite order are not
		// the same.
		Assert.Same(Singleton<CostumeData>.Instance.chrSprites[3], Program.Find("Item2/chr/body").GetComponent<Image>().sprite);

		// The swipe of 400 pixels to the left lands on page 1, which has no Next button. Prev then
		// returns to page 0.
		Play.Do("swipe Scroll -400", "wait 1");
		Assert.Equal(1, sc.page);
		Assert.False(Play.Shown("ChrSelect/Next"));
		Play.Do("press Prev", "wait 1");
		Assert.Equal(0, sc.page);

		Play.Do("press Item2", "wait 0.5");
		Assert.Equal("Not enough crystals.", Play.Text("ModalDialog/Root/Panel/Message"));
		Play.Do("press OK", "wait 0.5");
		Assert.False(Play.Save.CostumeUnlocked(2));

		// Item1 costs 50, so the 60 crystals leave 10. The unlocked character is also made the
		// player's choice.
		Play.Do("press Item1", "wait 0.5");
		Assert.Equal("Unlock this character?", Play.Text("ModalDialog/Root/Panel/Message"));
		Play.Do("press OK", "wait 1");
		Assert.True(Play.Save.CostumeUnlocked(1));
		Assert.Equal(10, Play.Save.crystalCount1);
		Assert.Equal(1, Play.Save.playerCustomue);
		Assert.True(Play.Shown("Item1/check"));
		Assert.False(Play.Shown("Item0/check"));
		Assert.False(Play.Shown("Item1/lock"));

		// Selecting Item0 and then Item1 leaves Item1 chosen, so the player in the game wears
		// costume sprite 1.
		Play.Do("press Item0", "press Item1", "press Close", "press Play");
		var costume = Program.Find("Player/Costume").GetComponent<SpriteRenderer>();
		Assert.True(costume.enabled);
		Assert.Same(Singleton<CostumeData>.Instance.costumeSprites[1], costume.sprite);
	}

	[Fact]
	public void OptionsAreSavedAppliedAndRelabelled()
	{
		Play.Title();
		Play.Do("press Option");
		// The greyed colour tag marks the option that is off. One press of Music moves the grey to
		// "on".
		Assert.Equal("Music on/ <color=#808080>off</color>", Play.Text("Music/Label"));
		Play.Do("press Music", "press Sound", "press Language");
		Assert.Equal("Music <color=#808080>on</color>/ off", Play.Text("Music/Label"));
		Assert.Equal("Language <color=#808080>EN</color>/ JP", Play.Text("Language/Label"));
		// The muted music shows at once as a BGM volume of 0, before any restart.
		Assert.Equal(0, Program.Find("AudioManager/BGM").GetComponent<AudioSource>().volume);
		Assert.Equal("オプション", Play.Text("OptionScreen/Title"));
		Assert.Equal("font_ja", Program.Find("OptionScreen/Title").GetComponent<Text>().font.name);

		Play.Title(true);
		Assert.Equal(0, Play.Save.musicEnabled);
		Assert.Equal(0, Play.Save.seEnabled);
		Assert.Equal("ja", Play.Save.lang);
		Assert.Equal(0, Program.Find("AudioManager/BGM").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void TheSaveOutlivesARestartAndHoldsNoPlainNumbers()
	{
		Play.Title();
		Play.Save.crystalCount1 = 1234;
		Play.Save.crystalCount2 = 56;
		Play.Save.highScore = 789;
		Play.Save.UnlockCostume(3);
		Play.Save.playerCustomue = 3;
		Play.Save.lang = "ja";
		Play.Save.Save();
		// The stored string is decrypted with the save key, yet the counts are still not in the
		// JSON as digits, so they are stored in some other form inside it.
		var json = EncryptUtil.DecryptString(PlayerPrefs.GetString("savedata"), EncryptUtil.SaveDataKey());
		Assert.DoesNotContain("1234", json);
		Assert.DoesNotContain("789", json);
		Assert.DoesNotContain("1234", File.ReadAllText(Play.Prefs));

		// Start with keepSave reuses the same prefs path and clears the statics, as a fresh launch
		// would. The wait of 4 matches the one in Title.
		Play.Start("Boot", true, SystemLanguage.English);
		Play.Do("wait 4");
		Assert.Equal(1234, Play.Save.crystalCount1);
		Assert.Equal(56, Play.Save.crystalCount2);
		Assert.Equal(789, Play.Save.highScore);
		Assert.True(Play.Save.CostumeUnlocked(3));
		Assert.Equal(3, Play.Save.playerCustomue);
		Assert.Equal("ja", Play.Save.lang);
	}

	[Fact]
	public void ABestTimeAndUnlockedCharactersReachTheRankScreen()
	{
		Play.Game();
		Play.GM.AddTime(300);
		// The results show the time as the game's timer text has counted it.
		DebugWindow.muteki = true;
		Play.Do("wait 6");
		DebugWindow.muteki = false;
		Play.Die();
		Play.Do("press Cancel", "wait 1.5", "press TapArea", "wait 0.1");
		// Costume 0 is checked from the start, so unlocking ids 1 to 4 makes five characters.
		for (int id = 1; id < 5; id++) Play.Save.UnlockCostume(id);
		Play.Do("press Rank");
		var shown = Play.Output(() => Play.Do("press Leaderboard", "press Achievements"));
		// 306000 matches the 300 seconds added plus the 6 waited, at a thousand per second. Being
		// under ten minutes is why MINUTES_10 is not reported.
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 306000", shown);
		Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_MINUTES_5: 100%", shown);
		Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_CHARACTERS_5: 100%", shown);
		Assert.DoesNotContain("MINUTES_10", shown);
	}

	[Fact]
	public void TheDebugWindowsHandlers()
	{
		Play.Title();
		var window = (RectTransform)Program.Find("DebugWindow").transform;
		Play.Do("press Debug");
		Assert.Equal(0, window.anchoredPosition.y);
		Play.Do("press OnHide");
		Assert.Equal(-480, window.anchoredPosition.y);

		Play.Do("press OnGetCrystals");
		// The save is new, so the handler's 1000 is the whole count.
		Assert.Equal(1000, Play.Save.crystalCount1);
		Play.Do("press OnClearSavedata");
		Assert.Equal(0, Play.Save.crystalCount1);
		Assert.Contains("Ad shown", Play.Output(() => Play.Do("press OnPlayAD")));

		// With Muteki on, an enemy placed on the player leaves the game RUNNING. With AlwaysAttack
		// on, the attack level stays at 1 after a tap, where it would otherwise drop to 0.
		Play.Do("press Play", "tap", "press Muteki", "press AlwaysAttack");
		Play.Enemy(Enemies.TRIANGLE, Play.PlayerAt);
		Play.Do("wait 0.5");
		Assert.Equal(GameState.RUNNING, Play.GM.state);
		Play.GM.player.SetAttack();
		Play.Do("tap", "wait 0.1");
		Assert.Equal(1, Play.GM.player.attackLevel);

		var timer = Play.GM.timer;
		var enemies = Play.GM.spawner.GetEnemyList().Count;
		Play.Do("press Add1Min", "press PopRareEnemey", "press PopDarkEnemey");
		Assert.Equal(timer + 60, Play.GM.timer, 0);
		Assert.Equal(enemies + 2, Play.GM.spawner.GetEnemyList().Count);
		// Skip(enemies) leaves only the two new enemies, which must come in button order: rare,
		// then dark.
		Assert.Equal(new[] { Enemies.RARE, Enemies.DARK }, Play.GM.spawner.GetEnemyList().Skip(enemies).Select(e => e.type));

		// A second press turns Muteki off again, so Die ends the game.
		Play.Do("press Muteki");
		Play.Die();
		Assert.Equal(GameState.OVER, Play.GM.state);
	}

	[Fact]
	public void TheVolumeSlidersSetTheMusicAndTheSounds()
	{
		Play.Game();
		Play.Do("press Pause", "slide PausePanel/BGM 0.25", "slide PausePanel/SE 0");
		Assert.Equal(0.25f, Program.Find("AudioManager/BGM").GetComponent<AudioSource>().volume);
		Play.Do("press Resume");
		// Resume plays its click on the last source under Busy, and that click already uses the SE
		// volume of 0.
		var resumeSound = Program.Find("AudioManager/Busy").GetComponentsInChildren<AudioSource>().Last();
		Assert.Equal("SE_decide", resumeSound.clip.name);
		Assert.Equal(0, resumeSound.volume);
	}
}
