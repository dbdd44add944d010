// The main scene, built in code as its scene file would hold it: the managers, the UI screens and popups,
// the camera rig, the player with five robots and their lasers, and the mobile helper object.
// What the inspector held as art or UI leaves is a blank placeholder (see Placeholders).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static SceneKit;

public static class MainScene
{
	/// <summary>
	/// Indexed by world number 0-3, the same index given to each world card as world_nmb;
	/// StarsNeeded is read with that index too, so the two arrays must keep four entries in the
	/// same order.
	/// </summary>
	public static readonly string[] WorldTitles = { "TUTORIAL", "HANGAR", "FOREST", "HAUNTED HOUSE" };
	/// <summary>
	/// Holds one boundary more than there are worlds: world w runs from entry w to entry w+1 minus
	/// one. For example, world 1 (HANGAR) covers levels 4 to 28, 25 cards, and the tutorial covers
	/// 0 to 3. The last entry, 79, is also the size of the level card array.
	/// </summary>
	public static readonly int[] WorldFirstLevel = { 0, 4, 29, 54, 79 };
	/// <summary>
	/// Stars needed to open each world, read once per world card; the tutorial's 0 leaves it open
	/// from the start.
	/// </summary>
	public static readonly int[] StarsNeeded = { 0, 9, 60, 120 };
	/// <summary>
	/// Indexed by robot 0-4. buildRobots reads five entries, and the crate's piece panels read
	/// entries 1-4 only.
	/// </summary>
	static readonly string[] robotNames = { "DR-01", "TOY-42", "PGBT-3", "TNK-69", "MGBT-1404" };
	/// <summary>
	/// Laser type per robot index, given to each of that robot's five lasers; it must stay parallel
	/// to robotNames.
	/// </summary>
	static readonly string[] laserTypes = { "default", "toy", "pig", "canon", "mg" };

	/// <summary>
	/// The order matters: the player is built before the UI because UI buttons bind its methods,
	/// and the robots come after the UI because they hang under the workshop panel that buildUI
	/// creates.
	/// </summary>
	public static void Build()
	{
		// managers
		var gcObj = Obj("GameController", (Transform)null);
		// The game controller, particle controller and shake manager share one object, so a single
		// root covers all three.
		var gc = Add<gameController>(gcObj);
		var pc = Add<particleController>(gcObj);
		var cs = Add<shakeManager>(gcObj);
		var sc = Add<soundManager>(Obj("SoundManager", (Transform)null));
		var pg = Add<progressController>(Obj("Progress", (Transform)null));
		var uiObj = Obj("UI", (Transform)null);
		var ui = Add<uiManager>(uiObj);
		ui.allow_recording = true;
		ui.first_gift = true;	// a new install has the welcome gift to open
		var mh = Obj("mh", (Transform)null);
		var helper = Add<mobileHelper>(mh);
		Add<Leaderboards>(mh);
		Add<NativeEvents>(mh).ui = uiObj;
		Add<Notifications>(mh);

		// camera rig: the rig follows the player, the mover runs the level intro, the camera shakes
		var rig = Obj("CameraRig", (Transform)null, -5);
		var mover = Obj("CameraMover", rig);
		gc.camAnim = Add<Animator>(mover);
		var camObj = Obj("MainCamera", mover);
		camObj.tag = "MainCamera";
		// Index 0 is the main camera and index 1 the side camera; both sit under the mover so the
		// intro animation moves them together.
		gc.cameras = new[] { Add<Camera>(camObj), Add<Camera>(Obj("SideCamera", mover)) };
		// Only the main camera renders at start; the side camera waits to be enabled.
		gc.cameras[1].enabled = false;
		helper.pp = Add<PostProcessingBehaviour>(camObj);
		cs.cameraObject = camObj.transform;
		gc.cam_mover = mover.transform;
		gc.startPos = Obj("StartPos", rig).transform;
		gc.uiCam = Obj("UICamera", (Transform)null);
		Add<Animator>(gc.uiCam);
		// Both fields point at the same UI camera object.
		gc.uiCam_ss = gc.uiCam;
		gc.main_light = Add<Light>(Obj("Sun", (Transform)null));
		// Each world palette holds five copies of one colour.
		gc.hangar_colors = colors(0.9f, 0.8f, 0.6f);
		gc.forest_colors = colors(0.4f, 0.8f, 0.4f);
		gc.hh_colors = colors(0.4f, 0.3f, 0.7f);
		gc.new_colors = colors(1, 1, 1);

		// These links are set before the builders run because buildRobots reads the preview panel
		// through gc.ui.
		gc.ui = ui; gc.pc = pc; gc.cs = cs; gc.pg = pg; gc.sc = sc; gc.mh = mh;
		gc.stars_collected = new int[3];
		gc.playtips = new[] { "TIP: SHOOT THE TARGETS FOR A TIME BONUS.", "TIP: SLIDE UNDER LASERS.", "TIP: ENERGY PICKUPS KEEP YOU RUNNING." };
		gc.floatingText = texts<moveText>("FloatingText", gcObj, 6);
		gc.backgroundFloatingText = texts<moveText>("BackgroundText", gcObj, 3);
		sc.ui = ui;
		// Builds 45 effect clips named sfx_0 to sfx_44 and 12 UI clips named ui_0 to ui_11, so
		// code reading these libraries by index must stay within those counts.
		sc.audioLib = Enumerable.Range(0, 45).Select(i => Clip("sfx_" + i, 0.5f)).ToArray();
		sc.uiLib = Enumerable.Range(0, 12).Select(i => Clip("ui_" + i, 0.3f)).ToArray();
		sc.MusicAudioSource = Add<AudioSource>(Obj("Music", sc.gameObject));
		sc.jp_loop = Add<AudioSource>(Obj("JetpackLoop", sc.gameObject));
		sc.run_loop = Add<AudioSource>(Obj("RunLoop", sc.gameObject));

		// The player hangs its camera reference on the rig, and the rig itself is left to follow
		// it.
		var player = buildPlayer(gc, rig.transform);
		gc.char_obj = player;
		pg.char_obj = player;
		ui.gc = gc;
		buildUI(gc, ui, pg, player, uiObj);
		// Runs after buildUI, since it reads ui.char_preview_scene, which is null until buildUI
		// sets it.
		buildRobots(gc, pg, player);
		// Reads a file at load time; a missing file or a malformed line makes Build throw here,
		// after the rest of the scene is wired.
		loadMissions(pg);

		// Each root's hierarchy gets its placeholders after all wiring is done. The robot and
		// bullet roots are filled inside buildRobots, because each Bullets container is a separate
		// root that this list does not include.
		foreach (var root in new[] { gcObj, sc.gameObject, pg.gameObject, uiObj, mh, rig, player.gameObject })
			Placeholders.Fill(root);
	}

