/*
 * Drives whole play sessions through Play to check mission progress, the robot workshop, the
 * shop's paid unlock, coin doubling and the stats screen. Each test seeds saved progress as
 * KEY=VALUE lines, mostly built by progress. It then runs tap, wait and enter commands and checks
 * the returned screen text, component fields read through Play.Find, and the saved PlayerPrefs.
 * The world1 line opens WorldCard_1 so that LevelCard_4 can be started.
 */
using UnityEngine;
using Xunit;

// Missions, robot workshop, shop and purchases, stats.
public class ProgressTests
{
	/// <summary>
	/// Without this key WorldCard_1 stays locked and asks for more stars, so no level of world 1
	/// can start.
	/// </summary>
	const string world1 = "rdr_world_locked_1=1";
	static string progress(int coins, int mission, int missionProgress, int distance = 0, int time = 0)
	{
		// Builds the thirteen-field underscore string saved under rr_eco_mis_pg. Coins go first,
		// distance fifth, mission index sixth, mission progress seventh and time ninth, and every
		// other field is zero. For example, progress(0, 12, 48) gives
		// rr_eco_mis_pg=0_0_0_0_0_12_48_0_0_0_0_0_0.
		return "rr_eco_mis_pg=" + coins + "_0_0_0_" + distance + "_" + mission + "_" + missionProgress + "_0_" + time + "_0_0_0_0";
	}

	[Fact]
	public void MissionShownAtLevelStartCountedAndRewarded()
	{
		// Mission 12 is to collect 50 coins and 48 are already counted, so the level's two coins
		// finish it.
		using var play = new Play(world1, progress(0, 12, 48));
		play.Run("tap WorldCard_1");
		string start = play.Run("tap LevelCard_4");
		Assert.Contains("Mission/Label: COLLECT 50 COINS / <size=32><color=\"#FFB41AFF\">REWARD: 85 COINS!", start);
		Assert.Contains("MissionStatus/Label: 48 / 50", start);
		// The first coin only brings the count to 49.
		Assert.Contains("Status/Label: 49 / 50", play.Run("wait 3", "enter Player Coin"));
		Assert.Contains("MISSION COMPLETED! <size=32><COLOR=\"#FFB41AFF\"> / REWARD: +85 COINS!", play.Run("wait 3", "enter Player Coin_2"));
		var pg = play.Find<progressController>("Progress");
		Assert.Equal(13, pg.currentMission);
		// The two coins collected in the run plus the reward of 85.
		Assert.Equal(2 + 85, pg.coins);
		Assert.Contains("Mission/Label: FINISH A LEVEL WITH 60% ACCURACY", play.Run("wait 4"));
		play.Run("enter Player Finish", "wait 9", "tap HomeButton");
		Assert.Contains("UI/MissionList/Count: 14 / 100", play.Run("tap MissionsButton"));
		// Finished missions stay in the list with their title tinted A7A7A7FF; index 12 is the
		// coin mission just completed.
		Assert.Contains("A7A7A7FF", pg.missionItems[12].mission_title.text);
		Assert.Contains("COLLECT 50 COINS", pg.missionItems[12].mission_title.text);
	}

	[Fact]
	public void WorkshopBrowsesSelectsAndUpgradesARobot()
	{
		// Starts with 600 coins and a TOY-42 save line whose fifth field is True, which the shop
		// test shows marks a robot unlocked.
		using var play = new Play(progress(600, 0, 0), "TOY-42_upgrades=0_2_0_0_True_0_1_1_1_1_1_1");
		play.Run("tap WorkshopButton");
		// From the first robot, PrevRobot wraps to the last one, MGBT-1404 (Robot_4), which is
		// locked with none of its six pieces found.
		string locked = play.Run("tap PrevRobot");
		Assert.Contains("UI/Workshop/Name: MGBT-1404", locked);
		Assert.Contains("Locked/Pieces: 0 / 6", locked);
		Assert.Contains("Locked/BuyPrice: UNLOCK $5.99", locked);
		// A locked robot hides Select and the upgrade buttons, so the host refuses both taps.
		Assert.Contains("error: SelectButton is not showing", play.Run("tap SelectButton"));
		Assert.Contains("error: JetpackUpgrade is not showing", play.Run("tap JetpackUpgrade"));
		// Two steps forward go from Robot_4 to Robot_0 and then to Robot_1, TOY-42.
		play.Run("tap NextRobot", "tap NextRobot", "wait 1");
		Assert.Contains("PRICE: / <SIZE=36><color=\"#FF9E24FF\">300 coins", play.Run("tap JetpackUpgrade"));
		string upgraded = play.Run("tap UpgradeButton", "wait 2");
		Assert.Contains("Popup_0/Title: JETPACK UPGRADED!", upgraded);
		// Paying the 300-coin price leaves 300 of the 600.
		Assert.Contains("UI/Home/Coins: 300", upgraded);
		play.Run("tap WorkshopButton", "tap SelectButton");
		var toy = play.Find<robotInfo>("Robot_1");
		var player = play.Find<charController>("Player");
		Assert.Equal(1, PlayerPrefs.GetInt("rr_selected_robot"));
		// The jetpack upgrade raised the first field of the saved line from 0 to 1 and left the
		// rest as saved.
		Assert.StartsWith("1_2_0_0_True", PlayerPrefs.GetString("TOY-42_upgrades"));
		Assert.Same(toy.rb_bullets[0], player.lasers[0]);
		// Selecting TOY-42 hands its bullet objects to the player. The expected values are written
		// as 25 + 3 × 2.5 = 32.5 damage and 40 + 2 × 7.5 = 55 jetpack cost.
		Assert.Equal(25 + 3 * 2.5f, toy.rb_bullets[0].GetComponent<laserController>().damage);
		Assert.Equal(40 + 2 * 7.5f, player.jpCost);
	}

