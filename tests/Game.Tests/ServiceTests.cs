/*
 * Checks what the game sends to the leaderboard, achievement, analytics, notification, recording
 * and share services. It also checks how the game handles focus changes, pausing, sound, camera
 * shake and debug keys. Each test starts Play on a fresh device and drives the scene with
 * commands. It then reads back the services' static records, such as GameAnalytics.Events,
 * ShareSheet.Shared and ScreenCapture.Captured, or the scene's components. The tests under the
 * rules heading check when these services are skipped.
 */
using System.Linq;
using GameAnalyticsSDK;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

// Leaderboards and achievements, analytics, notifications, focus and pause, sound, effects, share and record.
public class ServiceTests
{
	/// <summary>
	/// Counts the scene's objects named TempAudio, which one-off effects play through; zero means
	/// all of them have finished and been removed.
	/// </summary>
	static int tempAudio() { return Engine.All.Count(g => g.name == "TempAudio"); }

	[Fact]
	public void LevelScoreIsSubmittedAndItsRankShowsOnTheWorldCard()
	{
		using var play = new Play("rdr_world_locked_1=1", EndlessTests.EndlessUnlocked);
		// With no cancelled sign-in saved, the game connects on launch.
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "enter Player Finish", "wait 10");
		int score = play.Find<gameController>("GameController").score;
		var board = Singleton<GooglePlayManager>.Instance.GetLeaderBoard("HANGAR_LEADERBOARD_ID");
		// The finished level's score is the local player's all-time global score on the hangar
		// board.
		Assert.Equal(score, board.GetScoreByPlayerId(GooglePlayManager.LocalPlayerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
		play.Run("tap LeaderboardsButton");
		Assert.Equal(1, Singleton<GooglePlayManager>.Instance.LeaderBoardsUIShownCount);
		// The leaderboard tap stores rank 1 under the world's name, and after a restart the world
		// card shows it as 1st.
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_worldrank_HANGAR"));
		play.Restart();
		Assert.Contains("WorldCard_1/Unlocked/Rank: WORLD RANK : 1st!", play.Run("screen"));

		// started on the service still signed in: an endless run, then every board's rank is stored
		play.Run("tap Endless_1", "wait 2");
		play.Run("enter Player " + EndlessTests.pit(play, "HangarLevels"), "wait 6");
		// Clearing the stored level rank shows that the tap after an endless run refills both the
		// endless rank and the level rank.
		PlayerPrefs.SetInt("rdr_worldrank_HANGAR", 0);
		Assert.DoesNotContain("Exception", play.Run("tap LeaderboardsButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_endless_worldrank_HANGAR"));
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_worldrank_HANGAR"));
	}

	[Fact]
	public void LevelStartCompleteAndFailReachAnalytics()
	{
		using var play = new Play("rdr_world_locked_1=1");
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "enter Player Finish", "wait 10");
		int score = play.Find<gameController>("GameController").score;
		// LevelCard_4 and LevelCard_5 are reported as 2-1 and 2-2. A completion appends the score,
		// and this run also sends Design:Flawless.
		Assert.Contains("Progression:Start:World Mode:2-1", GameAnalytics.Events);
		Assert.Contains("Progression:Complete:World Mode:2-1:" + score, GameAnalytics.Events);
		Assert.Contains("Design:Flawless", GameAnalytics.Events);
		// Two deaths one second apart fail the second level.
		play.Run("tap HomeButton", "wait 2", "tap WorldCard_1", "tap LevelCard_5", "wait 3", "enter Player Death", "wait 1", "enter Player Death", "wait 10");
		Assert.Contains("Progression:Fail:World Mode:2-2", GameAnalytics.Events);
	}