	/// <summary>
	/// Returns five identical entries; r, g and b go straight into Color, so they are taken as
	/// values from 0 to 1.
	/// </summary>
	static Color[] colors(float r, float g, float b) { return Enumerable.Range(0, 5).Select(i => new Color(r, g, b)).ToArray(); }

	/// <summary>
	/// Makes n children of parent, named name_0 to name_(n-1), each with a T. Only a moveText also
	/// gets an Animator and a Label child; any other T gets the component alone.
	/// </summary>
	static T[] texts<T>(string name, GameObject parent, int n) where T : MonoBehaviour
	{
		return Enumerable.Range(0, n).Select(i =>
		{
			var go = Obj(name + "_" + i, parent);
			var m = go.AddComponent<T>();
			if (m is moveText mt) { mt.textAnim = go.AddComponent<Animator>(); mt.score_label = Label("Label", go); }
			return m;
		}).ToArray();
	}

	/// <summary>
	/// Builds the player at height 1.2 with a collider and a Rigidbody. Its jump uses that body,
	/// the jetpack sits under the strafe object, and the start, endless and load targets are
	/// separate roots.
	/// </summary>
	static charController buildPlayer(gameController gc, Transform rig)
	{
		var go = Obj("Player", (Transform)null);
		go.tag = "Player";
		go.transform.position = new Vector3(0, 1.2f, 0);
		go.AddComponent<BoxCollider>();
		var body = go.AddComponent<Rigidbody>();
		var c = go.AddComponent<charController>();
		c.gc = gc;
		c.char_jump = body;
		c.playerObject = go.transform;
		c.cameraObject = rig;
		var strafe = Obj("PlayerStrafe", go);
		c.playerStrafeObject = strafe.transform;
		c.charJetPack = Obj("JetPack", strafe).transform;
		c.lookTarget = Obj("LookTarget", go, 5).transform;
		c.midpoint = Obj("Midpoint", go).transform;
		c.startTarget = Obj("StartTarget", (Transform)null, 10000).transform;
		c.startEndlessTarget = Obj("EndlessTarget", (Transform)null, 100000).transform;
		c.load_target = Obj("LoadTarget", (Transform)null, 0).transform;
		// The player starts out heading for the load target; the code that moves it later swaps in
		// another target.
		c.moveTarget = c.load_target;
		c.mh = gc.mh;
		var crash = Obj("CrashUI", (Transform)null, 0, false);
		c.crashUI = crash;
		c.type_label = Label("TypeLabel", crash);
		c.score_label = Label("ScoreLabel", crash);
		c.crashCam = Obj("CrashCam", (Transform)null, 0, false);
		Add<Animator>(c.crashCam);
		// Five empty slots, one per robot; nothing here fills them.
		c.lasers = new GameObject[5];
		return c;
	}