	[Fact]
	public void OnlyTheShownRobotCanBeUpgraded()
	{
		using var play = new Play(progress(1000, 0, 0));
		// Opening the weapon upgrade panel hides NextRobot, so the shown robot can't change while
		// the panel is open.
		play.Run("tap WorkshopButton", "wait 1", "tap WeaponUpgrade");
		Assert.Contains("error: NextRobot is not showing", play.Run("tap NextRobot"));
		// Switching robots after reopening the workshop leaves the panel closed. No upgrade
		// reaches Robot_1 and the 1000 coins stay untouched.
		play.Run("tap WorkshopButton", "wait 1", "tap NextRobot", "wait 1");
		Assert.Contains("error: UpgradeButton is not showing", play.Run("tap UpgradeButton"));
		Assert.Equal(0, play.Find<robotInfo>("Robot_1").weapon_level);
		Assert.Equal(1000, play.Find<progressController>("Progress").coins);
	}

	[Fact]
	public void ShopPurchaseFailsUnlessPaidAndCoinsAreCountedUp()
	{
		using var play = new Play();
		// The host only taps buttons, so the purchase handler can't be reached by tapping the
		// Progress object.
		Assert.Contains("error: Progress is not a button", play.Run("tap Progress robotBought 1"));
		play.Run("tap ShopButton", "tap Shop/Close", "wait 1", "tap WorkshopButton", "tap NextRobot");
		// With no payment prepared the purchase fails and the robot stays locked.
		string failed = play.Run("tap BuyButton");
		Assert.Contains("MessagePopup/Title: PURCHASE FAILED", failed);
		Assert.Contains("MessagePopup/Message: Payment not completed", failed);
		var toy = play.Find<robotInfo>("Robot_1");
		Assert.False(toy.unlocked);
		// Makes the next purchase succeed. The second BuyButton tap then unlocks TOY-42, marks its
		// save line True and unlocks its achievement.
		AppStore.PayNextPurchase();
		Assert.Contains("YOU HAVE UNLOCKED THE <color=\"#FF9E24FF\">MODEL TOY-42</color> ROBOT!", play.Run("tap BuyButton", "wait 1"));
		Assert.True(toy.unlocked);
		Assert.Contains("_True_", PlayerPrefs.GetString("TOY-42_upgrades"));
		Assert.Contains("cb_ach_unlock_robot_1", SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockedAchievements);
		play.Run("tap RobotUnlockPopup/Close", "wait 3");

		// With 0 coins the weapon upgrade can't be paid, which leads to the coin shop. Its ad adds
		// 250, which is shown on screen and saved as the first field of rr_eco_mis_pg.
		play.Run("tap WorkshopButton", "wait 1", "tap WeaponUpgrade", "tap UpgradeButton");
		Assert.Contains("UI/Home/Coins: 250", play.Run("tap WatchAd", "wait 2"));
		Assert.StartsWith("250_", PlayerPrefs.GetString("rr_eco_mis_pg"));
	}

