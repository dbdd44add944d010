using UnityEngine;
using Xunit;

// J13-J16: missions, robot workshop, shop and purchases, stats.
public class ProgressTests
{
	const string world1 = "rdr_world_locked_1=1";
	static string progress(int coins, int mission, int missionProgress, int distance = 0, int time = 0)
	{
		return "rr_eco_mis_pg=" + coins + "_0_0_0_" + distance + "_" + mission + "_" + missionProgress + "_0_" + time + "_0_0_0_0";
	}

	[Fact]
	public void MissionShownAtLevelStartCountedAndRewarded()
	{
		using var play = new Play(progress(0, 12, 48));
		play.Run("tap WorldCard_0 loadLevels");
		string start = play.Run("tap LevelCard_0 playLevel");
		Assert.Contains("Mission/Label: COLLECT 50 COINS / <size=32><color=\"#FFB41AFF\">REWARD: 85 COINS!", start);
		Assert.Contains("MissionStatus/Label: 48 / 50", start);
		Assert.Contains("Status/Label: 49 / 50", play.Run("wait 3", "enter Player Coin"));
		Assert.Contains("MISSION COMPLETED! <size=32><COLOR=\"#FFB41AFF\"> / REWARD: +85 COINS!", play.Run("wait 3", "enter Player Coin_2"));
		var pg = play.Find<progressController>("Progress");
		Assert.Equal(13, pg.currentMission);
		Assert.Equal(2 + 85, pg.coins);
		Assert.Contains("Mission/Label: FINISH A LEVEL WITH 60% ACCURACY", play.Run("wait 4"));
		Assert.Contains("UI/MissionList/Count: 14 / 100", play.Run("tap Progress createMissionUI"));
		Assert.Contains("A7A7A7FF", pg.missionItems[12].mission_title.text);
		Assert.Contains("COLLECT 50 COINS", pg.missionItems[12].mission_title.text);
	}

	[Fact]
	public void WorkshopBrowsesSelectsAndUpgradesARobot()
	{
		using var play = new Play(progress(600, 0, 0), "TOY-42_upgrades=0_2_0_0_True_0_1_1_1_1_1_1");
		play.Run("tap Progress showRobotSelect");
		string locked = play.Run("tap Progress changeRobot prev");
		Assert.Contains("UI/Workshop/Name: MGBT-1404", locked);
		Assert.Contains("Locked/Pieces: 0 / 6", locked);
		Assert.Contains("Locked/BuyPrice: UNLOCK $5.99", locked);
		play.Run("tap Progress changeRobot next", "tap Progress changeRobot next", "wait 1");
		Assert.Contains("PRICE: / <SIZE=36><color=\"#FF9E24FF\">300 coins", play.Run("tap Progress showUpgrade jetpack"));
		string upgraded = play.Run("tap Progress upgradePowerup", "wait 2");
		Assert.Contains("Popup_0/Title: JETPACK UPGRADED!", upgraded);
		Assert.Contains("UI/Home/Coins: 300", upgraded);
		play.Run("tap Progress showRobotSelect", "tap Progress selectRobot");
		var toy = play.Find<robotInfo>("Robot_1");
		var player = play.Find<charController>("Player");
		Assert.Equal(1, PlayerPrefs.GetInt("rr_selected_robot"));
		Assert.StartsWith("1_2_0_0_True", PlayerPrefs.GetString("TOY-42_upgrades"));
		Assert.Same(toy.rb_bullets[0], player.lasers[0]);
		Assert.Equal(25 + 3 * 2.5f, toy.rb_bullets[0].GetComponent<laserController>().damage);
		Assert.Equal(40 + 2 * 7.5f, player.jpCost);
	}

	[Fact]
	public void ShopPurchaseFailsUnlessPaidAndCoinsAreCountedUp()
	{
		using var play = new Play();
		play.Run("tap Progress showShop", "tap Progress showRobotSelect", "tap Progress changeRobot next");
		string failed = play.Run("tap Progress buyRobot");
		Assert.Contains("MessagePopup/Title: PURCHASE FAILED", failed);
		Assert.Contains("MessagePopup/Message: Payment not completed", failed);
		var toy = play.Find<robotInfo>("Robot_1");
		Assert.False(toy.unlocked);
		AppStore.PayNextPurchase();
		Assert.Contains("YOU HAVE UNLOCKED THE <color=\"#FF9E24FF\">MODEL TOY-42</color> ROBOT!", play.Run("tap Progress buyRobot", "wait 1"));
		Assert.True(toy.unlocked);
		Assert.Contains("_True_", PlayerPrefs.GetString("TOY-42_upgrades"));
		play.Run("tap Progress closeRobotUnlockPopup", "wait 3");

		Assert.Contains("UI/Home/Coins: 1,000", play.Run("tap Progress buyCoins 1000", "wait 2"));
		Assert.Contains("UI/Home/Coins: 1,250", play.Run("tap Progress watchAdCoins", "wait 2"));
		play.Find<gameController>("GameController").gameCoins = 40;
		Assert.Contains("CoinsGained/Header: COINS DOUBLED!", play.Run("tap Progress doubleCoins"));
		play.Run("wait 2");
		Assert.Equal(1290, play.Find<progressController>("Progress").coins);
		Assert.StartsWith("1290_", PlayerPrefs.GetString("rr_eco_mis_pg"));
	}

