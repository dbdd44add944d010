/*
 * Plays endless mode through Play sessions started with saved entries that unlock the hangar, the
 * forest and endless mode. active lists which sectors of a set are showing, and pit presses Space
 * to spawn sectors until one with a Pit child is showing. The tests check the spawn positions and
 * the sector bonus with its cooldown, and the game-over tally with its leaderboard submission and
 * restart. They also check the unlock popups, the mix and single-world modes, and that endless
 * runs leave level counters alone. The last ones cover the skill range on small sector sets and
 * the distance mission and tier achievements.
 */
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

// Endless mode.
public class EndlessTests
{
	/// <summary>
	/// Internal so other test classes can reuse them; LevelTests passes EndlessUnlocked when it
	/// starts a session.
	/// </summary>
	internal const string HangarUnlocked = "rdr_world_locked_1=1", ForestUnlocked = "rdr_world_locked_2=1", EndlessUnlocked = "rr_eco_mis_pg=0_0_0_0_0_0_0_0_0_0_0_1_0";

	/// <summary>
	/// Gives the indexes of the set's active sectors in ascending order, or an empty array when
	/// none is showing.
	/// </summary>
	static int[] active(Play play, string set) { var el = play.Find<elController>(set); return Enumerable.Range(0, el.sectors.Length).Where(i => el.sectors[i].activeSelf).ToArray(); }

	/// <summary>Spawns sectors with the Space key until one with a pit is showing; its path.</summary>
	internal static string pit(Play play, string set)
	{
		var el = play.Find<elController>(set);
		for (int n = 0; n < 40; n++)
		{
			// The FirstOrDefault overload with -1 as its default separates "no pit" from sector 0;
			// only active sectors are searched, lowest index first.
			int i = active(play, set).FirstOrDefault(k => el.sectors[k].transform.Find("Pit") != null, -1);
			if (i >= 0) return set + "/Sector_" + i + "/Pit";
			play.Run("key space down", "key space up");
		}
		// Returns null after 40 Space presses without a pit showing.
		return null;
	}

