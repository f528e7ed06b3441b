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
		Assert.Equal(1f, splash.alpha, 2);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Title" && o.activeInHierarchy);
		Play.Do("wait 5.5");
		Assert.Equal(0f, splash.alpha, 2);
		Assert.Equal(1f, Program.Find("Title").GetComponent<UIPanel>().alpha, 2);
		Play.Do("press Start", "wait 2.5");
		Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<TitleScreen>() != null);
		Assert.True(Play.Shown("TitlePanel/Play"));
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
}
