/*
 * Checks the first screens: the home screen and saved progress across a restart, and locked and
 * unlocked world and level cards. It also checks backing out of the level list and leaving a
 * paused run. Play seeds the saves and Find reads the components being compared.
 */
using Xunit;

// Launch, world select, level select and start.
public class StartTests
{
	[Fact]
	public void LaunchShowsHomeAndRestoresSavedProgress()
	{
		using var play = new Play("TOY-42_upgrades=0_0_0_0_True_0_1_1_1_1_1_1");
		Assert.Contains("UI/Home/Coins: 0", play.Run("screen"));
		// coins from the coin shop's ad (not enough coins for an upgrade), then the second robot selected
		play.Run("tap WorkshopButton", "wait 1", "tap WeaponUpgrade", "tap UpgradeButton", "tap WatchAd", "wait 2");
		play.Run("tap WorkshopButton", "wait 1", "tap NextRobot", "wait 1", "tap SelectButton");
		play.Restart();
		string screen = play.Run("screen");
		Assert.Contains("UI/Home/Coins: 250", screen);
		Assert.Equal(1, play.Find<progressController>("Progress").currentRobot);
	}

	[Fact]
	public void LockedWorldShowsStarsStillNeededAndUnlockedWorldOpensItsLevels()
	{
		using var play = new Play();
		// With no world saved as unlocked, WorldCard_1 asks for 9 more stars, while world 0 opens
		// the tutorial levels and the lb_tut board.
		Assert.Contains("COLLECT <color=\"#FF9E24FF\">9</color> MORE STARS", play.Run("tap WorldCard_1"));
		string levels = play.Run("tap WorldCard_0");
		Assert.Contains("LevelCard_0/Title: TUTORIAL 1", levels);
		Assert.Equal(0, play.Find<gameController>("GameController").currentWorld);
		Assert.Equal("lb_tut", play.Find<Leaderboards>("mh").current_leaderboard);
	}

	[Fact]
	public void BackLeavesTheLevelListAndHomeFromThePauseScreenStopsTheRun()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var ui = play.Find<uiManager>("UI");
		play.Run("tap WorldCard_1", "tap Back");
		Assert.Equal("home", ui.currentMenu);
		Assert.True(GameHost.find("WorldCard_1").activeInHierarchy);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "tap PauseButton");
		// Pausing stops time, and Home restarts it, ends the run and hides the pause screen.
		Assert.Equal(0, UnityEngine.Time.timeScale);
		play.Run("tap Home", "wait 2");
		Assert.Equal("home", ui.currentMenu);
		Assert.Equal(1, UnityEngine.Time.timeScale);
		Assert.False(play.Find<charController>("Player").gameActive);
		Assert.False(ui.pause_screen.activeSelf);
	}

	[Fact]
	public void LockedLevelShowsErrorAndUnlockedLevelStartsRunning()
	{
		using var play = new Play("rdr_world_locked_1=1");
		play.Run("tap WorldCard_1");
		// LevelCard_5 stays locked until the level before it is completed. The started level moves
		// the player more than 5 units forward in 2 s.
		Assert.Contains("COMPLETE THE PREVIOUS LEVEL", play.Run("tap LevelCard_5"));
		play.Run("tap LevelCard_4", "wait 3");
		var player = play.Find<charController>("Player");
		Assert.True(player.gameActive);
		var level = play.Find<levelController>("Level_4");
		Assert.Equal(3, level.max_coins);
		float z = player.transform.position.z;
		play.Run("wait 2");
		Assert.True(player.transform.position.z > z + 5);
		Assert.True(play.Find<gameController>("GameController").time_played >= 2);
	}
}
