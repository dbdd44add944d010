/*
 * Drives the boss levels through Play sessions. start unlocks a world and a level and taps their
 * cards. openDoor polls the three TargetDoor objects until one is active with health left, shoot
 * fires one laser into a door, and breakDoor keeps shooting open doors until the boss's health
 * reading moves. The tests set the boss's health directly to skip ahead to a phase or to the last
 * hits. They then check the phase counters, the health bar, pausing when the robot dies and
 * resuming on Continue, and level completion. Each Play is disposed by its using declaration.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The boss fights in levels 28 (hangar), 53 (forest) and 78 (haunted house).
public class BossTests
{
	/// <summary>
	/// Takes no wait, so the camera intro is still running when this returns; callers wait 3 s
	/// themselves, and the first test checks the intro state before that wait.
	/// </summary>
	static Play start(int world, int level)
	{
		var play = new Play("rdr_world_locked_" + world + "=1", "rdr_lvl_locked_" + level + "=1");
		play.Run("tap WorldCard_" + world, "tap LevelCard_" + level);
		return play;
	}

	/// <summary>Runs until the boss opens a target door (a closed one may keep active, with no health) and gives its name.</summary>
	static string openDoor(Play play)
	{
		// Forty polls half a second apart give the boss up to 20 s of game time to open a door
		// before the test fails.
		for (int t = 0; t < 40; t++)
		{
			// Tries TargetDoor_0 to TargetDoor_2 in order, so the lowest open index wins; a door
			// needs both active and health above zero, and null means none is open yet.
			var open = Enumerable.Range(0, 3).Select(i => "TargetDoor_" + i).FirstOrDefault(d => play.Find<bossTarget>(d).active && play.Find<bossTarget>(d).health > 0);
			if (open != null) return open;
			play.Run("wait 0.5");
		}
		throw new Xunit.Sdk.XunitException("no target door opened");
	}

	/// <summary>One laser shot hitting the door.</summary>
	static string shoot(Play play, string door) { return play.Run("key x down", "wait 0.05", "collide Laser " + door, "key x up", "wait 0.15"); }

	/// <summary>Shoots the open door (the next one, if the boss closes it first) until one breaks and the boss loses health.</summary>
	static string breakDoor(Play play, System.Func<float> bossHealth)
	{
		// Collects every shot's printed output so callers can search it, for example for
		// COMPLETED! once the last door breaks.
		string printed = "";
		float health = bossHealth();
		// openDoor is asked again before each shot, so if the boss closes the door being shot the
		// next open one is targeted; the loop ends on the first change in health or after 20
		// shots.
		for (int i = 0; i < 20 && bossHealth() == health; i++) printed += shoot(play, openDoor(play));
		return printed;
	}

	[Fact]
	public void HangarBossIntroPhasesDoorShotsAndBeatenBossCompletesTheLevel()
	{
		using var play = start(1, 28);
		var gc = play.Find<gameController>("GameController");
		// Checked before any wait: starting a boss level first plays the boss intro camera
		// animation.
		Assert.Equal("showBossIntro", gc.camAnim.state);
		play.Run("wait 3");
		var boss = play.Find<hangarBoss>("HangarBoss");
		Assert.True(play.Find<charController>("Player").gameActive);
		Assert.True(boss.bossActive);
		Assert.Equal("spikes", boss.currentStep);

		string door = openDoor(play);
		breakDoor(play, () => boss.health);
		Assert.False(play.Find<bossTarget>(door).active);
		// One broken door takes 50: 1000 becomes 950, and the health bar fill is 950 / 1000 = 0.95
		// to three decimals.
		Assert.Equal(950, boss.health);
		Assert.Equal(0.95f, gc.healthbar.fillAmount, 3);
		Assert.Equal("popBoss", play.Find<Animator>("BossUI").state);

		// At 50 per door, 100 takes exactly two breaks, 100 to 50 to 0, and the second one ends
		// the fight.
		boss.health = 100;
		breakDoor(play, () => boss.health);
		string end = breakDoor(play, () => boss.health) + play.Run("wait 3");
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
		// Takes the first door name that isn't the open one; four hits on it must leave the boss
		// at its full 1000.
		string closed = Enumerable.Range(0, 3).Select(i => "TargetDoor_" + i).First(d => d != door);
		for (int i = 0; i < 4; i++) shoot(play, closed);
		Assert.Equal(1000, boss.health);

		// Each start sits one door above a quarter of 1000: 800 to 750 gives phase 2, 550 to 500
		// phase 3, 300 to 250 phase 4.
		foreach (var (health, fase) in new[] { (800f, 2), (550f, 3), (300f, 4) })
		{
			boss.health = health;
			breakDoor(play, () => boss.health);
			Assert.Equal(fase, boss.boss_fase);
			// Index fase - 2 because phase 1 has no particle or star object, so phase 2 uses
			// element 0.
			Assert.True(boss.faseParticles[fase - 2].activeSelf);
			Assert.True(boss.Stars[fase - 2].activeSelf);
		}
		// From 250 one more door gives 200, and the phase stays at 4 with no fifth quarter
		// reached.
		breakDoor(play, () => boss.health);
		Assert.Equal(4, boss.boss_fase);
		Assert.Equal(200, boss.health);
	}

	[Fact]
	public void RobotDyingPausesTheBossAndContinueFromTheSafeZoneResumesIt()
	{
		using var play = start(1, 28);
		play.Run("wait 3", "enter Player BackgroundTrigger_0");
		var boss = play.Find<hangarBoss>("HangarBoss");
		string door = openDoor(play);
		// Forty seconds without pickups drain the robot's energy; the boss must stop and close its
		// doors, and the door that was open plays its close animation.
		Assert.Contains("EnergyPopup/Text: OUT OF ENERGY!", play.Run("wait 40"));
		Assert.False(boss.bossActive);
		Assert.True(boss.doors_closed);
		Assert.Equal("close", play.Find<Animation>(door).playing);

		// Continue plus 4 s must bring back both the boss and the robot; openDoor then proves the
		// doors open again.
		play.Run("tap Continue", "wait 4");
		Assert.True(boss.bossActive);
		Assert.True(play.Find<charController>("Player").gameActive);
		openDoor(play);
	}

	[Fact]
	public void FullPoolsAreTriedAgainOnALaterFrame()
	{
		using var play = start(1, 28);
		play.Run("wait 3");
		var boss = play.Find<hangarBoss>("HangarBoss");
		// every phase 1 obstacle, laser pillar and crate already out, far ahead
		foreach (var o in boss.obstacles.Take(10).Concat(boss.moveObstacles).Concat(boss.crate_pickups))
		{
			// Parks the first ten obstacles, every laser pillar and every crate pickup far ahead
			// and active, so the boss finds no free pooled object to take.
			o.transform.position = new Vector3(0, 0, 1000);
			o.SetActive(true);
		}
		// The boss must cope with the full pools without throwing.
		Assert.DoesNotContain("Exception", play.Run("wait 1"));
		boss.obstacles[3].SetActive(false);
		// Freeing obstacles[3] must see it taken again within 20 × 0.25 = 5 s.
		for (int t = 0; t < 20 && !boss.obstacles[3].activeSelf; t++) play.Run("wait 0.25");
		Assert.True(boss.obstacles[3].activeSelf);
		foreach (var o in boss.obstacles) o.SetActive(false);
		// Up to 15 s for the boss to reach its moving step with the pools empty, then 2 s more
		// that must also run without an exception.
		for (int t = 0; t < 60 && boss.currentStep != "moving"; t++) play.Run("wait 0.25");
		Assert.DoesNotContain("Exception", play.Run("wait 2"));
		Assert.True(boss.bossActive);
	}

	[Fact]
	public void HauntedHouseBossContinuedInPhaseThreeResumesAtItsMoveBack()
	{
		using var play = start(3, 78);
		play.Run("wait 3", "enter Player BackgroundTrigger_0");
		var boss = play.Find<hhBoss>("HauntedBoss");
		// One door from 1050 brings the haunted house boss to 1000, where it is in phase 3.
		boss.health = 1050;
		breakDoor(play, () => boss.health);
		Assert.Equal(3, boss.boss_fase);
		Assert.Contains("EnergyPopup/Text: OUT OF ENERGY!", play.Run("wait 40"));
		play.Run("tap Continue", "wait 4");
		Assert.True(boss.bossActive);
		// After Continue the boss must resume at step 3 of its phase, in the moving step.
		Assert.Equal(3, boss.fase_step);
		Assert.Equal("moving", boss.currentStep);
	}

	[Fact]
	public void ForestAndHauntedHouseBossesAreBeaten()
	{
		foreach (var (world, level) in new[] { (2, 53), (3, 78) })
		{
			using var play = start(world, level);
			play.Run("wait 3");
			var forest = level == 53 ? play.Find<forestBossController>("ForestBoss") : null;
			var hh = level == 78 ? play.Find<hhBoss>("HauntedBoss") : null;
			// At 50 a single broken door finishes either boss; the health lambda below reads
			// whichever of the two this level has.
			if (forest != null) forest.health = 50; else hh.health = 50;
			string end = breakDoor(play, () => forest != null ? forest.health : hh.health) + play.Run("wait 3");
			Assert.Contains("COMPLETED!", end);
			Assert.True(play.Find<bossLevelController>("Level_" + level).completed);
		}
	}

	[Fact]
	public void HauntedHouseCannonBallWakesTheStatuesFromPhaseFiveAndHitsTheRobotAsABomb()
	{
		using var play = start(3, 78);
		play.Run("wait 3");
		var boss = play.Find<hhBoss>("HauntedBoss");
		var statue = play.Find<standbeeldInfo>("Statue_0");
		var kogel = GameHost.find("Body/Kogel");
		// One door from 550 gives 500, which puts this boss in phase 5.
		boss.health = 550;
		breakDoor(play, () => boss.health);
		Assert.Equal(5, boss.boss_fase);
		// Waits up to 20 s for the cannon ball to be out while the boss is in a step other than
		// moving.
		for (int t = 0; t < 80 && !(kogel.activeSelf && boss.currentStep != "moving"); t++) play.Run("wait 0.25");
		play.Run("enter Body/Kogel Statue_0", "wait 0.6");
		Assert.True(statue.active);
		Assert.True(statue.laser.activeSelf);

		var player = play.Find<charController>("Player");
		float energy = player.energy;
		// The ball hitting the robot must cost more than 0.3 energy and leave its BoxCollider
		// disabled.
		play.Run("enter Player Body/Kogel");
		Assert.True(player.energy < energy - 0.3f);
		Assert.False(kogel.GetComponent<BoxCollider>().enabled);
	}
}
