/*
 * Runs the game through whole flows: boot, title splash, a run, continues, results, pause and
 * language. Each test first opens a scene or a game through Play, then feeds it taps, button
 * presses and waits, and inspects objects, texts, game state and saved values. Play.Do takes its
 * steps as short strings such as "wait 1.5", "tap", "press OK" or "away". Engine.Objects and
 * Program.Find read the resulting scene tree directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void BootLoadsTheGameFadesOutAndShowsTheTitle()
	{
		Play.Start("Boot");
		var boot = Program.Find("Boot").GetComponent<CanvasGroup>();
		// At 1.5 seconds the game manager must already exist while the boot fade is still partway.
		// Two seconds later the Boot object must be gone.
		Play.Do("wait 1.5");
		Assert.Contains(Engine.Objects, o => o.name == "GameManager");
		Assert.True(boot.alpha < 1 && boot.alpha > 0);
		Play.Do("wait 2");
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Boot");
		Assert.True(Play.Shown("TitlePanel/Play"));
		Assert.Equal(GameState.TITLE, Play.GM.state);
	}

	[Fact]
	public void TitleSceneShowsItsSplashThenTheTitleAndStartsTheGame()
	{
		Play.Start("Title");
		var splash = Program.Find("Splash").GetComponent<UIPanel>();
		Play.Do("wait 1");
		// The third argument compares the alpha rounded to two decimal places, so 0.999 counts as
		// 1.
		Assert.Equal(1f, splash.alpha, 2);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Title" && o.activeInHierarchy);
		Play.Do("wait 5.5");
		Assert.Equal(0f, splash.alpha, 2);
		Assert.Equal(1f, Program.Find("Title").GetComponent<UIPanel>().alpha, 2);
		Play.Do("press Start", "wait 2.5");
		Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<TitleScreen>() != null);
		Assert.True(Play.Shown("TitlePanel/Play"));
		// Exactly one AudioManager must remain after the game starts, so the game scene must not
		// add a second one.
		Assert.Single(Engine.Objects, o => o.GetComponent<AudioManager>() != null);
	}

	[Fact]
	public void PlayWaitsForTheFirstTapThenTheTimerCountsUp()
	{
		Play.Title();
		Play.Do("press Play", "wait 1");
		Assert.Equal(GameState.READY, Play.GM.state);
		Assert.Equal("Tap to start", Play.Text("GamePanel/Text_Start"));
		Assert.Equal(0, Play.GM.timer);
		Play.Do("tap", "wait 3");
		Assert.Equal(GameState.RUNNING, Play.GM.state);
		Assert.False(Play.Shown("GamePanel/Text_Start"));
		Assert.Equal("00h 00m 02sec", Play.Text("GamePanel/Time"));
		Assert.True(Play.GM.speedBias > 1);
		Assert.NotEmpty(Play.GM.spawner.GetEnemyList());
	}

	[Fact]
	public void PayingToContinueRevivesThePlayerWithABarrier()
	{
		Play.Game();
		// Thirty crystals against the first continue cost of 25 leave 30 − 25 = 5, which is
		// checked after paying.
		Play.Save.crystalCount1 = 30;
		Play.Die();
		Assert.Equal(GameState.OVER, Play.GM.state);
		Assert.Equal("\nContinue?", Play.Text("ModalDialog/Root/Panel/Message"));
		Assert.Equal("25", Play.Text("ItemBox/c1/Text"));
		Assert.Equal("30", Play.Text("ItemOwnedBox/c1/Text"));
		Play.Do("press OK", "wait 0.2");
		Assert.Equal(GameState.RUNNING, Play.GM.state);
		Assert.False(Play.GM.player.isDead);
		Assert.Equal(1, Play.GM.continueCount);
		Assert.Equal(5, Play.Save.crystalCount1);
		Assert.True(Program.Find("Player/Barrier").GetComponent<ParticleSystem>().isPlaying);
		Assert.False(Play.Shown("ModalDialog/Root"));
	}

	[Fact]
	public void TooFewCrystalsToContinueShowsTheMessageThenTheResults()
	{
		Play.Game();
		Play.Die();
		Play.Do("press OK", "wait 0.5");
		Assert.Equal("Not enough crystals.", Play.Text("ModalDialog/Root/Panel/Message"));
		Assert.False(Play.Shown("ModalDialog/Root/Panel/Cancel"));
		Play.Do("press OK", "wait 0.5");
		Assert.True(Play.Shown("ResultsPanel/Result"));
		Assert.Equal(GameState.OVER, Play.GM.state);
	}

	[Fact]
	public void ContinueCostsGrowWithEachContinueThenEnd()
	{
		// The costs are indexed by the continue count already used. Counts 0, 1 and 2 cost 25, 50
		// and 100 of the c1 item, and counts 3 and 4 cost 1 of the c2 item. The loop then runs
		// once more with count 5 (costs.Length), where no dialog may appear and the results show
		// instead.
		var costs = new[] { "25", "50", "100", "1", "1" };
		for (int count = 0; count <= costs.Length; count++)
		{
			Play.Game();
			Play.GM.continueCount = count;
			Play.Die();
			if (count == costs.Length)
			{
				Assert.False(Play.Shown("ModalDialog/Root"));
				Assert.True(Play.Shown("ResultsPanel/Result"));
				continue;
			}
			// Only one item box may show: c1 for the first three continues and c2 after that.
			Assert.Equal(costs[count], Play.Text(count < 3 ? "ItemBox/c1/Text" : "ItemBox/c2/Text"));
			Assert.False(Play.Shown(count < 3 ? "ItemBox/c2" : "ItemBox/c1"));
		}
	}

	[Fact]
	public void ResultsShowTheTimesDoubleTheCrystalsAndBankThemOnTap()
	{
		Play.Game();
		Play.Pick(Items.CRYSTAL);
		Play.Pick(Items.CRYSTAL);
		// Two crystals and a 2.8-second run give a time shown as 3 seconds. Doubling the crystals
		// turns 2 into 4, and tapping the result area banks 4 into the save.
		Play.Do("wait 2.8");
		Play.Die();
		Play.Do("press Cancel", "wait 0.5");
		Assert.Equal("00h 00m 03sec", Play.Text("Result/Timer/D_Text_Timer"));
		Assert.Equal("00h 00m 03sec", Play.Text("Result/BestTime/D_Text_Timer"));
		Assert.Equal(3, Play.Save.highScore);
		Assert.Equal("2", Play.Text("Result/Crystals/c1/Text"));

		Play.Do("press DoubleButton", "wait 0.5", "press OK", "wait 0.5");
		Assert.Equal("4", Play.Text("Result/Crystals/c1/Text"));
		Assert.False(Play.Shown("Result/DoubleButton"));
		Play.Do("press TapArea", "wait 0.1");
		Assert.Equal(4, Play.Save.crystalCount1);
		Assert.True(Play.Shown("TitlePanel/Play"));
		Assert.False(Play.Shown("ResultsPanel"));

		// A shorter game keeps the best time, and shows no double button without crystals.
		Play.Do("press Play", "tap", "wait 1");
		Play.Die();
		Play.Do("press Cancel", "wait 0.5");
		Assert.Equal("00h 00m 03sec", Play.Text("Result/BestTime/D_Text_Timer"));
		Assert.Equal(3, Play.Save.highScore);
		Assert.False(Play.Shown("Result/DoubleButton"));
	}

	[Fact]
	public void PauseResumeRetryAndBackToTheTitle()
	{
		Play.Game();
		// While paused, a further second of frames must leave the timer unchanged. After Resume it
		// must move past its paused value.
		Play.Do("wait 1", "press Pause");
		var timer = Play.GM.timer;
		Play.Do("wait 1");
		Assert.True(Play.GM.isPaused);
		Assert.Equal(timer, Play.GM.timer);
		Play.Do("press Resume", "wait 0.1");
		Assert.False(Play.GM.isPaused);
		Assert.False(Play.Shown("PausePanel"));
		Assert.True(Play.GM.timer > timer);

		// "away" must pause the game by itself and freeze time (timeScale 0). Going back to the
		// title must restore timeScale 1 and clear the spawned enemies.
		Play.Do("away");
		Assert.True(Play.Shown("PausePanel"));
		Assert.Equal(0, Time.timeScale);
		Play.Do("press Title", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(GameState.TITLE, Play.GM.state);
		Assert.Empty(Play.GM.spawner.GetEnemyList());
		Assert.True(Play.Shown("TitlePanel/Play"));

		Play.Do("press Play", "tap", "wait 1");
		Play.Die();
		// Retry must return to READY with the timer at zero and a live player.
		Play.Do("press Cancel", "wait 0.5", "press Retry");
		Assert.Equal(GameState.READY, Play.GM.state);
		Assert.Equal(0, Play.GM.timer);
		Assert.False(Play.GM.player.isDead);
		Assert.False(Play.Shown("ResultsPanel"));
	}

	[Fact]
	public void TheFirstRunTakesTheDevicesLanguage()
	{
		// On the first run the saved language follows the device, here Japanese, so the start
		// prompt appears in Japanese.
		Play.Start("Boot", false, SystemLanguage.Japanese);
		Play.Do("wait 4", "press Play");
		Assert.Equal("ja", Play.Save.lang);
		Assert.Equal("タップでスタート", Play.Text("GamePanel/Text_Start"));
	}
}
