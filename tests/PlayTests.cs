/*
 * Checks the gameplay rules through the Play helper. Each test starts a new run and places enemies
 * or items with the spawner. It then moves time forward with waits and acts through tilt, tap and
 * key commands. Outcomes are read from the GameManager's timer, state and lists, from which pooled
 * objects are active, and from the scene's effects and texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void TiltMovesThePlayerWhoStaysInsideTheScreen()
	{
		Play.Game();
		// Muteki keeps stray enemies from ending the run while the player travels to the edges.
		DebugWindow.muteki = true;
		Play.Do("tilt 30 0", "wait 0.3");
		Assert.True(Play.PlayerAt.x > 0.5f);
		Play.Do("wait 4");
		var screen = Camera.main.WorldToScreenPoint(Play.PlayerAt);
		// After 4 more seconds of tilting right, the player is held at the right edge of the
		// screen.
		Assert.Equal(Screen.width, screen.x, 0);
		Play.Do("tilt 0 30", "wait 4");
		screen = Camera.main.WorldToScreenPoint(Play.PlayerAt);
		// The upward limit is AvoidScreen.top, not the full screen height.
		Assert.Equal(AvoidScreen.top, screen.y, 0);
	}

	[Fact]
	public void ItemsRaiseTheAttackShieldAndCountCrystalsThatLapse()
	{
		Play.Title();
		// Without the first tap the game stays READY, but pickups still work.
		Play.Do("press Play");
		Play.Pick(Items.ATTACK);
		Assert.Equal(1, Play.GM.player.attackLevel);
		Play.Do("wait 1");
		// Picking one attack item leaves exactly one more on the field. Walking onto it raises the
		// level to 2.
		Assert.Equal(1, Play.ItemsOf(Items.ATTACK));
		var next = Play.GM.spawner.GetItemList().Single();
		Play.GM.player.transform.position = next.transform.position;
		Play.Do("wait 1");
		Assert.Equal(2, Play.GM.player.attackLevel);
		Assert.Equal(0, Play.ItemsOf(Items.ATTACK));

		Play.Pick(Items.BARRIER);
		Assert.True(Play.Shown("Player/Barrier"));

		Play.Pick(Items.CRYSTAL);
		Play.Pick(Items.CRYSTAL2);
		Assert.Equal(1, Play.GM.obtainedCrystal);
		Assert.Equal(1, Play.GM.obtainedCrystal2);
		// This crystal is away from the player, so it lapses after about 5.5 seconds and the count
		// stays at 1.
		Play.GM.SpawnItem(Items.CRYSTAL, new Vector3(5, 3, 0));
		Play.Do("wait 1");
		Assert.Equal(1, Play.ItemsOf(Items.CRYSTAL));
		Play.Do("wait 4.5");
		Assert.Equal(0, Play.ItemsOf(Items.CRYSTAL));
		Assert.Equal(1, Play.GM.obtainedCrystal);
	}

	[Fact]
	public void LevelOneHitsNearbyEnemiesForBonusTimeAndACombo()
	{
		Play.Game();
		// The triangle and the rare enemy sit one unit on either side of the player, in reach of a
		// level-one hit. The one at (8, 5) is out of reach.
		var near = Play.Enemy(Enemies.TRIANGLE, new Vector3(1, 0, 0));
		Play.Enemy(Enemies.RARE, new Vector3(-1, 0, 0));
		var far = Play.Enemy(Enemies.TRIANGLE, new Vector3(8, 5, 0));
		Play.GM.player.SetAttack();
		var timer = Play.GM.timer;
		Play.Do("tap", "wait 0.2");
		// The hit shakes the camera and enlarges the time label. Both are back to rest one second
		// after the tap.
		Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
		Assert.True(Program.Find("GamePanel/Time").transform.localScale.x > 1.1f);
		Play.Do("wait 0.8");
		Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
		Assert.Equal(Vector3.one, Program.Find("GamePanel/Time").transform.localScale);
		// One level-one attack uses the level up.
		Assert.Equal(0, Play.GM.player.attackLevel);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		// 1 and 10 seconds for the kills, 2 for the combo of two.
		Assert.Equal(timer + 1 + 1 + 10 + 2, Play.GM.timer, 1);
		Assert.True(Play.AnyText("+10 sec"));
		Assert.True(Play.AnyText("Combo +2 sec"));
		// The rare enemy always drops a crystal of the second kind where it died.
		Assert.Equal(1, Play.ItemsOf(Items.CRYSTAL2));
		// The floating bonus label is gone 2.5 seconds after the hit.
		Play.Do("wait 1.5");
		Assert.False(Play.AnyText("+10 sec"));
	}

	[Fact]
	public void LevelTwoSendsAMissileToEachEnemyOnTheScreen()
	{
		Play.Game();
		DebugWindow.muteki = true;
		// (6, 4) and (-6, -4) are on screen, while (20, 0) is not.
		var onScreen = new[] { Play.Enemy(Enemies.TRIANGLE, new Vector3(6, 4, 0)), Play.Enemy(Enemies.TRIANGLE, new Vector3(-6, -4, 0)) };
		var offScreen = Play.Enemy(Enemies.TRIANGLE, new Vector3(20, 0, 0));
		Play.GM.player.SetAttack();
		Play.GM.player.SetAttack();
		var timer = Play.GM.timer;
		// Two SetAttack calls give level 2, which Z fires. Its missiles live under Effects until
		// they land.
		Play.Do("key Z", "wait 0.2");
		Assert.NotEqual(0, Program.Find("Effects").transform.childCount);
		Play.Do("wait 1.3");
		Assert.All(onScreen, e => Assert.False(e.gameObject.activeSelf));
		Assert.True(offScreen.gameObject.activeSelf);
		// 1.5 seconds played, 1 for each kill and 2 for the combo.
		Assert.Equal(timer + 1.5f + 2 + 2, Play.GM.timer, 1);
		Assert.Equal(0, Program.Find("Effects").transform.childCount);
	}

	[Fact]
	public void AMissileWhoseTargetIsKilledFirstGoesAndSparesTheEnemyPooledAgain()
	{
		Play.Game();
		DebugWindow.muteki = true;
		var target = Play.Enemy(Enemies.TRIANGLE, new Vector3(1.2f, 0, 0));
		Play.GM.player.SetAttack();
		Play.GM.player.SetAttack();
		Play.Do("key Z");
		// A level-one tap then kills the target before the missile arrives. The pool hands the
		// same object out again at (20, 0), and the late missile must leave it alone.
		Play.GM.player.SetAttack();
		Play.Do("tap");
		Assert.False(target.gameObject.activeSelf);
		Assert.Same(target, Play.Enemy(Enemies.TRIANGLE, new Vector3(20, 0, 0)));
		Play.Do("wait 1.5");
		Assert.True(target.gameObject.activeSelf);
		Assert.Equal(0, Program.Find("Effects").transform.childCount);
	}

	[Fact]
	public void ACircleTakesThreeHits()
	{
		Play.Game();
		DebugWindow.muteki = true;
		var circle = Play.Enemy(Enemies.CIRCLE, new Vector3(1, 0, 0));
		for (int hit = 1; hit <= 3; hit++)
		{
			Assert.True(circle.gameObject.activeSelf);
			// The circle is moved back beside the player before each hit, and each round waits
			// long enough for the attack to finish.
			circle.transform.position = Play.PlayerAt + new Vector3(1, 0, 0);
			Play.GM.player.SetAttack();
			Play.Do("tap", "wait 1.3");
		}
		Assert.False(circle.gameObject.activeSelf);
		// A destroyed circle returns to its pool as the first child.
		Assert.Equal(circle.transform, Program.Find("EnemyPool/CIRCLE").transform.GetChild(0));
	}

	[Fact]
	public void ARareEnemyLeavesAfterItsTimeAndIsReused()
	{
		Play.Title();
		Play.Do("press Play");
		var rare = Play.Enemy(Enemies.RARE, new Vector3(5, 3, 0));
		// The rare enemy is still there at 9 seconds and gone by 15. The next rare spawn reuses
		// it.
		Play.Do("wait 9");
		Assert.True(rare.gameObject.activeSelf);
		Play.Do("wait 6");
		Assert.False(rare.gameObject.activeSelf);
		Assert.DoesNotContain(rare, Play.GM.spawner.GetEnemyList());
		Assert.Same(rare, Play.Enemy(Enemies.RARE, Vector3.zero));
	}

	[Fact]
	public void ADarkEnemyWandersThenChargesThePlayer()
	{
		Play.Title();
		Play.Do("press Play");
		var dark = Play.Enemy(Enemies.DARK, new Vector3(8, 4, 0));
		var start = dark.transform.position;
		// The run is still READY because no tap was made, yet the dark enemy moves, reaches the
		// player within 9 seconds and ends the game.
		Play.Do("wait 3");
		Assert.NotEqual(start, dark.transform.position);
		Assert.Equal(GameState.READY, Play.GM.state);
		Play.Do("wait 6");
		Assert.Equal(GameState.OVER, Play.GM.state);
	}

	[Fact]
	public void TheBarrierTakesOneTouchAndTheNextEndsTheGame()
	{
		Play.Game();
		Play.Pick(Items.BARRIER);
		Play.Do("wait 1");
		// The barrier items on the field are counted after the pickup. Losing the barrier later
		// brings one more.
		var barriers = Play.ItemsOf(Items.BARRIER);
		var enemy = Play.Enemy(Enemies.TRIANGLE, Play.PlayerAt);
		Play.Do("wait 0.5");
		Assert.Equal(GameState.RUNNING, Play.GM.state);
		Assert.False(Program.Find("Player/Barrier").GetComponent<ParticleSystem>().isPlaying);
		// The barrier's particles are drawn in its sprite's layer and order.
		Assert.Equal(2, Program.Find("Player/Barrier").GetComponent<ParticleSystemRenderer>().sortingOrder);
		Play.Do("wait 1");
		Assert.Equal(barriers + 1, Play.ItemsOf(Items.BARRIER));
		// Once the barrier is spent, the same enemy placed on the player again ends the game.
		enemy.transform.position = Play.PlayerAt;
		Play.Do("wait 0.1");
		Assert.Equal(GameState.OVER, Play.GM.state);
		Assert.True(Play.GM.player.isDead);
	}

	[Fact]
	public void ASingleKillIsNoCombo()
	{
		Play.Game();
		Play.Enemy(Enemies.TRIANGLE, new Vector3(1, 0, 0));
		Play.GM.player.SetAttack();
		var timer = Play.GM.timer;
		Play.Do("tap", "wait 1");
		// One second played plus one for the kill, with no combo bonus added.
		Assert.Equal(timer + 1 + 1, Play.GM.timer, 1);
		Assert.Equal(0, Play.GM.lastCombo);
	}

	[Fact]
	public void BackgroundPictosFallAndAreReused()
	{
		Play.Game();
		DebugWindow.muteki = true;
		// Three seconds give the falling pictos time to appear before the first one is tracked.
		Play.Do("wait 3");
		var pictos = Program.Find("Pictos").transform;
		var first = pictos.GetChild(0);
		var y = first.localPosition.y;
		Play.Do("wait 1");
		Assert.True(first.localPosition.y < y);
		Play.Do("wait 26");
		// Fifteen have fallen in 30 seconds, each for at most 14 of them.
		Assert.InRange(pictos.childCount, 5, 8);
	}
}