	/// <summary>
	/// For each robot, builds a preview object under the workshop panel, a model under the player's
	/// strafe object, and a separate root holding five inactive lasers. All five models share one
	/// parent, so only one should be visible at a time.
	/// </summary>
	static void buildRobots(gameController gc, progressController pg, charController player)
	{
		var preview = gc.ui.char_preview_scene;
		// All lasers of all robots aim at this one target, which moves with the strafe object and
		// so follows the player's steering.
		var laserTarget = Obj("LaserTarget", player.playerStrafeObject, 40).transform;
		pg.robots = new GameObject[5];
		pg.bulletContainers = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			var r = Obj("Robot_" + i, preview);
			var info = r.AddComponent<robotInfo>();
			pg.robots[i] = r;
			info.robot_name = robotNames[i];
			// Only robot 0 starts unlocked; the rest must be bought or built from parts.
			info.unlocked = i == 0;
			info.anim = r.AddComponent<Animator>();
			// The price text grows with the index: robot 0 shows "$1.99" and robot 4 shows
			// "$5.99". The upgrade price runs from 250 to 450 in steps of 50.
			info.unlock_price = "$" + (i + 1) + ".99";
			info.upgrade_price = 250 + 50 * i;
			// Shoot types run from 1 to 5, one higher than the robot index.
			info.rb_shoot_type = i + 1;
			info.rb_speed = 6;
			info.rb_energy_factor = 0.0005f;
			info.rb_jp_gas = 0.02f;
			info.rb_jp_speed = 0.1f;
			var model = Obj("Model_" + i, player.playerStrafeObject);
			info.rb_model = model;
			info.rb_anim = model.AddComponent<Animator>();
			info.rb_hit_anim = Add<Animator>(Obj("Hit", model));
			// Five bullet spawn points and five muzzle animators, so a shot can pick a spawn and
			// its muzzle by the same index 0-4.
			info.rb_bullet_spawn = Enumerable.Range(0, 5).Select(k => Obj("Spawn_" + k, model, 1).transform).ToArray();
			info.rb_bullet_anim = Enumerable.Range(0, 5).Select(k => Add<Animator>(Obj("Muzzle_" + k, model))).ToArray();
			info.rb_jetpack_particle = Enumerable.Range(0, 2).Select(k => Add<ParticleSystem>(Obj("Jet_" + k, model))).ToArray();
			// six parts (head, armor, arms, legs) for the robots found in parts; mission rewards give parts 0-5
			info.pieces_found = new int[i == 0 ? 0 : 6];
			// Robot 0 gets empty piece arrays, so code that walks the pieces finds nothing for it.
			// Robots 1-4 each get six inactive piece objects, each with a renderer.
			info.pieces_models = Enumerable.Range(0, i == 0 ? 0 : 6).Select(k => Obj("Piece_" + k, r, 0, false)).ToArray();
			info.piece_textures = info.pieces_models.Select(p => p.AddComponent<MeshRenderer>()).ToArray();
			info.static_model = Obj("StaticModel", r, 0, false);
			var bullets = Obj("Bullets_" + i, (Transform)null);
			pg.bulletContainers[i] = bullets;
			// Each robot gets its own pool of five lasers under its own container, all inactive
			// until fired, so code that shoots must turn one on.
			info.rb_bullets = Enumerable.Range(0, 5).Select(k =>
			{
				var laser = Thing<laserController>("Laser", "laser", bullets.transform, 0);
				laser.gameObject.AddComponent<TrailRenderer>();
				laser.gameObject.AddComponent<Rigidbody>().useGravity = false;
				laser.gc = gc;
				laser.laserTransform = laser.transform;
				laser.x_target = laserTarget;
				laser.type = laserTypes[i];
				laser.gameObject.SetActive(false);
				return laser.gameObject;
			}).ToArray();
			// The preview object and the bullet container are filled here because the bullet
			// container is not under any root that Build fills.
			Placeholders.Fill(r);
			Placeholders.Fill(bullets);
		}
	}

	/// <summary>
	/// Builds every screen under the UI root, then binds buttons straight to controller methods, so
	/// those objects must already exist when this runs. The screen order fixes the uiContainers
	/// indices: 0 home, 1 worlds, 2 levels, 3 loading, 4 game, 5 game over.
	/// </summary>
	static void buildUI(gameController gc, uiManager ui, progressController pg, charController player, GameObject uiObj)
	{
		string[] screens = { "Home", "Worlds", "Levels", "Loading", "Game", "GameOver" };
		ui.uiContainers = screens.Select(s => Panel(s, uiObj, false)).ToArray();
		GameObject home = ui.uiContainers[0], levels = ui.uiContainers[2], loading = ui.uiContainers[3], game = ui.uiContainers[4], over = ui.uiContainers[5];
		// Created here, but buildRobots hangs the robot previews under it later.
		ui.char_preview_scene = Panel("Workshop", uiObj);

		// home: coins, stats panel, endless buttons
		pg.coins_label = Label("Coins", home, "0");
		var stats = Panel("Stats", home);
		pg.progressTexts = Enumerable.Range(0, 12).Select(i => Label("Stat_" + i, stats)).ToArray();
		pg.endless_btns = new[] { Panel("EndlessLocked", home), Panel("EndlessButtons", home, false) };
		// wid copies the loop counter; without it every endless button's lambda would share one
		// variable and see 4 once the loop ends.
		for (int w = 0; w < 4; w++) { int wid = w; SceneButton.Make("Endless_" + w, pg.endless_btns[1], () => ui.playEndless(wid)); }
		SceneButton.Make("WorkshopButton", home, pg.showRobotSelect);
		SceneButton.Make("ShopButton", home, pg.showShop);
		SceneButton.Make("MissionsButton", home, pg.createMissionUI);
		SceneButton.Make("StatsButton", home, pg.loadProgress, pg.showStatsRobot);
		SceneButton.Make("FlyLevels", home, () => levelContainer.wlc.startFlyLevels());
		bool pp = true;	// the post-processing switch, on at start
		// Each press flips the captured flag first, then passes it as "True" or "False"; the first
		// press sends "False".
		SceneButton.Make("PostProcessing", home, () => gc.mh.GetComponent<mobileHelper>().togglePP((pp = !pp).ToString()));

		// world cards and level cards
		SceneButton.Make("Back", levels, ui.goHome);
		ui.worldContainers = new worldInfo[4];
		// 79 slots, indexed by each level's overall id 0-78, which is the last entry of
		// WorldFirstLevel.
		ui.levelInfoContainers = new levelInfo[79];
		for (int w = 0; w < 4; w++)
		{
			var card = Panel("WorldCard_" + w, ui.uiContainers[1]);
			var info = card.AddComponent<worldInfo>();
			ui.worldContainers[w] = info;
			info.world_nmb = w;
			info.world_title = WorldTitles[w];
			info.stars_needed = StarsNeeded[w];
			info.firstWorld = w == 0;
			info.lastWorld = w == 3;
			info.ui = ui;
			SceneButton.Make(card, info.loadLevels);
			info.locked_content = Panel("Locked", card, false);
			info.unlocked_content = Panel("Unlocked", card, false);
			info.stars_needed_label = Label("StarsNeeded", info.locked_content);
			info.stars_needed_info = Label("StarsNeededInfo", info.locked_content);
			info.world_nmb_txt = Label("Number", card);
			info.world_title_txt = Label("Title", card);
			info.world_score_txt = Label("Score", info.unlocked_content);
			info.world_rank_txt = Label("Rank", info.unlocked_content);
			info.world_stars_txt = Label("Stars", info.unlocked_content);
			// For world 3 this gives first 54 and last 78.
			int first = WorldFirstLevel[w], last = WorldFirstLevel[w + 1] - 1;
			info.levels = Enumerable.Range(first, last - first + 1).Select(id =>
			{
				var lc = Panel("LevelCard_" + id, levels);
				var li = lc.AddComponent<levelInfo>();
				li.lvl_id = id;
				li.level_nmb = id - first + 1;
				// The last level of each world after the tutorial is a boss: id 28 becomes "HANGAR
				// BOSS". Other levels are numbered from 1 within their world, so id 4 is "HANGAR
				// 1" and the tutorial's last level is "TUTORIAL 4".
				li.level_title = id == last && w > 0 ? WorldTitles[w] + " BOSS" : WorldTitles[w] + " " + (id - first + 1);
				li.firstLevel = id == first;
				li.lastLevel = id == last;
				li.ui = ui;
				SceneButton.Make(lc, li.playLevel);
				li.locked_content = Panel("Locked", lc, false);
				li.unlocked_content = Panel("Unlocked", lc, false);
				li.stars_label = Panel("StarsLabel", li.unlocked_content, false);
				li.level_nmb_txt = Label("Number", lc);
				li.level_title_txt = Label("Title", lc);
				li.level_score_txt = Label("Score", li.unlocked_content);
				li.level_stars_txt = Label("Stars", li.stars_label);
				// Stored by overall id, so the per-world arrays and this flat array hold the same
				// cards.
				ui.levelInfoContainers[id] = li;
				return li;
			}).ToArray();
		}

		// loading screen
		gc.loading_mode = Label("Mode", loading);
		gc.loading_percentage = Label("Percentage", loading);
		gc.loading_dsc = Label("Description", loading);
		gc.loadtips = Label("Tip", loading);
		gc.loading_bar = Add<Image>(Panel("Bar", loading));

		// in-game screen
		gc.scoreText = Label("Score", game, "0");
		gc.scoreAnim = Add<Animator>(gc.scoreText.gameObject);
		ui.gameUI = Add<Animator>(game);
		gc.stars_ui = Panel("StarsUI", game);
		gc.starAnimator = Enumerable.Range(0, 3).Select(i => Add<Animator>(Panel("Star_" + i, gc.stars_ui))).ToArray();
		gc.meters_ui = Panel("MetersUI", game, false);
		gc.meters_label = Label("Meters", gc.meters_ui);
		player.energybar = Add<Image>(Panel("EnergyBar", game));
		player.energyAnim = Add<Animator>(player.energybar.gameObject);
		gc.bossFight_Title = Panel("BossFightTitle", game, false);
		Label("Text", gc.bossFight_Title, "BOSS FIGHT!");
		gc.endlessStats = Panel("EndlessStats", game, false);
		Add<Animator>(gc.endlessStats);
		gc.el_score_label = Label("Score", gc.endlessStats);
		gc.el_score_anim = Add<Animator>(gc.el_score_label.gameObject);
		gc.el_bonus_obj = Enumerable.Range(0, 6).Select(i => Panel("Bonus_" + i, gc.endlessStats, false)).ToArray();
		gc.el_bonus_labels = gc.el_bonus_obj.Select(o => Label("Label", o)).ToArray();
		gc.tutText = Panel("TutText", game, false);
		gc.tutStep_text = Label("Step", gc.tutText);
		foreach (var f in new[] { "tuttext_energy", "tuttext_triggers", "tuttext_shooting", "tuttext_intro" })
			typeof(gameController).GetField(f).SetValue(gc, Panel(f, gc.tutText, false));
		pg.mission_object = Panel("Mission", game, false);
		pg.mission_label = Label("Label", pg.mission_object);
		pg.mission_status = Panel("MissionStatus", game, false);
		pg.mission_status_label = Label("Label", pg.mission_status);
		pg.mission_complete_object = Panel("MissionComplete", game, false);
		pg.mission_complete_label = Label("Label", pg.mission_complete_object);
		pg.status_object = Panel("Status", game, false);
		pg.status_label = Label("Label", pg.status_object);
		ui.tutPopup = Panel("TutPopup", game, false);
		ui.bgLarge = Panel("BgLarge", game, false);
		ui.stepAnimator = Add<Animator>(ui.tutPopup);
		// Seven steps, named Step_1 to Step_7; index 6, the last step, holds the next and retry
		// buttons.
		ui.stepContainers = Enumerable.Range(0, 7).Select(i => Panel("Step_" + (i + 1), ui.tutPopup, false)).ToArray();
		ui.startBtnObject = Panel("StartButton", game, false);
		ui.startBtn = Add<Animator>(ui.startBtnObject);
		// the tutorial is in the world scene: its buttons reach it through levelContainer.wlc, as charController does
		SceneButton.Make(ui.startBtnObject, () => levelContainer.wlc.tut.startTutStep());
		SceneButton.Make("NextStep", ui.stepContainers[6], () => levelContainer.wlc.tut.nextStep());
		SceneButton.Make("RetryStep", ui.stepContainers[6], () => levelContainer.wlc.tut.resetStep());
		SceneButton.Make("PauseButton", game, ui.pauseGame);
		SceneButton.Make("CameraButton", game, gc.switchCamera);
		// the in-game controls: the EventTrigger entries of the steer, jetpack, slide and shoot buttons and the drag area
		SceneButton.Make("SteerLeft", game).On("down", e => player.moveLeft(true)).On("up", e => player.moveLeft(false));
		SceneButton.Make("SteerRight", game).On("down", e => player.moveRight(true)).On("up", e => player.moveRight(false));
		SceneButton.Make("JetpackButton", game).On("down", e => player.startJump()).On("up", e => player.cancelJet());
		SceneButton.Make("SlideButton", game).On("down", e => player.startSlide());
		SceneButton.Make("ShootButton", game).On("down", e => player.shootLaser()).On("up", e => player.stopShooting());
		SceneButton.Make("DragArea", game).On("begindrag", player.startDrag).On("drag", player.moveDrag).On("enddrag", e => player.endDrag());
		ui.bossUI = Panel("BossUI", game, false);
		gc.healthbar = Add<Image>(Panel("BossHealthBar", ui.bossUI));
		ui.tut_help = Panel("TutHelp", game, false);
		Label("Text", ui.tut_help, "HOLD UP TO USE YOUR JETPACK!");

		// game over
		ui.gameover_state_txt = Label("State", over);
		ui.gameover_score_txt = Label("Score", over);
		ui.gameover_stars = Enumerable.Range(0, 3).Select(i => Panel("Star_" + i, over, false)).ToArray();
		// restart: the level (or endless run) again, back on the in-game screen
		SceneButton.Make("Restart", over, gc.restartGame, gc.hideEndlessBonusUI, () => over.SetActive(false), () => game.SetActive(true));
		SceneButton.Make("HomeButton", over, ui.goHome);
		SceneButton.Make("ShareButton", over, player.shareScreenshot);
		SceneButton.Make("LeaderboardsButton", over, gc.mh.GetComponent<Leaderboards>().showLeaderBoards);
		pg.go_mission_label = Label("Mission", over);
		pg.coins_double_btn = SceneButton.Make(Panel("DoubleCoins", over, false), pg.doubleCoins).gameObject;

		// popups over every screen
		var popups = Panel("Popups", uiObj);
		ui.energy_popup = Panel("EnergyPopup", popups, false);
		Label("Text", ui.energy_popup, "OUT OF ENERGY! CONTINUE FROM THE SAFE ZONE?");
		SceneButton.Make("Continue", ui.energy_popup, ui.continueGame);
		// The popup is hidden before the run ends.
		SceneButton.Make("GiveUp", ui.energy_popup, () => ui.energy_popup.SetActive(false), player.endGame);
		ui.pause_screen = Panel("PauseScreen", popups, false);
		gc.pausetips = Label("Tip", ui.pause_screen);
		SceneButton.Make("Home", ui.pause_screen, ui.goHome);
		ui.notification_popup = Panel("NotificationPopup", popups, false);
		Label("Text", ui.notification_popup, "GET A NOTIFICATION WHEN YOUR NEXT FREE GIFT IS READY?");
		SceneButton.Make("Yes", ui.notification_popup, gc.mh.GetComponent<Notifications>().askNotifcationPermission, () => ui.notification_popup.SetActive(false));
		ui.hitarea = Panel("HitArea", popups, false);
		// The index of each name is the popup number used below and by hideUnlockPopup: 0 upgrade,
		// 1 coin shop, 2 shop, 3 coins gained, 4 unlock, 5 error, 6 message.
		string[] names = { "Popup_0", "CoinShop", "Shop", "CoinsGained", "UnlockPopup", "ErrorPopup", "MessagePopup" };
		pg.unlockPopups = names.Select(n => { var p = Panel(n, popups, false); Add<Animator>(p); return p; }).ToArray();
		// Popup 3, coins gained, gets no Close button. The foreach variable is new on each pass,
		// so each lambda keeps its own index.
		foreach (int i in new[] { 0, 1, 2, 4, 5, 6 }) SceneButton.Make("Close", pg.unlockPopups[i], () => pg.hideUnlockPopup(i));
		SceneButton.Make("WatchAd", pg.unlockPopups[1], pg.watchAdCoins);
		pg.coins_header = Label("Header", pg.unlockPopups[3]);
		pg.coins_earned = Label("Earned", pg.unlockPopups[3]);
		pg.unlock_title = Label("Title", pg.unlockPopups[4]);
		pg.unlock_subtext = Label("Subtext", pg.unlockPopups[4]);
		pg.error_text = Label("Text", pg.unlockPopups[5]);
		pg.mp_title = Label("Title", pg.unlockPopups[6]);
		pg.mp_message = Label("Message", pg.unlockPopups[6]);
		pg.upg_unlock_title = Label("Title", pg.unlockPopups[0]);
		pg.upg_unlock_subtitle = Label("Subtitle", pg.unlockPopups[0]);
		pg.upg_lvl_nmb = Label("Level", pg.unlockPopups[0]);
		pg.upg_type_icon = Add<Image>(Panel("Icon", pg.unlockPopups[0]));
		Label("Text", pg.unlockPopups[1], "NOT ENOUGH COINS!\nGET MORE COINS IN THE SHOP.");
		pg.robotUnlockPopup = Panel("RobotUnlockPopup", popups, false);
		Add<Animator>(pg.robotUnlockPopup);
		SceneButton.Make("Close", pg.robotUnlockPopup, pg.closeRobotUnlockPopup);
		pg.rbu_title = Label("Title", pg.robotUnlockPopup);
		pg.rbu_subtitle = Label("Subtitle", pg.robotUnlockPopup);
		pg.dragCanvas = new[] { Add<CanvasGroup>(Panel("Drag_0", pg.robotUnlockPopup)), Add<CanvasGroup>(Panel("Drag_1", pg.robotUnlockPopup)) };
		ui.crate_scene = Panel("CrateScene", popups, false);
		ui.crate_obj = Panel("Crate", ui.crate_scene, false);
		SceneButton.Make("Close", ui.crate_scene, pg.closeRobotUnlockPopup);
		pg.pieces_obj = Panel("Pieces", ui.crate_scene, false);
		// Four piece panels for robots 1-4, matching the robots that have pieces; the panel index
		// is the robot index minus one.
		pg.uiPieces = Enumerable.Range(1, 4).Select(i => Panel("Pieces_" + robotNames[i], pg.pieces_obj, false)).ToArray();

		// missions list
		var list = Panel("MissionList", uiObj);
		pg.scroller = Add<ScrollRect>(list);
		// Created with a RectTransform so that the cast succeeds; a plain GameObject would carry a
		// Transform and the cast would throw.
		pg.missionContainer = (RectTransform)new GameObject("Container", typeof(RectTransform)).transform;
		pg.missionContainer.SetParent(list.transform, false);
		pg.missions_label = Label("Count", list);
		var prefab = new GameObject("MissionItem", typeof(RectTransform));
		var item = prefab.AddComponent<missionItem>();
		item.mission_nmb = Label("Number", prefab);
		item.mission_title = Label("Title", prefab);
		item.mission_anim = prefab.AddComponent<Animator>();
		item.trans = (RectTransform)prefab.transform;
		// The prefab sits inside the list container and is also item 0.
		prefab.transform.SetParent(pg.missionContainer, false);
		pg.missionItemPrefab = prefab;
		// Room for 100 items; only slot 0 is filled here.
		pg.missionItems = new missionItem[100];
		pg.missionItems[0] = item;

		// workshop: texts and buttons, shown with the robot preview
		var shop = Panel("RobotSelect", ui.char_preview_scene);
		var view = shop.AddComponent<UpgradeView>();
		// Index 0 browses forward and index 1 back; UpgradeView hides both while the upgrade panel
		// is open.
		view.browse = new[] { SceneButton.Make("NextRobot", shop, () => pg.changeRobot("next")).gameObject, SceneButton.Make("PrevRobot", shop, () => pg.changeRobot("prev")).gameObject };
		// The progress controller and the view share one Animator, so the states the controller
		// sets are what UpgradeView reads.
		pg.rs_anim = view.anim = shop.GetComponent<Animator>();
		pg.robot_name_label = Label("Name", ui.char_preview_scene);
		pg.unlocked_ui = Panel("Unlocked", shop, false);
		pg.locked_ui = Panel("Locked", shop, false);
		pg.robot_upgrades_label = Label("Upgrades", pg.unlocked_ui);
		string[] abilities = { "Weapon", "Jetpack", "Armor", "Energy" };
		pg.upgrade_alerts = abilities.Select(n => Panel("Alert" + n, pg.unlocked_ui, false)).ToArray();
		// The upgrade type is the lowercase ability name, such as "weapon" or "armor".
		foreach (var n in abilities) SceneButton.Make(n + "Upgrade", pg.unlocked_ui, () => pg.showUpgrade(n.ToLower()));
		// Each bar is an Image on its own panel in the unlocked area; for the two upgrade bars the
		// RectTransform is kept as well, so their size can be set.
		Image bar(string n) => Add<Image>(Panel(n, pg.unlocked_ui));
		pg.speed_sprite = bar("SpeedBar"); pg.damage_sprite = bar("DamageBar"); pg.damage_sprite_upg = bar("DamageUpgBar");
		pg.armor_sprite = bar("ArmorBar"); pg.armor_sprite_upg = bar("ArmorUpgBar");
		pg.damage_sprite_upg_size = (RectTransform)pg.damage_sprite_upg.transform;
		pg.armor_sprite_upg_size = (RectTransform)pg.armor_sprite_upg.transform;
		var upgrade = view.upgrade = Panel("Upgrade", shop, false);
		pg.upgrade_name_label = Label("UpgradeName", upgrade);
		pg.upgrade_description_label = Label("UpgradeDescription", upgrade);
		pg.upgrade_price_label = Label("UpgradePrice", upgrade);
		pg.upgradeImages = Enumerable.Range(1, 5).Select(i => Add<Image>(Panel("UpgradeLevel_" + i, upgrade))).ToArray();
		// Index 0 marks a finished upgrade level and index 1 an open one.
		pg.upgradeSprites = new[] { new Sprite { name = "level_done" }, new Sprite { name = "level_open" } };
		pg.uppgrade_btn = SceneButton.Make(Panel("UpgradeButton", upgrade, false), pg.upgradePowerup).gameObject;
		pg.buy_price_label = Label("BuyPrice", pg.locked_ui);
		pg.piecesLabel = Label("Pieces", pg.locked_ui);
		pg.unlock_label = Label("Unlock", pg.locked_ui);
		pg.select_robot_btn = SceneButton.Make(Panel("SelectButton", shop, false), pg.selectRobot).gameObject;
		pg.buy_robot_btn = SceneButton.Make(Panel("BuyButton", shop, false), pg.buyRobot).gameObject;
	}

	/// <summary>The mission labels and targets the inspector held, from host/missions.txt (TARGET|LABEL a line).</summary>
	static void loadMissions(progressController pg)
	{
		// Looks for missions.txt next to the running program rather than in the working directory.
		string file = Path.Combine(System.AppContext.BaseDirectory, "missions.txt");
		// Blank lines and lines starting with # are skipped. A line with no bar leaves no second
		// part, so reading the label throws.
		var lines = File.ReadAllLines(file).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split('|')).ToArray();
		// Targets and labels stay parallel arrays, with one index per mission line; a target that
		// is not an integer makes int.Parse throw.
		pg.mission_progress = lines.Select(l => int.Parse(l[0])).ToArray();
		pg.mission_labels = lines.Select(l => l[1]).ToArray();
	}
}

/// <summary>The workshop's animation (rs_anim) as the player shows it: "showUpgrade" brings the upgrade panel in
/// over the robot browsing buttons; "hideUpgrade" (or "default") takes it out and brings them back.</summary>
public class UpgradeView : MonoBehaviour
{
	public Animator anim;
	public GameObject upgrade;
	public GameObject[] browse;

	/// <summary>
	/// Checks every frame, so the panels follow any state change within one frame.
	/// </summary>
	void Update()
	{
		// Any state other than "showUpgrade" counts as closed, which covers both "hideUpgrade" and
		// "default".
		bool open = anim.state == "showUpgrade";
		upgrade.SetActive(open);
		foreach (var b in browse) b.SetActive(!open);
	}
}