	[Fact]
	public void EndlessSpawnsSectorsAheadGivesTheirBonusAndAfterDeathTalliesSubmitsAndRestarts()
	{
		// Without the endless entry the button isn't showing, and Run reports that as error text
		// in its output instead of throwing.
		using (var locked = new Play(HangarUnlocked)) Assert.Contains("error: EndlessButtons/Endless_1 is not showing", locked.Run("tap EndlessButtons/Endless_1"));
		using var play = new Play(HangarUnlocked, EndlessUnlocked);
		Assert.Contains("LOADING ENDLESS MODE...", play.Run("tap Endless_1"));
		Assert.Contains("UI/Game/MetersUI/Meters:", play.Run("wait 2"));
		var elc = play.Find<endlessController>("EndlessLevels");
		var gc = play.Find<gameController>("GameController");
		var hangar = play.Find<elController>("HangarLevels");
		// A new run starts with three sectors 50 apart, at z 0, 50 and 100.
		Assert.Equal(new[] { 0f, 50f, 100f }, active(play, "HangarLevels").Select(i => hangar.sectors[i].transform.position.z).OrderBy(z => z));

		play.Run("enter Player EnterSector");
		// Entering the first sector moves the sector collider to z 25 and spawns a fourth sector.
		Assert.Equal(25, elc.sectorCollider.position.z);
		Assert.Equal(4, active(play, "HangarLevels").Length);
		// Leaving the first queued sector adds the first sector bonus of 25.
		Assert.Contains("UI/Game/Score: 25", play.Run("enter Player HangarLevels/Sector_" + hangar.sectors_queue[0] + "/ExitSector"));

		string end = play.Run("enter Player " + pit(play, "HangarLevels"), "wait 6");
		Assert.Matches(@"UI/GameOver/State: YOU RAN \d+m!", end);
		Assert.Contains(gc.meters_run.ToString("n0") + "m ran!", gc.el_bonus_labels[0].text);
		// Worked case: a score of 25 plus, say, 60 m ran gives 85.
		Assert.Contains("UI/GameOver/Score: " + (25 + (int)gc.meters_run), end);	// under 100 m the distance counts once
		// The leaderboard receives the whole meters ran, not the score.
		Assert.Equal((int)gc.meters_run, Singleton<GooglePlayManager>.Instance.GetLeaderBoard("ENDLESS_HANGAR_LEADERBOARD_ID").GetScoreByPlayerId(GooglePlayManager.LocalPlayerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);

		play.Run("tap Restart", "wait 1");
		Assert.True(play.Find<charController>("Player").gameActive);
		Assert.False(gc.endlessStats.activeSelf);
		Assert.True(gc.meters_run < 10);
		// After a restart the next spawn point is 150, the slot after the three starting sectors
		// at 0, 50 and 100, and the passed count is back at 0.
		Assert.Equal(150, elc.spawnPoint);
		Assert.Equal(0, elc.sectors_passed);
	}

	[Fact]
	public void EndlessUnlocksAfterTheHangarPopupAndStartsOnlyUnlockedWorlds()
	{
		// nine tutorial stars: the next game over unlocks the hangar, and closing its popup endless mode
		using var play = new Play("rdr_lvl_locked_1=1", "rdr_lvl_stars_0=3", "rdr_lvl_stars_2=3", "rdr_lvl_stars_3=3");
		play.Run("tap WorldCard_0", "tap LevelCard_1", "wait 3", "tap StartButton", "wait 1", "enter Player tutFinish");
		Assert.Contains("UnlockPopup/Title: YOU HAVE UNLOCKED A NEW WORLD!", play.Run("wait 9"));
		// The endless button stays hidden while the world unlock popup is still open.
		Assert.Contains("error: Endless_1 is not showing", play.Run("tap Endless_1"));
		Assert.Contains("UnlockPopup/Title: YOU HAVE UNLOCKED A NEW GAME MODE!", play.Run("tap UnlockPopup/Close", "wait 1"));
		// After the second popup the saved mission string ends as EndlessUnlocked does.
		Assert.EndsWith("_1_0", PlayerPrefs.GetString("rr_eco_mis_pg"));
		play.Run("tap UnlockPopup/Close", "wait 1", "tap HomeButton", "wait 2");
		Assert.Contains("YOU HAVEN'T UNLOCKED THIS WORLD YET.", play.Run("tap Endless_2"));
		// Tapping a locked world's endless button shows the message and leaves the home menu in
		// place.
		Assert.Equal("home", play.Find<uiManager>("UI").currentMenu);
		Assert.Contains("LOADING ENDLESS MODE...", play.Run("tap Endless_1"));
	}

	[Fact]
	public void SectorBonusGrowsWithTheSectorsPassedButHasAFiveSecondCooldown()
	{
		using var play = new Play(HangarUnlocked, EndlessUnlocked);
		play.Run("tap Endless_1", "wait 2", "enter Player EnterSector");
		var hangar = play.Find<elController>("HangarLevels");
		string exit0 = "enter Player HangarLevels/Sector_" + hangar.sectors_queue[0] + "/ExitSector", exit1 = "enter Player HangarLevels/Sector_" + hangar.sectors_queue[1] + "/ExitSector";
		Assert.Contains("Sector Passed! / +25", play.Run(exit0));
		// Leaving a second sector at once gives no bonus because of the cooldown, and the start
		// platform is still there.
		Assert.DoesNotContain("Sector Passed!", play.Run(exit1));
		Assert.True(GameHost.find("EndlessLevels/StartPlatform_0").activeSelf);
		// After 5 s the bonus has grown with two sectors passed to 50, so the score is 25 + 50 =
		// 75, and the start platform is gone.
		Assert.Contains("Sector Passed! / +50", play.Run("wait 5", exit1));
		Assert.Equal(75, play.Find<gameController>("GameController").score);
		Assert.False(GameHost.find("EndlessLevels/StartPlatform_0").activeSelf);
	}

	[Fact]
	public void MixSpawnsOnlyUnlockedWorldsAndOneWorldOnlyItsOwnSectorsCleaningTheOldOnes()
	{
		using var play = new Play(HangarUnlocked, ForestUnlocked, EndlessUnlocked);
		// Endless_0 is the mix: after 40 spawns both unlocked worlds have sectors showing and the
		// locked haunted house has none.
		play.Run("tap Endless_0", "wait 2");
		for (int i = 0; i < 40; i++) play.Run("key space down", "key space up");
		Assert.NotEmpty(active(play, "HangarLevels"));
		Assert.NotEmpty(active(play, "ForestLevels"));
		Assert.Empty(active(play, "HauntedLevels"));
		Assert.Equal("lb_endless", play.Find<Leaderboards>("mh").current_leaderboard);

		play.Run("enter Player " + pit(play, "HangarLevels"), "wait 6", "tap HomeButton", "wait 2", "tap Endless_2", "wait 2");
		// A forest run after the hangar one leaves no hangar sectors and starts with the three
		// forest sectors.
		Assert.Empty(active(play, "HangarLevels"));
		Assert.Equal(3, active(play, "ForestLevels").Length);
		for (int i = 0; i < 8; i++) play.Run("key space down", "key space up");
		var forest = play.Find<elController>("ForestLevels");
		float last = play.Find<endlessController>("EndlessLevels").spawnPoint - 50;
		// After eight spawns only four forest sectors stay, 50 apart, the newest one 50 behind
		// spawnPoint, the slot for the next sector; with spawnPoint 600, they sit at 400, 450, 500
		// and 550.
		Assert.Equal(new[] { last - 150, last - 100, last - 50, last }, active(play, "ForestLevels").Select(i => forest.sectors[i].transform.position.z).OrderBy(z => z));
		// The backgrounds follow the sectors: four showing, counting normal and special ones.
		Assert.Equal(4, forest.backgrounds.Count(b => b.activeSelf) + forest.special_bg.Count(b => b.activeSelf));
		Assert.True(GameHost.find("EndlessLevels/StartPlatform_1").activeSelf);
		Assert.Equal("forest", play.Find<gameController>("GameController").currentLight);
		Assert.Equal("lb_endless_forest", play.Find<Leaderboards>("mh").current_leaderboard);
	}

	[Fact]
	public void EndlessRunAfterAWorldLevelAddsOnlyItsOwnCountsToTheTotals()
	{
		using var play = new Play(HangarUnlocked, EndlessUnlocked);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		for (int i = 0; i < 3; i++) play.Run("wait 0.2", "tap ShootButton down", "tap ShootButton up", "collide Laser Crate");
		play.Run("enter Player Finish", "wait 10", "tap HomeButton", "wait 2");
		var pg = play.Find<progressController>("Progress");
		// Three laser hits on the level's crate count as one crate destroyed.
		Assert.Equal(1, pg.crates_destroyed);
		play.Run("tap Endless_1", "wait 2");
		play.Run("enter Player " + pit(play, "HangarLevels"), "wait 6");
		// The endless game over must not add the level's crate to the total again.
		Assert.Equal(1, pg.crates_destroyed);
	}

	[Fact]
	public void SkillRangeBeyondASmallSetPicksWithinTheSet()
	{
		using var play = new Play(HangarUnlocked, EndlessUnlocked);
		play.Run("tap Endless_1", "wait 2");
		var hangar = play.Find<elController>("HangarLevels");
		hangar.sectors = hangar.sectors.Take(12).ToArray();	// a set of twelve sectors
		play.Find<endlessController>("EndlessLevels").sectors_passed = 20;	// skill range 25
		// Ten spawns must not throw with the range beyond the set, and the set still keeps four
		// sectors showing.
		for (int i = 0; i < 10; i++) Assert.DoesNotContain("Exception", play.Run("key space down", "key space up"));
		Assert.Equal(4, active(play, "HangarLevels").Length);
	}

	[Fact]
	public void DistanceMissionAndTierAchievementsCompleteAtTheirThresholds()
	{
		using var play = new Play(HangarUnlocked, "rr_eco_mis_pg=0_0_0_0_0_18_0_0_0_0_0_1_0");	// endless unlocked, mission 18: run 500 m
		play.Run("tap Endless_1", "wait 2");
		var player = play.Find<charController>("Player");
		var pg = play.Find<progressController>("Progress");
		var achievements = Singleton<GooglePlayManager>.Instance.UnlockedAchievements;
		// Moves the robot directly instead of running; the 0.5 s waits let the distance checks
		// pass.
		player.transform.position = new Vector3(0, 1.2f, 490);
		play.Run("wait 0.5");
		Assert.Equal(18, pg.currentMission);
		player.transform.position = new Vector3(0, 1.2f, 749.5f);
		Assert.Contains("MISSION COMPLETED!", play.Run("wait 0.5"));
		Assert.Equal(19, pg.currentMission);
		// The first endless tier is unlocked at this distance but not the second, which needs the
		// robot at z 1499.5.
		Assert.Contains("cb_ach_endless_tier_1", achievements);
		Assert.DoesNotContain("cb_ach_endless_tier_2", achievements);
		player.transform.position = new Vector3(0, 1.2f, 1499.5f);
		play.Run("wait 1");
		Assert.Contains("cb_ach_endless_tier_2", achievements);
	}
}
