/*
 * Plays single levels through Play sessions that start with all three worlds unlocked. start adds
 * any extra saved entries, taps the world and level cards and waits 3 s for the camera intro. shot
 * waits 0.2 s, presses and releases the shoot button and then runs the given contact command. The
 * tests cover steering, jetpack, sliding and shooting, and pickups and the counters they change.
 * They also cover breakables and turrets, finishing, failing, restarting and continuing from a
 * safe zone, world unlocking by stars, trap switches, the catapult and the shield.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Robot controls, pickups, targets and breakables, enemies and hazards, finishing and failing a level.
public class LevelTests
{
	static readonly string[] allWorlds = { "rdr_world_locked_1=1", "rdr_world_locked_2=1", "rdr_world_locked_3=1" };

	/// <summary>Starts a level (first of its world, or unlocked by the saved progress) and runs the camera intro.</summary>
	static Play start(int world, int level, params string[] saved)
	{
		// Extra saved entries go after the three world unlocks, so a test can add unlocked levels
		// or stars.
		var play = new Play(allWorlds.Concat(saved).ToArray());
		play.Run("tap WorldCard_" + world, "tap LevelCard_" + level, "wait 3");
		return play;
	}

	/// <summary>One laser fired (the button pressed and let go), then its contact.</summary>
	static string shot(Play play, string contact) { return play.Run("wait 0.2", "tap ShootButton down", "tap ShootButton up", contact); }

	[Fact]
	public void J4_KeysButtonsAndDragSteerJetpackSlideAndShoot()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		var strafe = player.playerStrafeObject;
		play.Run("key right down", "wait 0.3", "key right up");
		float right = strafe.localPosition.x;
		// Holding right for 0.3 s must move the strafe object more than one unit to the right;
		// dragging from x 100 to 40 must then bring it back more than one unit to the left.
		Assert.True(right > 1);
		play.Run("tap DragArea begindrag 100,200", "tap DragArea drag 40,200", "wait 0.3", "tap DragArea enddrag");
		Assert.True(strafe.localPosition.x < right - 1);
		float energy = player.energy;
		play.Run("key up down", "wait 1");
		// One second of jetpack must lift the robot above y 3 and cost more than 0.05 energy;
		// after release it must be grounded within 1.5 s.
		Assert.True(player.charJetPack.position.y > 3);
		Assert.True(player.energy < energy - 0.05f);
		play.Run("key up up", "wait 1.5");
		Assert.True(player.isGrounded);
		play.Run("tap SlideButton down");
		Assert.True(player.sliding);
		// Waits out the slide first: NoEnergyLeftIgnoresPickupsAndSlidingBlocksShotsAndJetpack
		// shows that no shot is fired while sliding.
		play.Run("wait 1.1");
		play.Run("key x down", "key x up");
		Assert.Equal(1, play.Find<gameController>("GameController").shots_fired);
		Assert.True(play.Find<laserController>("Laser").moveLaser);
	}

	[Fact]
	public void J5_PickupsScoreCountAndChangeTheRun()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		var gc = play.Find<gameController>("GameController");
		Assert.Contains("UI/Game/Score: 1", play.Run("enter Player Coin"));
		Assert.Equal(1, gc.pg.coins);
		play.Run("enter Player Stars/Star_2");
		Assert.Equal(new[] { 0, 1, 0 }, gc.stars_collected);
		// Takes the bomb before reading energy, so the +25% check measures only the energy pickup.
		play.Run("enter Player Bomb");
		float energy = player.energy;
		Assert.Contains("+25% Energy", play.Run("enter Player Energy_2"));
		Assert.True(player.energy > energy + 0.2f);
		play.Run("enter Player Turbo");
		Assert.True(player.turboSpeed > 0);
		play.Run("enter Player SafeZone", "enter Player SetTarget");
		// The safe zone saves z 36, where SafeZoneContinuePutsTheRobotBackWithFullEnergy expects a
		// continued robot to reappear.
		Assert.Equal(36, player.safeZone.z);
		Assert.Equal("EndTarget", player.moveTarget.name);
		play.Run("enter Player PausePoint", "wait 0.2");
		Assert.True(player.charPaused);
		Assert.Contains("A PART OF THE <color=\"#FF9E24FF\">MODEL TOY-42", play.Run("enter Player RobotPart"));
		Assert.Equal(1, gc.pg.robots[1].GetComponent<robotInfo>().pieces_found[0]);
	}

	[Fact]
	public void J6_LaserHitsBreakTargetsCratesVasesAndVats()
	{
		using var play = start(3, 54);
		var gc = play.Find<gameController>("GameController");
		// Shot count for the whole test: target 1, swing target trigger 1, crate 3, vase 3, vat 3,
		// which makes 11, and every one counts as a hit.
		shot(play, "enter Laser Target");
		Assert.Equal(1, gc.targets_level);
		shot(play, "enter Laser targetTrigger");
		Assert.True(play.Find<targetTrigger>("SwingTarget").rb.useGravity);
		for (int i = 0; i < 3; i++) shot(play, "collide Laser Crate");
		for (int i = 0; i < 3; i++) shot(play, "collide Laser Vase");
		// The broken crate and vase both count, giving 2.
		Assert.Equal(2, gc.crates_level);
		Assert.True(play.Find<vaasInfo>("Vase").pickup.activeInHierarchy);
		for (int i = 0; i < 3; i++) shot(play, "collide Laser Vat");
		Assert.False(play.Find<vatCollider>("Vat").vat_obj.activeSelf);
		// The plank breaks when the robot runs into it, so it adds no shot.
		play.Run("collide Player Plank");
		Assert.True(play.Find<plankController>("Plank").plank_broken.activeSelf);
		Assert.Equal(11, gc.shots_fired);
		Assert.Equal(11, gc.shots_hit);
	}

	[Fact]
	public void J7_TurretShootsThePlayerAndIsShotDown()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		var gc = play.Find<gameController>("GameController");
		// Waits 1.7 s after the switch so that the turret has started firing.
		play.Run("enter Player TurretSwitch", "wait 1.7");
		float energy = player.energy;
		play.Run("collide Player TurretLaser_2");
		Assert.True(player.energy < energy - 0.2f);
		Assert.False(player.flawless);
		Assert.True(player.pushback);
		play.Run("wait 1");
		// Four hits bring the turret down and count one enemy.
		for (int i = 0; i < 4; i++) shot(play, "collide Laser TurretBody");
		Assert.False(play.Find<turretController>("Turret").turretObj.activeSelf);
		Assert.Equal(1, gc.enemies_level);
	}

	[Fact]
	public void HitTurretHoldsItsFireAndItsVolleysNeverOverlap()
	{
		using var play = start(1, 4);
		var turret = play.Find<turretController>("Turret");
		play.Run("enter Player TurretSwitch");
		shot(play, "collide Laser TurretBody");
		var shots = new System.Collections.Generic.List<float>();	// the times the turret fires, over seven seconds
		// Samples bullets_shot every 0.05 s for 140 steps, 7 s in all, and keeps the game time of
		// each rise.
		for (int t = 0, last = turret.bullets_shot; t < 140; t++)
		{
			play.Run("wait 0.05");
			if (turret.bullets_shot > last) shots.Add(Time.time);
			last = turret.bullets_shot;
		}
		Assert.True(shots.Count >= 2);
		// Every two volleys in a row must be more than 1.5 s apart.
		Assert.All(shots.Zip(shots.Skip(1)), s => Assert.True(s.Second - s.First > 1.5f));
	}

	[Fact]
	public void ArrowKeyReleaseStopsSteeringWhateverFrameItComesOn()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		for (int i = 0; i < 6; i++)	// seven frames a round: the releases fall on each frame of the six-frame cycle, one of which has no physics step
		{
			play.Run("key right down", "wait 0.0833", "key right up");
			// The steering flag must be off right after every release.
			Assert.False(player.touchRight);
		}
	}

	[Fact]
	public void J8_FinishShowsBonusesCompletedAndSavesProgress()
	{
		using var play = start(1, 4);
		play.Run("enter Player Coin", "enter Player Coin_2", "enter Player Coin_3", "enter Player Star", "enter Player Finish");
		Assert.StartsWith("SCORE: \n<size=100>", play.Find<charController>("Player").score_label.text);
		string end = play.Run("wait 8");
		// All three coins give 75, and no damage taken gives the flawless bonus of 500.
		Assert.Contains("ALL COINS COLLECTED! / +75", end);
		Assert.Contains("FLAWLESS! / +500", end);
		Assert.Contains("UI/GameOver/State: COMPLETED!", end);
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_lvl_stars_4"));
		Assert.True(PlayerPrefs.GetInt("rdr_lvl_score_4") > 2000);
		// Finishing saves one star and a score above 2000 for level 4, and unlocks level 5 both in
		// the saved entries and on its card.
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_lvl_locked_5"));
		Assert.False(play.Find<levelInfo>("LevelCard_5").locked);
	}

	[Fact]
	public void J9_EnergyRunsOutFailsAndRestartLoadsTheLevelAgain()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		// Thirty-eight seconds without pickups drain the energy and fail the level.
		Assert.Contains("UI/GameOver/State: FAILED!", play.Run("wait 38"));
		Assert.False(player.gameActive);
		play.Run("tap Restart", "wait 3");
		Assert.True(player.gameActive);
		Assert.False(GameHost.find("GameOver").activeSelf);
		Assert.True(player.energy > 0.9f);
		// A restart must refill the energy and make the coin collectable again.
		Assert.True(play.Find<coinInfo>("Coin").trigger.enabled);
	}

	[Fact]
	public void NoEnergyLeftIgnoresPickupsAndSlidingBlocksShotsAndJetpack()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		var gc = play.Find<gameController>("GameController");
		play.Run("tap SlideButton down", "key x down", "key x up", "tap JetpackButton down");
		// While sliding, the shoot key fires nothing and the jetpack button does nothing.
		Assert.Equal(0, gc.shots_fired);
		Assert.False(player.jetpack);
		// Two Death contacts 1 s apart empty the energy.
		play.Run("wait 1.2", "enter Player Death", "wait 1", "enter Player Death", "wait 0.1");
		Assert.True(player.energy <= 0);
		// With no energy left, an energy pickup and a pause point must change nothing and count
		// nothing.
		play.Run("enter Player Energy", "enter Player PausePoint");
		Assert.True(player.energy <= 0);
		Assert.False(player.charPaused);
		Assert.Equal(0, gc.energy_pickup);
	}

	[Fact]
	public void SafeZoneContinuePutsTheRobotBackWithFullEnergy()
	{
		using var play = start(1, 4);
		var player = play.Find<charController>("Player");
		play.Run("enter Player SafeZone", "enter Player Death", "wait 1", "enter Player Death");
		string popup = play.Run("wait 1");
		Assert.Contains("UI/Popups/EnergyPopup/Text: OUT OF ENERGY!", popup);
		// After a safe zone, running out of energy brings the energy popup and no FAILED state,
		// even 3 s later.
		Assert.DoesNotContain("State: FAILED!", popup + play.Run("wait 3"));
		play.Run("tap Continue");
		Assert.True(player.energy > 0.99f);
		// Continue puts the robot back at the safe zone's z 36, within 0.5, with full energy.
		Assert.Equal(36, player.playerObject.position.z, 0.5);
		Assert.True(player.gameActive);
		Assert.False(GameHost.find("EnergyPopup").activeSelf);
	}

	[Fact]
	public void WorldUnlocksWithItsPopupWhenStarsReachItsNeed()
	{
		// Levels 4 to 22 at three stars each give 57 of the 60 the forest needs.
		var stars = Enumerable.Range(4, 19).Select(i => "rdr_lvl_stars_" + i + "=3").ToArray(); // 57 of the 60 the forest needs
		using var play = new Play(new[] { "rdr_world_locked_1=1", "rdr_lvl_locked_26=1", EndlessTests.EndlessUnlocked }.Concat(stars).ToArray());
		play.Run("tap WorldCard_1", "tap LevelCard_26", "wait 3", "enter Player Star");
		// One star on level 26 makes 58, short of 60, so no popup and the forest stays locked.
		Assert.DoesNotContain("UnlockPopup", play.Run("enter Player Finish", "wait 8"));
		Assert.True(play.Find<worldInfo>("WorldCard_2").locked);
		// Three stars on the same level make its best 3, giving 57 + 3 = 60, which unlocks the
		// forest.
		play.Run("tap Restart", "wait 3", "enter Player Star", "enter Player Stars/Star_2", "enter Player Stars/Star_3", "enter Player Finish");
		Assert.Contains("UI/Popups/UnlockPopup/Title: YOU HAVE UNLOCKED A NEW WORLD!", play.Run("wait 8"));
		Assert.Equal(1, PlayerPrefs.GetInt("rdr_world_locked_2"));
	}

	[Fact]
	public void RightSwitchOpensTheWayAndWrongOneSetsTheTrapOff()
	{
		using var play = start(3, 54);
		var door = play.Find<switchInfo>("Door");
		var spikes = play.Find<switchInfo>("Spikes");
		var tnt = play.Find<tntSwitch>("Tnt");
		string[] names = { "", "_2", "_3" };
		// names maps a correct_trigger index 0 to 2 to a switch suffix; adding 1 modulo 3 picks a
		// wrong switch, so the door gets its right one while the spikes and the TNT get wrong
		// ones.
		play.Run("enter Player DoorSwitch" + names[door.correct_trigger], "enter Player SpikesSwitch" + names[(spikes.correct_trigger + 1) % 3],
			"enter Player TntSwitch" + names[(tnt.correct_trigger + 1) % 3], "wait 0.5");
		Assert.False(door.container.activeSelf);
		Assert.Equal("hidden", door.spikes[0].playing);
		Assert.Equal("fast", spikes.spikes[0].playing);
		Assert.False(tnt.tnt.activeSelf);
		Assert.True(tnt.container.activeSelf);
		// Once the door switch has been used, another door switch gets no contact.
		Assert.Contains("no contact", play.Run("enter Player DoorSwitch" + names[(door.correct_trigger + 1) % 3]));
	}

	[Fact]
	public void KatapultShotHitsTheRobotAndTheGroundLandsAJetpackFlight()
	{
		using var play = start(2, 29);
		var player = play.Find<charController>("Player");
		float energy = player.energy;
		play.Run("collide Player Stone");
		Assert.True(player.energy < energy - 0.1f);
		// The stone hit costs more than 0.1 energy and hides the stone.
		Assert.False(GameHost.find("Katapult").transform.Find("Stone").gameObject.activeSelf);
		var run = play.Find<soundManager>("SoundManager").run_loop;
		play.Run("wait 1", "key up down", "wait 0.5");
		Assert.False(player.isGrounded);
		// The run sound stops while the robot flies and starts again when it lands on Floor.
		Assert.False(run.isPlaying);
		play.Run("key up up", "collide Player Floor", "wait 0.5");
		Assert.True(player.isGrounded);
		Assert.True(run.isPlaying);
		// After going home and loading the level again, the catapult must fire and hurt again once
		// its trigger is entered.
		play.Run("tap PauseButton", "tap Home", "wait 2", "tap WorldCard_2", "tap LevelCard_29", "wait 3", "enter Player KatapultTrigger");
		energy = player.energy;
		play.Run("collide Player Stone");
		Assert.True(player.energy < energy - 0.1f);
	}

	[Fact]
	public void ShieldSendsTheLaserBackAndHitsFromBehindPushForward()
	{
		using var play = start(1, 4);
		var gc = play.Find<gameController>("GameController");
		var player = play.Find<charController>("Player");
		shot(play, "collide Laser Shield");
		var laser = play.Find<laserController>("Laser");
		Assert.True(laser.reverse && laser.moveLaser);
		// A laser sent back by the shield counts no hit.
		Assert.Equal(0, gc.shots_hit);
		play.Run("wait 1");
		// Places the spike tyre 2 units behind the robot, so the hit comes from behind and pushes
		// it forward.
		play.Find<Transform>("spike_tyre").position = new Vector3(0, 0, player.midpoint.position.z - 2);
		play.Run("collide Player spike_tyre");
		Assert.True(player.char_jump.velocity.z > 0);
		float energy = player.energy;
		play.Run("collide Player LaserPole");
		// The laser pole contact right after must leave the energy unchanged to two decimals.
		Assert.Equal(energy, player.energy, 2);
	}
}
