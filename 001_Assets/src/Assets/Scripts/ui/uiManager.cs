using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class uiManager : MonoBehaviour {

	public gameController gc;

	// Screens, one shown at a time where the menu switches:
	// 0 home (menu, header, robot, endless buttons), 1 worlds (the world cards, shown together with home),
	// 2 levels (the level cards of one world), 3 loading (over the game while a level scene loads),
	// 4 game (the in-game screen, gameController checks it), 5 game over.
	public GameObject[] uiContainers;
	public worldInfo[] worldContainers;
	public levelInfo[] levelInfoContainers;		// indexed by level id 0-78

	public Animator gameUI;
	public Animator stepAnimator;
	public Animator startBtn;
	public Animator header;
	public GameObject[] stepContainers;
	public GameObject startBtnObject;
	public GameObject bgLarge;
	public GameObject tutPopup;
	public GameObject bossUI;
	public GameObject hitarea;
	public GameObject char_preview_scene;
	public GameObject crate_scene;
	public GameObject crate_obj;
	public RenderTexture crateTexture;

	// popups
	public GameObject energy_popup;
	public GameObject pause_screen;
	public GameObject notification_popup;
	public GameObject tut_help;

	// game over screen
	public Text gameover_state_txt;
	public Text gameover_score_txt;
	public GameObject[] gameover_stars;

	public hangarBoss boss1;
	public forestBossController boss2;
	public hhBoss boss3;

	public string currentMenu = "";
	public bool sfx_enabled = true;
	public bool performance_mode;
	public bool allow_recording;
	public bool coins_doubled;
	public bool endless_unlocked;
	public bool shop_open;
	public bool first_gift;
	public float recharge_time;
	public int total_stars;
	public int max_stars;

	private int played_level = -1;
	private bool last_level;
	private bool game_paused;

	void Start () {
		getProgress();
		goHome();
		StartCoroutine(gc.sc.playMusic());
	}

	public void getProgress() {
		total_stars = 0;
		max_stars = 0;
		for (int i = 0; i < worldContainers.Length; i++) {
			worldContainers[i].loadLevelInfo();
			total_stars += worldContainers[i].world_stars;
			max_stars += worldContainers[i].max_stars;
		}
	}

	public void showLevels(int wid) {
		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 2);

		// only the level cards of this world
		for (int i = 0; i < levelInfoContainers.Length; i++)
			levelInfoContainers[i].gameObject.SetActive(false);
		for (int i = 0; i < worldContainers[wid].levels.Length; i++)
			worldContainers[wid].levels[i].gameObject.SetActive(true);

		gc.loadWorld(wid);
		currentMenu = "levels";
		StartCoroutine(showHeader());
	}

	public void setupLevel(int lvl_id, bool lastLevel) {
		played_level = lvl_id;
		last_level = lastLevel;
		game_paused = false;
		pause_screen.SetActive(false);
		energy_popup.SetActive(false);
		tut_help.SetActive(false);

		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 4 || (i == 3 && !gc.worldLoaded));

		char_preview_scene.SetActive(false);
		bossUI.SetActive(lvl_id == 28 || lvl_id == 53 || lvl_id == 78);

		if (lvl_id > 3) {
			// not a tutorial level: no tutorial steps, the full in-game screen
			tutPopup.SetActive(false);
			bgLarge.SetActive(false);
			startBtnObject.SetActive(false);
			for (int i = 0; i < stepContainers.Length; i++)
				stepContainers[i].SetActive(false);
			gameUI.Play("show", -1, 0);
			// the mission shows during the level intro, which hides it (the tutorial shows its own)
			StartCoroutine(gc.pg.showCurrentMission("show"));
		}

		currentMenu = "game";
		StartCoroutine(gc.loadLevel(lvl_id));
	}

	public void playEndless(int wid) {
		// a locked world's sectors wait for the world: its card's error popup
		if (wid > 0 && worldContainers[wid].locked) {
			worldContainers[wid].loadLevels();
			return;
		}
		game_paused = false;
		pause_screen.SetActive(false);
		energy_popup.SetActive(false);
		tut_help.SetActive(false);

		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 4 || (i == 3 && !gc.endlessLoaded));

		char_preview_scene.SetActive(false);
		bossUI.SetActive(false);
		tutPopup.SetActive(false);
		bgLarge.SetActive(false);
		startBtnObject.SetActive(false);
		for (int i = 0; i < stepContainers.Length; i++)
			stepContainers[i].SetActive(false);
		gc.hideEndlessBonusUI();
		gameUI.Play("show", -1, 0);

		currentMenu = "game";
		StartCoroutine(gc.setupEndlessMode(wid));
	}

	public IEnumerator hideLoadingUI() {
		yield return new WaitForSeconds(0.5f);
		uiContainers[3].SetActive(false);
	}

	public IEnumerator showGameOver(int score, int level, int x, int stars, int star1, int star2, int star3, string state) {
		currentMenu = "gameover";

		// the robot screenshot is taken first
		yield return new WaitForSeconds(1f);

		energy_popup.SetActive(false);
		pause_screen.SetActive(false);
		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 5);

		gameover_state_txt.text = state;
		gameover_score_txt.text = score.ToString("n0");
		showGameOverRewards();

		int[] won = new int[] { star1, star2, star3 };
		for (int i = 0; i < gameover_stars.Length; i++)
			gameover_stars[i].SetActive(state == "COMPLETED!" && i < won.Length && won[i] == 1);

		if (state == "COMPLETED!") {
			if (score > PlayerPrefs.GetInt("rdr_lvl_score_" + level))
				PlayerPrefs.SetInt("rdr_lvl_score_" + level, score);
			if (stars > PlayerPrefs.GetInt("rdr_lvl_stars_" + level))
				PlayerPrefs.SetInt("rdr_lvl_stars_" + level, stars);

			bool lastOfWorld = last_level;
			if (played_level != level)
				lastOfWorld = levelInfoContainers[level].lastLevel;

			if (!lastOfWorld && level + 1 < levelInfoContainers.Length)
				levelInfoContainers[level + 1].unlockLevel();

			gc.mh.SendMessage("completeLevel", score);
			gc.mh.SendMessage("submitScore", score);
		}
		else {
			gc.mh.SendMessage("failLevel");
		}

		getProgress();
		checkUnlocks();
	}

	public IEnumerator showEndlessGameOver(int score) {
		currentMenu = "gameover";

		yield return new WaitForSeconds(0.5f);

		energy_popup.SetActive(false);
		pause_screen.SetActive(false);
		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 5);

		float ran = gc.meters_run;
		if (ran < 1000)
			gameover_state_txt.text = "YOU RAN " + ran.ToString("n0") + "m!";
		else
			gameover_state_txt.text = "YOU RAN " + (ran / 1000).ToString("F2") + "km!";
		gameover_score_txt.text = score.ToString("n0");
		showGameOverRewards();
		for (int i = 0; i < gameover_stars.Length; i++)
			gameover_stars[i].SetActive(false);

		gc.mh.SendMessage("completeLevel", score);
	}

	// the game over's current mission (while missions last) and, when the run collected coins, the double coins button
	void showGameOverRewards() {
		if (gc.pg.currentMission < gc.pg.mission_labels.Length && gc.pg.missions_active)
			gc.pg.setGoMission();
		gc.pg.coins_double_btn.SetActive(gc.gameCoins > 0);
	}

	public void checkUnlocks() {
		for (int i = 0; i < worldContainers.Length; i++) {
			worldInfo w = worldContainers[i];
			if (w.locked && w.world_title != "COMING SOON" && total_stars >= w.stars_needed) {
				// one at a time: closing its popup (progressController.disablePopup) checks again
				w.unlockWorld();
				return;
			}
		}
		// no world left to unlock: endless mode opens with the hangar, the first world whose sectors it runs
		if (!endless_unlocked && !worldContainers[1].locked) {
			endless_unlocked = true;
			gc.pg.showGameModeUnlock(1);
		}
	}

	public void goHome() {
		if (currentMenu == "game" || currentMenu == "gameover") {
			StartCoroutine(gc.stopGame());
			if (gc.gameType == "endless")
				gc.hideEndlessBonusUI();
		}

		game_paused = false;
		pause_screen.SetActive(false);
		energy_popup.SetActive(false);
		tut_help.SetActive(false);
		tutPopup.SetActive(false);
		bossUI.SetActive(false);

		for (int i = 0; i < uiContainers.Length; i++)
			uiContainers[i].SetActive(i == 0 || i == 1);
		char_preview_scene.SetActive(true);

		currentMenu = "home";
		gc.pg.resetUIRobot();
		StartCoroutine(showHeader());
	}

	public IEnumerator showHeader() {
		yield return null;
		header.Play(currentMenu, -1, 0);
	}

	public void showEnergyPopup() {
		energy_popup.SetActive(true);
	}

	// the energy popup's continue: back to the safe zone, and in a boss level the boss fights on
	public void continueGame() {
		energy_popup.SetActive(false);
		gc.char_obj.resetToSafeZone();
		gc.char_obj.resumeGame();
		if (gc.gameType != "endless") {
			if (gc.currentLevel == 28) StartCoroutine(boss1.resumeBoss());
			else if (gc.currentLevel == 53) StartCoroutine(boss2.resumeBoss());
			else if (gc.currentLevel == 78) StartCoroutine(boss3.resumeBoss());
		}
	}

	public void showTutHelp() {
		tut_help.SetActive(true);
	}

	public IEnumerator hideTutHelp() {
		yield return new WaitForSeconds(1f);
		tut_help.SetActive(false);
	}

	public void showNotificationPopup() {
		// the welcome gift has been opened
		first_gift = false;
		notification_popup.SetActive(true);
	}

	public void checkFreeGift() {
		if (first_gift && currentMenu == "home") {
			crate_scene.SetActive(true);
			crate_obj.SetActive(true);
		}
	}

	public void pauseGame() {
		if (game_paused) {
			game_paused = false;
			Time.timeScale = 1f;
			pause_screen.SetActive(false);
		}
		else if (currentMenu == "game" && !gc.levelCompleted && !energy_popup.activeSelf) {
			game_paused = true;
			Time.timeScale = 0f;
			pause_screen.SetActive(true);
			if (gc.playtips != null && gc.playtips.Length > 0)
				gc.cycleTips();
		}
	}

	public void disableHitarea() {
		hitarea.SetActive(false);
	}
}