	[Fact]
	public void LaunchCancelsPendingNotificationsAndGrantedPermissionSchedulesTheFreeGift()
	{
		using var play = new Play();
		var device = Singleton<AndroidNotificationManager>.Instance;
		// A notification left from an earlier launch is cancelled when the game starts again.
		device.ScheduleLocalNotification(new AndroidNotificationBuilder(1, "old", "old", 60));
		play.Restart();
		Assert.Empty(device.ScheduledNotifications);

		var ui = play.Find<uiManager>("UI");
		// The first activation shows the crate scene, and closing it asks for notification
		// permission. Nothing is scheduled until Yes is tapped, which saves yes and schedules a
		// single free-gift notification.
		play.Run("focus activate");
		Assert.True(ui.crate_scene.activeSelf);
		play.Run("tap CrateScene/Close", "wait 1");
		Assert.True(ui.notification_popup.activeSelf);
		Assert.False(ui.first_gift);
		Assert.Empty(device.ScheduledNotifications);
		Assert.Contains("notification set!", play.Run("tap Yes"));
		Assert.Equal("yes", PlayerPrefs.GetString("cbs_set_notification"));
		var gift = Assert.Single(device.ScheduledNotifications);
		Assert.Equal(("Free gift ready!", 21600), (gift.Title, gift.Time));
	}

	[Fact]
	public void FocusPausesRecordingAndTheRunningGameAndThePauseButtonResumes()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var ui = play.Find<uiManager>("UI");
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		// Set active by hand so that the test can see focus loss hide it.
		ui.hitarea.SetActive(true);
		// Losing focus pauses recording and hides the hit area. The pause screen appears only when
		// focus returns, and time stays stopped until PauseButton resumes.
		play.Run("focus false");
		Assert.True(Everyplay.IsPaused());
		Assert.False(ui.hitarea.activeSelf);
		Assert.False(ui.pause_screen.activeSelf);
		play.Run("focus true");
		Assert.False(Everyplay.IsPaused());
		Assert.True(ui.pause_screen.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		play.Run("tap PauseButton");
		Assert.False(ui.pause_screen.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EffectsPlayThroughTemporarySourcesAndLoopsFadeInAndOut()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var sound = play.Find<soundManager>("SoundManager");
		Assert.True(sound.MusicAudioSource.isPlaying);
		// Compared to three decimal places.
		Assert.Equal(1f, sound.MusicAudioSource.volume, 3);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		Assert.True(sound.run_loop.isPlaying);
		play.Run("key up down");
		Assert.True(tempAudio() > 0);
		// After 0.4 s of holding up, the jetpack loop has faded in to full volume. It has faded
		// out and stopped 0.5 s after release, and a second later no temporary sources remain.
		play.Run("wait 0.4");
		Assert.True(sound.jp_loop.isPlaying);
		Assert.Equal(1f, sound.jp_loop.volume, 3);
		play.Run("key up up", "wait 0.5");
		Assert.False(sound.jp_loop.isPlaying);
		Assert.Equal(0f, sound.jp_loop.volume, 3);
		play.Run("wait 1");
		Assert.Equal(0, tempAudio());
	}

	[Fact]
	public void ShakeFloatingScoresAndDebugKeys()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var gc = play.Find<gameController>("GameController");
		var cam = play.Find<Transform>("MainCamera");
		Vector3 rest = cam.localPosition;
		// The PostProcessing tap turns the camera's post-processing off.
		play.Run("tap PostProcessing");
		Assert.False(play.Find<UnityEngine.PostProcessing.PostProcessingBehaviour>("MainCamera").enabled);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		play.Run("enter Player Bomb");
		// The bomb shakes the camera, which is back at rest within half a second.
		Assert.NotEqual(rest, cam.localPosition);
		play.Run("wait 0.5");
		Assert.Equal(rest, cam.localPosition);
		Assert.Matches("FloatingText_\\d/Label: \\d+% Energy left / \\+", play.Run("enter Player Finish"));
		// Together the s and z debug keys give one captured screenshot and robot index 1, and d
		// pauses with time stopped.
		play.Run("key s down", "key s up", "key z down", "key z up", "wait 1");
		Assert.Single(ScreenCapture.Captured);
		Assert.Equal(1, play.Find<progressController>("Progress").currentRobot);
		play.Run("key d down", "key d up");
		Assert.True(gc.paused);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void RecordingStartsAtTheLevelStartAndTheFinishScreenshotIsShared()
	{
		using var play = new Play("rdr_world_locked_1=1");
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3");
		Assert.True(Everyplay.IsRecording());
		var player = play.Find<charController>("Player");
		var placeholder = player.media_image;
		// The finish replaces the player's placeholder image, and sharing passes that same image
		// object.
		play.Run("enter Player Finish", "wait 10");
		Assert.NotSame(placeholder, player.media_image);
		Assert.Contains("Shared image", play.Run("tap ShareButton"));
		Assert.Same(player.media_image, Assert.Single(ShareSheet.Shared));
	}

	// rules

	[Fact]
	public void SignInAndReconnectOnlyWhenSignInWasNotCancelled()
	{
		// While the sign-in is saved as canceled, no connection is made, even when focus returns.
		// Once it reads signed_in, the next focus connects and sets the player id.
		using var play = new Play("cb_user_signin_canceled=canceled", "rdr_world_locked_1=1");
		Assert.Equal(GPConnectionState.STATE_UNCONFIGURED, GooglePlayConnection.State);
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "focus false", "focus true");
		Assert.Equal(GPConnectionState.STATE_UNCONFIGURED, GooglePlayConnection.State);
		PlayerPrefs.SetString("cb_user_signin_canceled", "signed_in");
		play.Run("focus false", "focus true");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
		Assert.NotNull(play.Find<Leaderboards>("mh").player_id);
	}