	[Fact]
	public void StatsShowTheProgressAfterPlay()
	{
		using var play = new Play(world1, progress(0, 5, 0, 1500, 3600), "TOY-42_upgrades=0_0_0_0_True_100_1_1_1_1_1_1");
		play.Run("tap WorldCard_1 loadLevels", "tap LevelCard_4 playLevel", "wait 3", "key x down", "wait 1", "key x up", "enter Player Finish", "wait 9");
		string stats = play.Run("tap UI goHome", "tap Progress loadProgress", "tap Progress showStatsRobot");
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
		play.Run("tap Progress showRobotSelect", "wait 1", "tap Progress showUpgrade weapon");
		Assert.Contains("CoinShop/Text: NOT ENOUGH COINS!", play.Run("tap Progress upgradePowerup"));
		var dr = play.Find<robotInfo>("Robot_0");
		var pg = play.Find<progressController>("Progress");
		Assert.Equal(4, dr.weapon_level);
		Assert.Equal(1000, pg.coins);
		Assert.False(pg.upgrade_alerts[0].activeSelf);

		play.Run("tap Progress buyCoins 1000", "wait 2", "tap Progress showRobotSelect", "wait 1");
		Assert.True(pg.upgrade_alerts[0].activeSelf);
		play.Run("tap Progress showUpgrade weapon");
		string last = play.Run("tap Progress upgradePowerup", "wait 2");
		Assert.Contains("Popup_0/Level: LVL 5", last);
		Assert.Contains("YOU HAVE FULLY UPGRADED THIS ABILITY", last);
		Assert.Equal(5, dr.weapon_level);
		Assert.Equal(2000 - 5 * 250, pg.coins);
		Assert.False(pg.uppgrade_btn.activeSelf);
		play.Run("tap Progress showRobotSelect", "wait 1");
		Assert.False(pg.upgrade_alerts[0].activeSelf);
	}

	[Fact]
	public void DamageResetsOnlyTheMissionsThatSaySo()
	{
		using var play = new Play(world1, progress(0, 27, 5));
		play.Run("tap WorldCard_1 loadLevels", "tap LevelCard_4 playLevel", "wait 3");
		Assert.Contains("Status/Label: 6 / 25", play.Run("enter Player Coin"));
		Assert.Contains("Status/Label: 0 / 25", play.Run("wait 3", "tap Player adjustHealth 0.1 left"));
		var pg = play.Find<progressController>("Progress");
		Assert.Equal(0, pg.currentProgress);
		pg.currentMission = 12;
		pg.currentProgress = 5;
		play.Run("wait 3", "tap Player adjustHealth 0.1 left");
		Assert.Equal(5, pg.currentProgress);
	}

	[Fact]
	public void MissionsStopAfterTheLast()
	{
		using var play = new Play(progress(0, 99, 0));
		play.Run("tap Progress showMissionComplete", "wait 1");
		var pg = play.Find<progressController>("Progress");
		Assert.Contains("REWARD: +520 COINS!", pg.mission_complete_label.text);
		Assert.False(pg.missions_active);
		Assert.Equal(100, pg.currentMission);
		Assert.Contains("cb_ach_missions_100", SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockedAchievements);
		play.Run("tap WorldCard_0 loadLevels");
		Assert.DoesNotContain("Mission/Label", play.Run("tap LevelCard_0 playLevel"));
		play.Run("tap Progress showMissionStatus");
		Assert.Equal(0, pg.currentProgress);
	}

	[Fact]
	public void RobotPartMissionGivesThePartInsteadOfCoins()
	{
		using var play = new Play(world1, progress(0, 59, 99));
		play.Run("tap WorldCard_1 loadLevels", "tap LevelCard_4 playLevel", "wait 3");
		string done = play.Run("enter Player Coin", "wait 1");
		Assert.Contains("REWARD: MODEL MGBT-1404'S LEFT ARM!", done);
		Assert.Contains("YOU NEED TO FIND <color=\"#FF9E24FF\">5</color> MORE PARTS", done);
		Assert.Equal(1, play.Find<robotInfo>("Robot_4").pieces_found[0]);
		Assert.Equal("0_0_0_0_False_0_1_0_0_0_0_0", PlayerPrefs.GetString("MGBT-1404_upgrades"));
		Assert.Equal(1, play.Find<progressController>("Progress").coins);
	}

	[Fact]
	public void EnergyMissionCompletesAtTheFinishOfALevel()
	{
		using var play = new Play(world1, progress(0, 76, 0));
		play.Run("tap WorldCard_1 loadLevels", "tap LevelCard_4 playLevel", "wait 3");
		Assert.Contains("MISSION COMPLETED!", play.Run("enter Player Finish", "wait 1"));
		Assert.Equal(77, play.Find<progressController>("Progress").currentMission);
	}
}
