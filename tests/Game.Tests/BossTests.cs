using System.Linq;
using UnityEngine;
using Xunit;

// J11: the boss fights in levels 28 (hangar), 53 (forest) and 78 (haunted house).
public class BossTests
{
	static Play start(int world, int level)
	{
		var play = new Play("rdr_world_locked_" + world + "=1", "rdr_lvl_locked_" + level + "=1");
		play.Run("tap WorldCard_" + world + " loadLevels", "tap LevelCard_" + level + " playLevel");
		return play;
	}

	/// <summary>Runs until the boss opens a target door and gives its name.</summary>
	static string openDoor(Play play)
	{
		for (int t = 0; t < 40; t++)
		{
			var open = Enumerable.Range(0, 3).Select(i => "TargetDoor_" + i).FirstOrDefault(d => play.Find<bossTarget>(d).active);
			if (open != null) return open;
			play.Run("wait 0.5");
		}
		throw new Xunit.Sdk.XunitException("no target door opened");
	}

	[Fact]
	public void HangarBossIntroPhasesDoorShotsAndBeatenBossCompletesTheLevel()
	{
		using var play = start(1, 28);
		var gc = play.Find<gameController>("GameController");
		Assert.Equal("showBossIntro", gc.camAnim.state);
		play.Run("wait 3");
		var boss = play.Find<hangarBoss>("HangarBoss");
		Assert.True(play.Find<charController>("Player").gameActive);
		Assert.True(boss.bossActive);
		Assert.Equal("spikes", boss.currentStep);

		string door = openDoor(play);
		for (int i = 0; i < 4; i++) play.Run("key x down", "wait 0.05", "collide Laser " + door, "key x up", "wait 0.15");
		Assert.False(play.Find<bossTarget>(door).active);
		Assert.Equal(950, boss.health);
		Assert.Equal(0.95f, gc.healthbar.fillAmount, 3);
		Assert.Equal("popBoss", play.Find<Animator>("BossUI").state);

		boss.health = 100;
		play.Run("tap " + openDoor(play) + " hitTarget 100");
		string end = play.Run("tap " + openDoor(play) + " hitTarget 100", "wait 3");
		Assert.Contains("COMPLETED!", end);
		Assert.False(boss.bossObject.activeSelf);
		Assert.True(play.Find<bossLevelController>("Level_28").completed);
	}

	[Fact]
	public void HangarBossChangesPhaseAtEachQuarterAndClosedDoorsTakeNoDamage()
	{
		using var play = start(1, 28);
		play.Run("wait 3");
		var boss = play.Find<hangarBoss>("HangarBoss");
		string door = openDoor(play);
		string closed = Enumerable.Range(0, 3).Select(i => "TargetDoor_" + i).First(d => d != door);
		play.Run("tap " + closed + " hitTarget 100", "wait 0.5");
		Assert.Equal(1000, boss.health);

		foreach (var (health, fase) in new[] { (800f, 2), (550f, 3), (300f, 4) })
		{
			boss.health = health;
			play.Run("tap " + openDoor(play) + " hitTarget 100", "wait 0.1");
			Assert.Equal(fase, boss.boss_fase);
			Assert.True(boss.faseParticles[fase - 2].activeSelf);
			Assert.True(boss.Stars[fase - 2].activeSelf);
		}
		play.Run("tap " + openDoor(play) + " hitTarget 100", "wait 0.1");
		Assert.Equal(4, boss.boss_fase);
		Assert.Equal(200, boss.health);
	}

	[Fact]
	public void RobotDyingPausesTheBossAndClosesItsDoor()
	{
		using var play = start(1, 28);
		play.Run("wait 3");
		var boss = play.Find<hangarBoss>("HangarBoss");
		string door = openDoor(play);
		string end = play.Run("tap Player killGame", "wait 6");
		Assert.False(boss.bossActive);
		Assert.True(boss.doors_closed);
		Assert.Equal("close", play.Find<Animation>(door).playing);
		foreach (var other in Enumerable.Range(0, 3).Select(i => "TargetDoor_" + i).Where(d => d != door))
			Assert.Equal("", play.Find<Animation>(other).playing); // no door opens while the boss is paused
		Assert.Contains("FAILED!", end);
	}

	[Fact]
	public void ForestAndHauntedHouseBossesAreBeaten()
	{
		var bosses = new (int, int, System.Action<Play>)[]
		{
			(2, 53, p => p.Find<forestBossController>("ForestBoss").health = 50),
			(3, 78, p => p.Find<hhBoss>("HauntedBoss").health = 50),
		};
		foreach (var (world, level, nearlyBeaten) in bosses)
		{
			using var play = start(world, level);
			play.Run("wait 3");
			nearlyBeaten(play);
			string end = play.Run("tap " + openDoor(play) + " hitTarget 100", "wait 3");
			Assert.Contains("COMPLETED!", end);
			Assert.True(play.Find<bossLevelController>("Level_" + level).completed);
		}
	}
}