	[Fact]
	public void NoSoundAtAllWhenEffectsAreOff()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var sound = play.Find<soundManager>("SoundManager");
		// With effects turned off, neither one-off effects nor the two loops play.
		play.Find<uiManager>("UI").sfx_enabled = false;
		play.Run("tap ShopButton", "tap Shop/Close", "tap WorldCard_1", "tap LevelCard_4", "wait 3", "key up down", "key x down", "key x up", "wait 0.5");
		Assert.Equal(0, tempAudio());
		Assert.False(sound.jp_loop.isPlaying);
		Assert.False(sound.run_loop.isPlaying);
	}

	[Fact]
	public void FocusRegainedPausesOnlyAPauseAllowedRunningGame()
	{
		using var play = new Play("rdr_world_locked_1=1");
		var ui = play.Find<uiManager>("UI");
		play.Run("focus false", "focus true");
		Assert.False(ui.pause_screen.activeSelf);
		// Focus returns on the home screen, during the three-second start while allowPause is
		// false, and after the finish, and none of these opens the pause screen.
		play.Run("tap WorldCard_1", "tap LevelCard_4", "focus false", "focus true");
		Assert.False(play.Find<NativeEvents>("mh").allowPause);
		Assert.False(ui.pause_screen.activeSelf);
		play.Run("wait 3", "enter Player Finish", "focus false", "focus true");
		Assert.False(ui.pause_screen.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RankIsStoredPerWorldAndShownWithItsSuffixOnlyAfterACompletedLevel()
	{
		// Ranks saved under each world's name get their suffix, so 2 shows 2nd and 13 shows 13th.
		using var play = new Play("rdr_world_locked_1=1", "rdr_worldrank_FOREST=2", "rdr_worldrank_HAUNTED HOUSE=13");
		Assert.Equal("WORLD RANK : 2nd!", play.Find<worldInfo>("WorldCard_2").world_rank_txt.text);
		Assert.Equal("WORLD RANK : 13th!", play.Find<worldInfo>("WorldCard_3").world_rank_txt.text);
		// After a failed level the leaderboard tap loads no board and stores no rank.
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "enter Player Death", "wait 1", "enter Player Death", "wait 10", "tap LeaderboardsButton");
		Assert.Null(Singleton<GooglePlayManager>.Instance.GetLeaderBoard("HANGAR_LEADERBOARD_ID"));
		Assert.False(PlayerPrefs.HasKey("rdr_worldrank_HANGAR"));
	}

	[Fact]
	public void NoRecordingWhenNotAllowed()
	{
		using var play = new Play("rdr_world_locked_1=1");
		play.Find<uiManager>("UI").allow_recording = false;	// a build whose scene holds recording off
		// With recording off, returning focus neither starts nor resumes recording.
		play.Run("tap WorldCard_1", "tap LevelCard_4", "wait 3", "focus true");
		Assert.False(Everyplay.IsRecording());
		Assert.False(Everyplay.IsPaused());
	}
}
