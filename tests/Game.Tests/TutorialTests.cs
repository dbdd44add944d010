/*
 * Plays the tutorial levels of world 0 and checks the step flow: the start button, targets, the
 * step-finish screen and retry. It also checks the help hint, energy and the closing bonus tally.
 * Each test opens the level list through tutorialWorld, whose saves unlock levels 1 to 3. The
 * tutorial state is read through the Tutorial object and the static gameController.ggc.
 */
using Xunit;

// The tutorial, world 0 levels 0-3 through levelContainer.loadLevel and tutController.
public class TutorialTests
{
	/// <summary>The tutorial world's level list, levels 1-3 unlocked.</summary>
	static Play tutorialWorld()
	{
		// Level 0 opens without a key, and these three keys unlock levels 1 to 3.
		var play = new Play("rdr_lvl_locked_1=1", "rdr_lvl_locked_2=1", "rdr_lvl_locked_3=1");
		play.Run("tap WorldCard_0");
		return play;
	}

	[Fact]
	public void TutorialStepRunsFromTitleToNextStep()
	{
		using var play = tutorialWorld();
		Assert.Contains("TutText/Step: THE NEXT STEPS WILL TEACH YOU HOW TO USE", play.Run("tap LevelCard_0"));
		var ui = gameController.ggc.ui;
		var player = play.Find<charController>("Player");
		play.Run("wait 3");
		// After three seconds the start button is showing, but the run begins only once it is
		// tapped.
		Assert.True(ui.startBtnObject.activeSelf);
		Assert.False(player.gameActive);
		play.Run("tap StartButton", "wait 1");
		Assert.True(player.gameActive);
		play.Run("enter Player TutTarget_1", "enter Player TutTarget_2");
		var tut = play.Find<tutController>("Tutorial");
		// Hitting two targets counts 2 and hides the first step's targets.
		Assert.Equal(2, tut.targetsHit);
		Assert.False(tut.step1_targets[0].activeSelf);
		play.Run("enter Player tutFinish", "wait 1");
		// tutFinish stops the run and shows stepContainers[6]. NextStep then moves to step 2 and
		// swaps the step containers.
		Assert.True(ui.stepContainers[6].activeSelf);
		Assert.False(player.gameActive);
		Assert.Contains("YOU WILL RECEIVE BONUS POINTS", play.Run("tap NextStep", "wait 1"));
		Assert.Equal(2, tut.currentStep);
		Assert.True(tut.step2_container.activeSelf);
		Assert.False(tut.step1_container.activeSelf);
	}

	[Fact]
	public void RetryRepeatsTheStep()
	{
		using var play = tutorialWorld();
		play.Run("tap LevelCard_0", "wait 3", "tap StartButton", "wait 1", "enter Player TutTarget_1", "enter Player tutFinish", "wait 1");
		var tut = play.Find<tutController>("Tutorial");
		var player = play.Find<charController>("Player");
		Assert.True(player.transform.position.z > 3);
		// Retry sets the step back to 1, clears the hit count and returns the player to z 0.
		play.Run("tap RetryStep", "wait 1");
		Assert.Equal(1, tut.currentStep);
		Assert.Equal(0, tut.targetsHit);
		Assert.Equal(0, player.transform.position.z);
	}

	[Fact]
	public void EnergyNeverRunsOutInLevelZeroButDoesInLevelOne()
	{
		using (var play = tutorialWorld())
		{
			play.Run("tap LevelCard_0", "wait 3", "tap StartButton", "wait 1");
			var player = play.Find<charController>("Player");
			// Two laser hits leave energy in level 0, while the same two hits fail level 1.
			play.Run("collide Player LaserPaal_1", "collide Player LaserPaal_1", "wait 0.1");
			Assert.True(player.energy > 0);
			Assert.True(player.gameActive);
			Assert.DoesNotContain("FAILED!", play.Run("wait 1.5"));
		}
		using (var play = tutorialWorld())
		{
			play.Run("tap LevelCard_1", "wait 3", "tap StartButton", "wait 1");
			Assert.Contains("UI/GameOver/State: FAILED!", play.Run("collide Player LaserPaal_1", "collide Player LaserPaal_1", "wait 1.5"));
		}
	}

	[Fact]
	public void TutHelpShowsTheHintForThePlayerOnlyAndHidesItAfterLeaving()
	{
		using var play = tutorialWorld();
		play.Run("tap LevelCard_0", "wait 3", "tap StartButton");
		var help = gameController.ggc.ui.tut_help;
		// Only the player shows the hint, and it stays for 0.5 s after the player leaves and is
		// gone by 1.1 s.
		play.Run("enter TutTarget_1 HelpTrigger");
		Assert.False(help.activeSelf);
		Assert.Contains("HOLD UP TO USE YOUR JETPACK!", play.Run("enter Player HelpTrigger"));
		Assert.True(help.activeSelf);
		play.Run("exit Player HelpTrigger", "wait 0.5");
		Assert.True(help.activeSelf);
		play.Run("wait 0.6");
		Assert.False(help.activeSelf);
	}

	[Fact]
	public void FinishingStepThreeOrALaterTutorialLevelRunsTheBonusTally()
	{
		using (var play = tutorialWorld())
		{
			play.Run("tap LevelCard_0", "wait 3");
			// Steps 1 and 2 end on the step screen. Finishing step 3 runs the time bonus tally to
			// COMPLETED! and hides the step screen.
			for (int step = 1; step <= 2; step++) play.Run("tap StartButton", "wait 1", "enter Player tutFinish", "wait 1", "tap NextStep", "wait 1");
			play.Run("tap StartButton", "wait 1");
			string tally = play.Run("enter Player tutFinish", "wait 9");
			Assert.Contains("Time Bonus!", tally);
			Assert.Contains("UI/GameOver/State: COMPLETED!", tally);
			Assert.False(gameController.ggc.ui.stepContainers[6].activeSelf);
		}
		using (var play = tutorialWorld())
		{
			play.Run("tap LevelCard_1", "wait 3", "tap StartButton", "wait 1");
			// Level 1 finishes straight into the energy tally and marks the level completed.
			Assert.Contains("% Energy left", play.Run("enter Player tutFinish", "wait 1"));
			Assert.True(gameController.ggc.levelCompleted);
		}
	}
}