	[Fact]
	public void GameOverShowsTheMissionAndDoublesTheCoinsOfTheRun()
	{
		// Mission 12 has 10 counted, and the level's two coins bring it to 12 of 50.
		using var play = new Play(world1, progress(0, 12, 10));
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "enter Player Coin", "enter Player Coin_2");
		string over = play.Run("enter Player Finish", "wait 9");
		Assert.Contains("UI/GameOver/Mission: COLLECT 50 COINS / <color=\"#A1A1A1FF\">12 / 50", over);
		// The run collected 2 coins, so doubling gives 4, and the button then hides.
		Assert.Contains("CoinsGained/Header: COINS DOUBLED!", play.Run("tap DoubleCoins", "wait 2"));
		Assert.Equal(4, play.Find<progressController>("Progress").coins);
		Assert.False(GameHost.find("DoubleCoins").activeSelf);
		play.Run("tap Restart", "wait 3", "enter Player Finish", "wait 9");
		Assert.False(GameHost.find("DoubleCoins").activeSelf);	// no coins this run
	}

	[Fact]
	public void StatsShowTheProgressAfterPlay()
	{
		// The saved distance 1500 and time 3600, plus one short run, give 1.51 KM and 01:00:0.
		// Holding x fires shots, yet accuracy reads 0%. The saved TOY-42 line counts among the two
		// robots unlocked, and mission index 5 shows as 5 completed.
		using var play = new Play(world1, progress(0, 5, 0, 1500, 3600), "TOY-42_upgrades=0_0_0_0_True_100_1_1_1_1_1_1");
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "key x down", "wait 1", "key x up", "enter Player Finish", "wait 9", "tap HomeButton", "wait 2");
		string stats = play.Run("screen", "tap StatsButton");
		Assert.Contains("Stat_0: DISTANCE RUN: / <size=40><COLOR=\"#FFB41AFF\">1.51 KM", stats);
		Assert.Contains("Stat_1: TIME PLAYED: / <size=40><COLOR=\"#FFB41AFF\">01:00:0", stats);
		Assert.Contains("Stat_2: ACCURACY: / <size=40><COLOR=\"#FFB41AFF\">0% ", stats);
		Assert.Contains("Stat_5: ROBOTS UNLOCKED: / <size=40><COLOR=\"#FFB41AFF\">2 / 5", stats);
		Assert.Contains("Stat_8: WORLDS UNLOCKED: / <size=40><COLOR=\"#FFB41AFF\">2 / 4", stats);
		Assert.Contains("Stat_10: MISSIONS COMPLETED: / <size=40><COLOR=\"#FFB41AFF\">5 / 100", stats);
		Assert.Contains("Stat_7: FAVOURITE ROBOT: / <size=40><COLOR=\"#FFB41AFF\">MODEL TOY-42", stats);
		Assert.True(play.Find<progressController>("Progress").shots_fired > 0);
	}

	[Fact]
	public void UpgradeNeedsEnoughCoinsAndStopsAtLevelFive()
	{
		using var play = new Play(progress(1000, 0, 0), "DR-01_upgrades=0_4_0_0_True_0_");
		play.Run("tap WorkshopButton", "wait 1", "tap WeaponUpgrade");
		// The last weapon level costs 1250, so 1000 coins are refused with no change to level,
		// coins or the alert.
		Assert.Contains("CoinShop/Text: NOT ENOUGH COINS!", play.Run("tap UpgradeButton"));
		var dr = play.Find<robotInfo>("Robot_0");
		var pg = play.Find<progressController>("Progress");
		Assert.Equal(4, dr.weapon_level);
		Assert.Equal(1000, pg.coins);
		Assert.False(pg.upgrade_alerts[0].activeSelf);

		play.Run("tap WatchAd", "wait 2", "tap WorkshopButton", "wait 1");
		// upgrade_alerts[0] lights only once the coins cover the upgrade. It is off at 1000, on at
		// 1250 after the ad, and off again at level 5.
		Assert.True(pg.upgrade_alerts[0].activeSelf);
		play.Run("tap WeaponUpgrade");
		string last = play.Run("tap UpgradeButton", "wait 2");
		// Level 5 is the cap: the popup says the ability is fully upgraded and the upgrade button
		// hides.
		Assert.Contains("Popup_0/Level: LVL 5", last);
		Assert.Contains("YOU HAVE FULLY UPGRADED THIS ABILITY", last);
		Assert.Equal(5, dr.weapon_level);
		// 1000 + 250 from the ad = 1250, and the last level costs 5 × 250 = 1250, which leaves 0.
		Assert.Equal(1250 - 5 * 250, pg.coins);
		Assert.False(pg.uppgrade_btn.activeSelf);
		play.Run("tap WorkshopButton", "wait 1");
		Assert.False(pg.upgrade_alerts[0].activeSelf);
	}

	[Fact]
	public void DamageResetsOnlyTheMissionsThatSaySo()
	{
		foreach (var (mission, after) in new[] { (27, 0), (12, 6) })	// 27: 25 coins without a hit; 12: 50 coins
		{
			// Each case starts at progress 5, takes one coin, then a hit from Vat. Mission 27
			// drops to 0, while mission 12 keeps 5 + 1 = 6.
			using var play = new Play(world1, progress(0, mission, 5));
			play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "enter Player Coin", "wait 3", "collide Player Vat");
			Assert.Equal(after, play.Find<progressController>("Progress").currentProgress);
		}
	}

	[Fact]
	public void MissionsStopAfterTheLast()
	{
		// the last mission: 2000 m in endless mode without a hit
		using var play = new Play(world1, "rr_eco_mis_pg=0_0_0_0_0_99_0_0_0_0_0_1_0");
		play.Run("tap Endless_1", "wait 2");
		// Moving the player forward by hand takes the endless distance past 2000 within one second
		// of play.
		play.Find<charController>("Player").transform.position = new Vector3(0, 1.2f, 2260);
		play.Run("wait 1");
		var pg = play.Find<progressController>("Progress");
		// Completing mission index 99 sets currentMission to 100, turns missions off and unlocks
		// the hundred-missions achievement.
		Assert.Contains("REWARD: +520 COINS!", pg.mission_complete_label.text);
		Assert.False(pg.missions_active);
		Assert.Equal(100, pg.currentMission);
		Assert.Contains("cb_ach_missions_100", SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockedAchievements);
		// the game over shows no mission, and the next level neither shows nor counts one
		string over = play.Run("wait 3", "enter Player " + EndlessTests.pit(play, "HangarLevels"), "wait 8");
		Assert.Contains("YOU RAN", over);
		Assert.DoesNotContain("Exception", over);
		Assert.Equal("", pg.go_mission_label.text);
		play.Run("tap HomeButton", "wait 2", "tap WorldCard_1");
		// The next level shows no mission labels, and a coin leaves currentProgress at 0.
		string next = play.Run("tap LevelCard_5", "wait 3", "enter Player Coin");
		Assert.DoesNotContain("Mission/Label", next);
		Assert.DoesNotContain("Status/Label", next);
		Assert.Equal(0, pg.currentProgress);
	}

	[Fact]
	public void AfterTheLastMissionTheListShowsAllDoneAndAFinishedLevelSavesAndUnlocks()
	{
		// Mission 100 is past the last one. The list and a finished level must still work, saving
		// a score and setting rdr_lvl_locked_5.
		using var play = new Play(world1, progress(0, 100, 0));
		string list = play.Run("tap MissionsButton");
		Assert.DoesNotContain("Exception", list);
		Assert.Contains("UI/MissionList/Count: 100 / 100", list);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		string over = play.Run("enter Player Finish", "wait 9");
		Assert.Contains("UI/GameOver/State: COMPLETED!", over);
		Assert.True(PlayerPrefs.GetInt("rdr_lvl_score_4") > 0);
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_lvl_locked_5"));
	}

	[Fact]
	public void RobotPartMissionGivesThePartInsteadOfCoins()
	{
		// Mission 59 has 99 counted, so one coin completes it, and its reward is MGBT-1404's first
		// piece instead of coins.
		using var play = new Play(world1, progress(0, 59, 99));
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		string done = play.Run("enter Player Coin", "wait 1");
		Assert.Contains("REWARD: MODEL MGBT-1404'S LEFT ARM!", done);
		Assert.Contains("YOU NEED TO FIND <color=\"#FF9E24FF\">5</color> MORE PARTS", done);
		Assert.Equal(1, play.Find<robotInfo>("Robot_4").pieces_found[0]);
		// The piece shows as the first of the six trailing fields, matching pieces_found[0], and
		// the robot stays False. The single coin is the one collected.
		Assert.Equal("0_0_0_0_False_0_1_0_0_0_0_0", PlayerPrefs.GetString("MGBT-1404_upgrades"));
		Assert.Equal(1, play.Find<progressController>("Progress").coins);
	}

	[Fact]
	public void EnergyMissionCompletesAtTheFinishOfALevel()
	{
		// Mission 76 completes at the level's finish, not during the run.
		using var play = new Play(world1, progress(0, 76, 0));
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		Assert.Contains("MISSION COMPLETED!", play.Run("enter Player Finish", "wait 1"));
		Assert.Equal(77, play.Find<progressController>("Progress").currentMission);
	}
}
