/*
 * Runs one play session of a run-and-shoot game, in either "world" (fixed levels) or "endless"
 * mode. loadLevel or setupEndlessMode zeroes the per-run counters, loads the matching level scene
 * additively if it is not already loaded, and starts the run. During play, other scripts call
 * increaseScore, collectCoin, collectStar, destroyCrate, destroyTarget and destroyEnemy, mostly
 * through the static ggc reference. At the finish, checkBonusScore or checkEndlessBonusScore adds
 * staged bonuses, folds the run's counters into pg's running totals, shows the game-over screen
 * and calls pg.saveProgress. A one-second Invoke chain (startTimer/increaseTime) counts
 * time_played and must be cancelled whenever a run ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

[System.Serializable]
public class gameController : MonoBehaviour {
	
	public int currentWorld;
	public int currentLevel;
	public int score;
	/// <summary>
	/// One flag per star slot; collectStar sets index value-1 to 1 for star values 1 to 3, and
	/// loadLevel writes indices 0 to 2, so the array needs at least three entries.
	/// </summary>
	public int[] stars_collected;
	public int stars;
	public Text scoreText;
	
	public charController char_obj;
	public tutController tut;
	public uiManager ui;
	public particleController pc;
	public shakeManager cs;
	public progressController pg;
	public Animator scoreAnim;
	public Animator[] starAnimator;
	public ParticleSystem[] finishParticles;
	/// <summary>
	/// Ring index into floatingText; it is advanced before use, so with five texts the pops use
	/// indices 1, 2, 3, 4, 0 and so on.
	/// </summary>
	public int fi;
	public moveText[] floatingText;
	
	/// <summary>
	/// Kept as floats so shots_hit/shots_fired divides as a fraction, not as an integer.
	/// </summary>
	public float shots_fired, shots_hit;
	
	/// <summary>
	/// Seconds; each whole second under this limit is worth 50 points at the end of a world level.
	/// </summary>
	public int time_limit=30;
	public int time_played;
	public int coins_level;
	public int crates_level;
	public int enemies_level;
	public int targets_level;
	
	/// <summary>
	/// Count of consecutive "shot" scores; each one adds combo*5 points to the next shot, and
	/// killCombo resets it.
	/// </summary>
	public float combo;
	
	/// <summary>
	/// Either "world" or "endless"; Update, getFinalScore, collectStar, restartGame and stopGame
	/// branch on it.
	/// </summary>
	public string gameType = "world";
	
	/// <summary>
	/// Ring index into backgroundFloatingText, advanced and wrapped in the same way as fi.
	/// </summary>
	public int fl_bg;
	public moveText[] backgroundFloatingText;
	public GameObject backgroundConfetti;
	
	public Animator camAnim;
	/// <summary>
	/// Starts true because Awake already begins loading the world levels scene.
	/// </summary>
	public bool worldLoaded = true;
	public Image healthbar;
	
	public GameObject mh;
	public soundManager sc;
	public GameObject tutText;
	public GameObject tuttext_energy;
	public GameObject tuttext_triggers;
	public GameObject tuttext_shooting;
	public GameObject tuttext_intro;
	public Text tutStep_text;
	
    [System.NonSerialized]
	public static gameController ggc;
	
	public Camera[] cameras;
	/// <summary>
	/// Index of the single enabled entry in cameras.
	/// </summary>
	public int cid;
	public GameObject uiCam;
	public bool paused;
	
    /// <summary>
    /// Reassigns the static reference whenever this component is re-enabled.
    /// </summary>
    void OnEnable() {
		ggc=this;
    }
	
	/// <summary>
	/// Sets ggc before any Start runs elsewhere, caps the frame rate, and starts the world levels
	/// scene loading additively without waiting for it.
	/// </summary>
	void Awake ()
	{
		ggc=this;
		Application.targetFrameRate = 60;
		SceneManager.LoadSceneAsync("deathrun_world_levels", LoadSceneMode.Additive);
	}
	
	/// <summary>
	/// For "shot" messages the combo bonus is added first and combo then grows, e.g. amount 10 with
	/// combo 3 gives 25 and leaves combo at 4.
	/// </summary>
	public void increaseScore(int amount, Transform pos, string message)
	{
		if(message == "shot")
		{
			amount = amount + (int)(combo *5);
			combo+=1;
		}
		score = score + amount;

		scoreText.text = score.ToString("n0");
		// The score pop animation plays only while ui.uiContainers[4] is active, and it picks one
		// of two clips at random.
		if(ui.uiContainers[4].activeSelf)
		if(UnityEngine.Random.Range(0,2)==1) scoreAnim.Play("pop1"); else scoreAnim.Play("pop2");
		
		fi ++;
		if(fi >= floatingText.Length) fi = 0;
		
		// Before the level ends, "score" and "shot" show "+amount" and any other message is shown
		// as given; once levelCompleted is set, every message, including the bonus lines from
		// checkBonusScore, goes through popTextSlow.
		if(!levelCompleted)
			if(message == "score" || message == "shot")
			{
				message = "+" + amount.ToString("n0");
				floatingText[fi].popText(pos, message, amount);
			}
			else
				floatingText[fi].popText(pos, message, 0);
		else
			floatingText[fi].popTextSlow(pos, message);
			
	}
	
	/// <summary>
	/// Like increaseScore but with no combo: it always pops the score, cycles the side texts,
	/// shakes the screen and moves the confetti to pos before playing it.
	/// </summary>
	public void increaseBackgroundScore(int amount, Transform pos, string message)
	{
		score = score + amount;
		scoreText.text = score.ToString("n0");
		
		if(UnityEngine.Random.Range(0,2)==1) scoreAnim.Play("pop1"); else scoreAnim.Play("pop2");
		
		fl_bg ++;
		if(fl_bg >= backgroundFloatingText.Length) fl_bg = 0;
		backgroundFloatingText[fl_bg].popTextSide(pos, message);
		
		shakeManager.Shake(0.2f,0.2f);
		
		backgroundConfetti.GetComponent<Transform>().position = pos.position;
		backgroundConfetti.GetComponent<ParticleSystem>().Play();
	}
	
	public void killCombo()
	{
		combo=0;
	}
	
	/// <summary>
	/// Disables every camera, then enables the next one in turn; only camera 0 also shows uiCam
	/// with its "show" animation.
	/// </summary>
	public void switchCamera()
	{
		cid ++;
		if(cid >= cameras.Length) cid = 0;
		
		for(int i=0; i < cameras.Length; i++)
			cameras[i].enabled = false;
		
		if(cid == 0)
		{
			uiCam.SetActive(true);
			uiCam.GetComponent<Animator>().Play("show");
		}
		else
			uiCam.SetActive(false);
		
		cameras[cid].enabled = true;
	}
	
	/// <summary>
	/// Toggles between a full stop and normal speed; resuming sets timeScale to 1 whatever it was
	/// before pausing.
	/// </summary>
	public void pauseCam()
	{
		if(!paused)
		{
			Time.timeScale = 0f;
			paused = true;
		}
		else
		{
			Time.timeScale = 1f;
			paused = false;
		}
	}
	
	/// <summary>
	/// Worlds 0 to 3 each choose a leaderboard id, and any other world keeps the first default. For
	/// the lighting, worlds 0 and 1 use "hangar", 2 uses "forest" and 3 or higher use
	/// "haunted_house".
	/// </summary>
	public void loadWorld(int wid)
	{
		currentWorld = wid;
		
		string lb_string = "lb_tut";
		if(wid == 0) lb_string = "lb_tut"; else if(wid == 1) lb_string = "lb_hangar"; else if(wid == 2) lb_string = "lb_forest"; else if(wid == 3) lb_string = "lb_haunted_house";
		mh.SendMessage("setLeaderBoard", lb_string);
		
		if(wid <= 1)
			StartCoroutine(changeLights("hangar", 0.5f));
		else if(wid <= 2)
			StartCoroutine(changeLights("forest", 0.5f));
		else
			StartCoroutine(changeLights("haunted_house", 0.5f));
	}
	
	/// <summary>
	/// Coroutine for a world-mode start: it resets the camera if the endless results view was
	/// shown, zeroes every per-run counter, reloads the world scene if endless mode unloaded it,
	/// and then hands the level to levelContainer.wlc.
	/// </summary>
	public IEnumerator loadLevel(int lid)
	{
		if(cam_shown)
		{
			camAnim.Play("camDefault");
			cam_shown=false;
		}
		
		meters_run = 0;
		meters_run_damage = 0;
		ui.recharge_time = 0;
		gameType = "world";
		mh.SendMessage("setGameType", gameType);
		stars_ui.SetActive(true);
		meters_ui.SetActive(false);
		
		currentLevel = lid;
		// The int addition runs before the string concatenation, so world 1 with level_nmb 5 gives
		// "2-5".
		mh.SendMessage("setLevel", currentWorld+1 + "-" + ui.levelInfoContainers[currentLevel].level_nmb);
		score = 0;
		stars = 0;
		stars_collected[0] = 0;
		stars_collected[1] = 0;
		stars_collected[2] = 0;
		scoreText.text = score.ToString();
		
		shots_fired = 0;
		shots_hit = 0;
		levelCompleted = false;
		combo = 0;
		
		coins_level = 0;
		gameCoins = 0;
		crates_level = 0;
		enemies_level = 0;
		targets_level = 0;

		crates_ds = 0;
		enemies_ds = 0;
		energy_pickup = 0;
		targets_ds = 0;
		time_played = 0;
		
		char_obj.moveTarget = char_obj.load_target;
		
		bool loading = false;
		
		// Only after endless mode has unloaded the world scene: tips cycle every 3 seconds while
		// the endless scene is unloaded and the world scene loads.
		if(!worldLoaded)
		{
			InvokeRepeating("cycleTips", 0f, 3f);
			loading_mode.text = "LOADING WORLD MODE...";
			loading_bar.fillAmount = 0;
			loading_percentage.text = "0%";

			loading=true;
			yield return new WaitForSeconds(0.5f);
			
			if(endlessLoaded) unloadScene("endless");
			AsyncOperation async = SceneManager.LoadSceneAsync("deathrun_world_levels", LoadSceneMode.Additive);

			while (async.progress < 1) {
				// The bar runs 0.1 ahead of the real progress, so progress 0.45 shows 55%.
				loading_bar.fillAmount = async.progress + 0.1f;
				loading_percentage.text = string.Empty + Mathf.Round(loading_bar.fillAmount*100) + "%";
				
				// Above 0.8 no branch matches, so the last description stays on screen.
				if(async.progress <= 0.2f)
					loading_dsc.text = ".setting up levels";
				else if(async.progress <= 0.3f)
					loading_dsc.text = ".placing obstacles";
				else if(async.progress <= 0.4f)
					loading_dsc.text = ".placing coins";
				else if(async.progress <= 0.6f)
					loading_dsc.text = ".placing energy pickups";
				else if(async.progress <= 0.8f)
					loading_dsc.text = ".placing stars";

				yield return null;
			}
			
			worldLoaded = true;
			yield return new WaitForSeconds(0.5f);
		}

		CancelInvoke("cycleTips");
		
		// The loading UI is hidden only if this call showed it.
		if(loading == true)
		{
			StartCoroutine(ui.hideLoadingUI());
			loading = false;
		}
		
		// The boss references are copied before wlc loads the level.
		ui.boss1 = levelContainer.wlc.boss1;
		ui.boss2 = levelContainer.wlc.boss2;
		ui.boss3 = levelContainer.wlc.boss3;
		
		mh.SendMessage("startLevel");

		// The character is reset before the world and the level are built, and wlc.loadWorld must
		// run before wlc.loadLevel.
		char_obj.resetChar();	
		levelContainer.wlc.loadWorld(currentWorld);
		levelContainer.wlc.loadLevel(lid);
	}
	
	/// <summary>
	/// Levels 28, 53 and 78 are the ones completeBoss sends achievements for. They skip the fly-in:
	/// the camera is placed at z -8, an intro plays for 2 seconds and the run starts here. Every
	/// other level moves the camera from the level's endTarget back to startPos, and SmoothMove
	/// starts the run.
	/// </summary>
	public IEnumerator startCamAnim(string type)
	{
		if(currentLevel != 28 && currentLevel != 53 && currentLevel != 78)
		{
			float cam_pos = levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().endTarget.position.z;
			cam_mover.position = new Vector3(cam_mover.position.x, cam_mover.position.y, cam_pos);
			StartCoroutine(SmoothMove(cam_mover.position, startPos.position, camSpeed));
			camType = type;
		}
		else
		{
			cam_mover.position = new Vector3(cam_mover.position.x, cam_mover.position.y, -8);
			camAnim.Play("showBossIntro");
			bossFight_Title.SetActive(true);
			yield return new WaitForSeconds(2);
			char_obj.startGame();
			startTimer();
			pg.hideCurrentMission();
			bossFight_Title.SetActive(false);
		}
	}
	
	public Transform cam_mover;
	public Transform startPos;
	/// <summary>
	/// Duration in seconds of the SmoothMove fly-in.
	/// </summary>
	public float camSpeed = 2f;
	
	/// <summary>
	/// "default" makes SmoothMove start the run when it finishes; any other value shows the
	/// tutorial start button instead.
	/// </summary>
	public string camType = "default";
	
	/// <summary>
	/// Guards SmoothMove; while it is true, further calls return at once.
	/// </summary>
	public bool camActive = false;
	
	public GameObject bossFight_Title;
	
	/// <summary>
	/// Waits 0.25 seconds, then eases cam_mover from startpos to endpos. t grows by
	/// deltaTime/seconds, so with seconds 2 at 60 fps the move takes about 120 frames and stops
	/// while time is paused. When t reaches 1, the start action chosen by camType runs and
	/// camActive clears.
	/// </summary>
	public IEnumerator SmoothMove(Vector3 startpos,Vector3 endpos, float seconds)
	{ 
		if(!camActive)
		{
			var t= 0f;
			camActive = true;
			
			yield return new WaitForSeconds(0.25f);
			
			mh.SendMessage("enablePause");
			if(ui.allow_recording) mh.SendMessage("startRecording");
			
			while(t <= 1.0f)
			{
				t += Time.deltaTime/seconds;
				cam_mover.position = Vector3.Lerp(startpos,endpos, Mathf.SmoothStep(0f,1f,t));
				
				if(t >= 1f)
				{
					if(camType=="default")
					{
						char_obj.startGame();
						startTimer();		
					}
					else
						levelContainer.wlc.tut.showStartBtn();
					
					pg.hideCurrentMission();
					camActive = false;
					
					yield return null;
				}

				yield return null;
			}
		}
	}

	public Light main_light;
	/// <summary>
	/// Scratch palette filled by changeLights. Indices 0 to 4 drive the main light and the ambient
	/// sky, equator, ground and fog colours, so it needs five entries, and each world palette needs
	/// at least as many entries as this array.
	/// </summary>
	public Color[] new_colors;
	public Color[] hangar_colors;
	public Color[] forest_colors;
	public Color[] hh_colors;
	public string currentLight = "hangar";
	/// <summary>
	/// currentLight is updated before the fade, so a second request for the same world does nothing
	/// even while a fade runs. The starting colours are captured once and blended to the new
	/// palette over the given seconds; an unknown world name leaves new_colors unchanged and fades
	/// to whatever it held.
	/// </summary>
	public IEnumerator changeLights(string world, float seconds)
	{
		if(currentLight != world)
		{
			currentLight = world;
			
			var t= 0f;
			
			Color main_c = main_light.color;
			Color ambSky_c = RenderSettings.ambientSkyColor;
			Color ambEquator_c = RenderSettings.ambientEquatorColor;
			Color ambGround_c = RenderSettings.ambientGroundColor;
			Color fog_c = RenderSettings.fogColor;
		
			if(world == "hangar")
				for(int i=0; i < new_colors.Length; i++)
				{
					new_colors[i] = hangar_colors[i];
				}
			
			else if(world == "forest")
				for(int i=0; i < new_colors.Length; i++)
				{
					new_colors[i] = forest_colors[i];
				}
			
			else if(world == "haunted_house")
				for(int i=0; i < new_colors.Length; i++)
				{
					new_colors[i] = hh_colors[i];
				}
			

			while(t <= 1.0f)
			{
				t += Time.deltaTime/seconds;
				
				main_light.color = Color.Lerp(main_c,new_colors[0], Mathf.SmoothStep(0f,1f,t));
				RenderSettings.ambientSkyColor = Color.Lerp(ambSky_c, new_colors[1], Mathf.SmoothStep(0f,1f,t));
				RenderSettings.ambientEquatorColor = Color.Lerp(ambEquator_c, new_colors[2], Mathf.SmoothStep(0f,1f,t));
				RenderSettings.ambientGroundColor = Color.Lerp(ambGround_c, new_colors[3], Mathf.SmoothStep(0f,1f,t));
				RenderSettings.fogColor = Color.Lerp(fog_c, new_colors[4], Mathf.SmoothStep(0f,1f,t));
				
				if(t >= 1f)
				{
					yield return null;
				}

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Set when a world level finishes; it makes checkBonusScore run only once and switches
	/// increaseScore to slow pop texts.
	/// </summary>
	public bool levelCompleted;
	
	/// <summary>
	/// Cancelling first means a repeated call restarts the chain instead of adding a second
	/// one-second tick.
	/// </summary>
	public void startTimer()
	{
		CancelInvoke("startTimer");
		increaseTime();
	}
	
	/// <summary>
	/// Adds one second and schedules startTimer again. Invoke follows scaled time, so the count
	/// stops while timeScale is 0.
	/// </summary>
	public void increaseTime()
	{
		time_played += 1;
		Invoke("startTimer", 1f);
	}
	
	/// <summary>
	/// Boss levels end with the score as it stands, with no bonuses; the timer is cancelled and the
	/// game-over screen and save run at once.
	/// </summary>
	public void completeBoss(int nmb)
	{
		CancelInvoke("startTimer");
		levelCompleted = true;
		
		char_obj.finishBoss();
		
		StartCoroutine(ui.showGameOver(score,currentLevel,0,stars,stars_collected[0],stars_collected[1],stars_collected[2], "COMPLETED!"));
		pg.saveProgress();
		
		if(currentLevel == 28)
			mh.SendMessage("submitAchievement", "cb_ach_hangar_boss");
		else if(currentLevel == 53)
			mh.SendMessage("submitAchievement", "cb_ach_forest_boss");
		else if(currentLevel == 78)
			mh.SendMessage("submitAchievement", "cb_ach_hh_boss");
	}
	
	/// <summary>
	/// Moves the particle container to the finish z, then plays every finish particle in order 0.1
	/// seconds apart, with sound and a shake.
	/// </summary>
	public IEnumerator completeTutorialLevel(float finish)
	{
		Vector3 this_pos = particleContainer.position;
		this_pos.z = finish;
		particleContainer.position = this_pos;
		
		for(int i=0; i < finishParticles.Length; i++)
		{
			finishParticles[i].Play();sc.playSound(25);
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Runs once per world level, guarded by levelCompleted. It checks missions, then awards each
	/// bonus in turn with a 0.5-second pause. Each awarded bonus takes the next slot of
	/// finishParticles and particles_pos, so up to nine slots are used. The counters are added into
	/// pg's totals, and the game-over screen then shows the final score.
	/// </summary>
	public IEnumerator checkBonusScore(float energy, bool flawless, float finish)
	{
		if(!levelCompleted)
		{
			// The accuracy bonus is worth up to 1000 points, e.g. 30 hits from 40 shots gives 750.
			float shots_fA = shots_hit/shots_fired*1000;
			float shots_bonus = energy*1000;
			
			CancelInvoke("startTimer");
			levelCompleted = true;
			
			Vector3 this_pos = particleContainer.position;
			this_pos.z = finish;
			particleContainer.position = this_pos;
			
			// Starts at -1 so that the first awarded bonus uses slot 0.
			int t_f = -1;
			
			if(currentLevel == 3 && pg.currentMission==0)
				StartCoroutine(pg.showMissionComplete());
			
			// In these missions, more than 10 shots and an accuracy percentage of at least
			// pg.max_status complete the mission; 100% accuracy outside world 0 also sends the
			// accuracy achievement.
			if(pg.currentMission==6 || pg.currentMission==13 || pg.currentMission==26 || pg.currentMission==34 || pg.currentMission==42 || pg.currentMission==73 || pg.currentMission==78)
			{
				if(shots_fired > 10 && ((int)((shots_hit/shots_fired)*100)>=pg.max_status))
					StartCoroutine(pg.showMissionComplete());
				if(shots_fA >= 1000 && currentWorld != 0)
					mh.SendMessage("submitAchievement", "cb_ach_accuracy");
			}
			
			if(stars==3 && pg.currentMission==4)
				StartCoroutine(pg.showMissionComplete());
			if(flawless==true && pg.currentMission==3)
				StartCoroutine(pg.showMissionComplete());

			// Collection missions need more than one item and at least the level's maximum count.
			if(pg.currentMission==2 && coins_level>1 && coins_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_coins)
				StartCoroutine(pg.showMissionComplete());
			if(pg.currentMission==7 && crates_level>1 && crates_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_crates)
				StartCoroutine(pg.showMissionComplete());
			if(pg.currentMission==10 && targets_level>1 && targets_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_targets)
				StartCoroutine(pg.showMissionComplete());
	
			// The distance for the run is the player's z position at the finish.
			meters_run = char_obj.playerStrafeObject.position.z;
			pg.distance_covered = pg.distance_covered + meters_run;
			mh.SendMessage("trackDistance",(int)meters_run);
			
			// energy is used as a fraction, e.g. 0.42 is shown as "42% Energy left" and awards
			// 420. Level 0 or zero energy gives no energy bonus.
			if(currentLevel != 0 && energy>0)
			{
				if((energy*100)>=99 && currentWorld != 0)
					mh.SendMessage("submitAchievement", "cb_ach_energy");
				
				if(pg.currentMission==8 || pg.currentMission==16 || pg.currentMission==20 || pg.currentMission==28 || pg.currentMission==38 || pg.currentMission==76)
					if((energy*100) >= pg.max_status)
						StartCoroutine(pg.showMissionComplete());
				
				t_f ++;

				increaseScore((int)shots_bonus, particles_pos[t_f], ((int)((energy*100))) + "% Energy left" + "\n+" + ((int)shots_bonus).ToString("n0"));
				finishParticles[t_f].Play();
				sc.playSound(24);
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			// Needs more than 10 shots and at least 25% accuracy, e.g. 3 hits from 11 shots is 27%
			// and awards 272.
			if(shots_fired>10&&(int)((shots_hit/shots_fired)*100) >= 25)
			{
				t_f ++;

				finishParticles[t_f].Play();
				sc.playSound(24);
				increaseScore((int)shots_fA, particles_pos[t_f], ((int)((shots_hit/shots_fired)*100)) + "% Accuracy" + "\n+" + ((int)shots_fA).ToString("n0"));
				mh.SendMessage("trackAccuracy",(int)((shots_hit/shots_fired)*100));
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			// The shot totals are folded into pg whether or not the accuracy bonus was paid.
			pg.shots_fired = pg.shots_fired + shots_fired;
			pg.shots_hit = pg.shots_hit + shots_hit;
			
			if(coins_level>0 && coins_level>=levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_coins)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				// 25 points per coin, e.g. 12 coins gives 300.
				int coins_bonus = 25 * coins_level;
				increaseScore(coins_bonus, particles_pos[t_f], "ALL COINS COLLECTED!" + "\n+" + coins_bonus.ToString("n0"));
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			if(crates_level>0 && crates_level>=levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_crates)
			{
				t_f ++;
				finishParticles[t_f].Play();sc.playSound(24);
				int crates_bonus = 25 * crates_level;
				increaseScore(crates_bonus, particles_pos[t_f], "ALL CRATES DESTROYED!" + "\n+" + crates_bonus.ToString("n0"));
				mh.SendMessage("trackCrates",crates_level);
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			pg.crates_destroyed = pg.crates_destroyed + crates_level;
			
			if(targets_level>0 && targets_level>=levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_targets)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				int targets_bonus = 25 * targets_level;
				increaseScore(targets_bonus, particles_pos[t_f], "ALL TARGETS DESTROYED!" + "\n+" + targets_bonus.ToString("n0"));
				mh.SendMessage("trackTargets",targets_level);
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			pg.targets_destroyed = pg.targets_destroyed + targets_level;
			if(enemies_level>0 && enemies_level>=levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_enemies)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				// Enemies pay 50 each, twice the rate of the other collectables.
				int enemies_bonus = 50 * enemies_level;
				increaseScore(enemies_bonus, particles_pos[t_f], "ALL ENEMIES DESTROYED!" + "\n+" + enemies_bonus.ToString("n0"));
				mh.SendMessage("trackEnemies",enemies_level);
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			pg.enemies_killed = pg.enemies_killed + enemies_level;		
			if(time_played < time_limit)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				// With the default limit of 30 and 22 seconds played, the bonus is 8 * 50 = 400.
				float time_bonus = (time_limit-time_played)*50;
				increaseScore((int)time_bonus, particles_pos[t_f], "Time Bonus!" + "\n+" +  time_bonus.ToString("n0"));
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			pg.time_played = pg.time_played + time_played;
			
			// The current robot also accumulates its own play time and saves it.
			pg.robots[pg.currentRobot].GetComponent<robotInfo>().time_played = pg.robots[pg.currentRobot].GetComponent<robotInfo>().time_played + time_played;
			pg.robots[pg.currentRobot].GetComponent<robotInfo>().saveProgress();
			
			if(flawless==true)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				increaseScore(500, particles_pos[t_f], "FLAWLESS!" + "\n+500");
				mh.SendMessage("trackEvent", "Flawless");
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			if(stars==3)
			{
				t_f ++;

				finishParticles[t_f].Play();sc.playSound(24);
				increaseScore(500, particles_pos[t_f], "ALL STARS COLLECTED!" + "\n+500");
				
				if(currentWorld != 0) mh.SendMessage("submitAchievement", "cb_ach_star");
				shakeManager.Shake(0.2f,0.1f);
				yield return new WaitForSeconds(0.5f);
			}
			
			// The closing burst starts at the last slot used, so that slot plays again; if no
			// bonus was awarded, t_f is still -1 and there is no burst.
			if(t_f >= 0)
				for(int i=t_f; i < finishParticles.Length; i++)
				{
					finishParticles[i].Play();sc.playSound(25);
					shakeManager.Shake(0.2f,0.1f);
					yield return new WaitForSeconds(0.1f);
				}
				
			StartCoroutine(ui.showGameOver(score,currentLevel,0,stars,stars_collected[0],stars_collected[1],stars_collected[2],"COMPLETED!"));
			pg.saveProgress();	
		}
	}
	
	public Transform particleContainer;
    public Transform[] particles_pos;
	
	/// <summary>
	/// Computes the total that the bonus sequences would reach, without changing score, and returns
	/// it as a rich-text label. World levels apply the same bonus rules as checkBonusScore but read
	/// char_obj.flawless; levels 28, 53 and 78 return the raw score. The endless branch mirrors
	/// checkEndlessBonusScore.
	/// </summary>
	public string getFinalScore(float energy)
	{
		int f_score = score;
		
		if(gameType == "world")
		{
			if(currentLevel != 28 && currentLevel != 53 && currentLevel != 78)
			{
				if (currentLevel != 0 && energy > 0)
					f_score = f_score + (int)(energy * 1000);
				
				if (shots_fired > 10 && (int)((shots_hit / shots_fired) * 100) >= 25)
					f_score = f_score + (int)((shots_hit / shots_fired) * 1000);
				
				if(coins_level > 0 && coins_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_coins)
					f_score += 25 * coins_level;
				
				if(crates_level > 0 && crates_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_crates)
					f_score += 25 * crates_level;
					
				if(targets_level > 0 && targets_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_targets)
					f_score += 25 * targets_level;

				if(enemies_level > 0 && enemies_level >= levelContainer.wlc.ads[currentLevel].GetComponent<levelController>().max_enemies)
				{
					int enemies_bonus = 50 * enemies_level;
					f_score += 50 * enemies_level;
				}
				
				if(time_played < time_limit)
					f_score += (time_limit - time_played) * 50;
				
				if (char_obj.flawless == true)
					f_score += 500;
				
				if(stars == 3)
					f_score += 500;
			}
			else
				f_score = score;
		}
		else
		{
			// In endless mode, more than one shot is enough for the accuracy bonus, instead of the
			// world-mode threshold of more than ten.
			if (shots_fired > 1 && (int)((shots_hit / shots_fired) * 100) >= 25)
				f_score = f_score + (int)((shots_hit / shots_fired) * 1000);
			
			float ctf = meters_run;
			float mult = 1;
			
			// Each bound is exclusive, so exactly 100 m already gets 1.1, and 1200 m gets 1.3 and
			// adds 1560 points.
			if(meters_run < 100) mult = 1f;
			else if(meters_run < 250) mult = 1.1f;
			else if(meters_run < 500) mult = 1.2f;
			else if(meters_run < 1000) mult = 1.25f;
			else if(meters_run < 1500) mult = 1.3f;
			else if(meters_run < 2000) mult = 1.35f;
			else if(meters_run < 2500) mult = 1.4f;
			else if(meters_run < 3000) mult = 1.45f;
			else if(meters_run < 3500) mult = 1.55f;
			else if(meters_run < 4000) mult = 1.6f;
			else if(meters_run < 4500) mult = 1.65f;
			else if(meters_run < 5000) mult = 1.75f;
			else mult = 2f;
			
			f_score = f_score + (int)(ctf * mult);

			// A bonus needs more than one item, so a single star, crate, target or enemy adds
			// nothing.
			if(stars > 1)
			{
				int stars_bonus = stars * 25;
				f_score += stars_bonus;
			}
			
			if(crates_ds > 1)
			{
				int crates_bonus = crates_ds * 25;
				f_score += crates_bonus;
			}
			
			if(targets_ds > 1)
			{
				int targets_bonus = targets_ds * 25;
				f_score += targets_bonus;
			}
			
			if(enemies_ds > 1)
			{
				int enemies_bonus = enemies_ds * 25;
				f_score += enemies_bonus;
			}
		}
		
		return "SCORE: \n<size=100>" + f_score.ToString("n0") + "</size>";
	}
	
	public Transform endlessScorePos;
	public GameObject endlessStats;
	public Text el_score_label;
	public Animator el_score_anim;
	/// <summary>
	/// Ring index into el_bonus_obj and el_bonus_labels for the next bonus line.
	/// </summary>
	public int elb;
	public GameObject[] el_bonus_obj;
	public Text[] el_bonus_labels;
	/// <summary>
	/// Set when the endless results camera is shown; loadLevel and setupEndlessMode play
	/// "camDefault" and clear it before a new run.
	/// </summary>
	public bool cam_shown;
	public endlessController elc;
	
	/// <summary>
	/// Shows the endless results panel and adds each bonus to score one at a time. Each step fills
	/// the next bonus slot, plays a sound, pops the label with alternating animations, shakes, then
	/// waits 0.85 seconds. The distance bonus is always paid, and the others follow the
	/// getFinalScore rules. The end of the sequence stops the timer, shows the endless game-over
	/// screen and saves.
	/// </summary>
	public IEnumerator checkEndlessBonusScore()
	{
		yield return new WaitForSeconds(0.5f);
		
		cam_shown=true;
		endlessStats.SetActive(true);
		endlessStats.GetComponent<Animator>().Play("show", -1, 0);
		el_score_label.text = score.ToString("n0");
		elb = 0;
		
		ui.gameUI.Play("hide", -1, 0);
		yield return new WaitForSeconds(0.25f);
		
		float shots_fA = shots_hit/shots_fired*1000;
		
		if (shots_fired > 1 && (int)((shots_hit / shots_fired) * 100) >= 25)
		{
			int bonusAc = (int)shots_fA;
			score = score + bonusAc;
			
			el_bonus_obj[elb].SetActive(true);
			el_bonus_labels[elb].text = ((int)((shots_hit/shots_fired)*100)) + "% Accuracy" + "\n<SIZE=75>+" + bonusAc.ToString("n0") + "</SIZE>";
			mh.SendMessage("trackAccuracy",(int)((shots_hit/shots_fired)*100));
			
			sc.playSound(36);
			yield return new WaitForSeconds(0.1f);
			
			el_score_anim.Play("pop2", -1, 0);
			el_score_label.text=score.ToString("n0");
			
			elb ++;
			if(elb >= el_bonus_obj.Length) elb = 0;
			
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.85f);
		}
		
		float ctf = meters_run;
		string ctf_text = "m";
		
		float mult = 1;
		if(meters_run < 100) mult = 1f;
		else if(meters_run < 250) mult = 1.1f;
		else if(meters_run < 500) mult = 1.2f;
		else if(meters_run < 1000) mult = 1.25f;
		else if(meters_run < 1500) mult = 1.3f;
		else if(meters_run < 2000) mult = 1.35f;
		else if(meters_run < 2500) mult = 1.4f;
		else if(meters_run < 3000) mult = 1.45f;
		else if(meters_run < 3500) mult = 1.55f;
		else if(meters_run < 4000) mult = 1.6f;
		else if(meters_run < 4500) mult = 1.65f;
		else if(meters_run < 5000) mult = 1.75f;
		else mult = 2f;
		
		pg.shots_fired = pg.shots_fired + shots_fired;
		pg.shots_hit = pg.shots_hit + shots_hit;
		// The _level counters are added here while the bonuses use the _ds counters; every destroy
		// method increments both and setupEndlessMode zeroes both, so in endless mode they hold
		// the same count.
		pg.crates_destroyed = pg.crates_destroyed + crates_level;
		pg.enemies_killed = pg.enemies_killed + enemies_level;
		pg.time_played = pg.time_played + time_played;
		pg.targets_destroyed = pg.targets_destroyed + targets_level;
		
		pg.robots[pg.currentRobot].GetComponent<robotInfo>().time_played = pg.robots[pg.currentRobot].GetComponent<robotInfo>().time_played + time_played;
		pg.robots[pg.currentRobot].GetComponent<robotInfo>().saveProgress();
		
		pg.distance_covered = pg.distance_covered + meters_run;
		ctf = ctf * mult;
		// The submitted value is the distance in whole metres, not the score.
		mh.SendMessage("submitScore", (int)meters_run);
		
		// Under 1000 m the label is in metres, e.g. "850m ran!"; from 1000 m it is in kilometres
		// to two places, e.g. 2340 m gives "2.34km ran!".
		if(meters_run < 1000) ctf_text = meters_run.ToString("n0") + "m ran!"; else ctf_text = (meters_run/1000).ToString("F2") + "km ran!";
		mh.SendMessage("trackDistance",(int)meters_run);

		int ctf_bonus = (int)ctf;
		score = score + ctf_bonus;
		
		el_bonus_obj[elb].SetActive(true);
		el_bonus_labels[elb].text = ctf_text + "\n<SIZE=75>+" + ctf_bonus.ToString("n0") + "</SIZE>";
		
		sc.playSound(36);
		yield return new WaitForSeconds(0.1f);
		
		el_score_anim.Play("pop1", -1, 0);
		el_score_label.text=score.ToString("n0");
		
		elb ++;
		if(elb >= el_bonus_obj.Length) elb = 0;
			
		shakeManager.Shake(0.2f,0.1f);
		yield return new WaitForSeconds(0.85f);

		if(stars > 1)
		{
			int stars_bonus = stars * 25;
			score = score + stars_bonus;

			el_bonus_obj[elb].SetActive(true);
			el_bonus_labels[elb].text = stars + " STARS COLLECTED!" + "\n<SIZE=75>+" + stars_bonus.ToString("n0") + "</SIZE>";
			
			sc.playSound(36);
			yield return new WaitForSeconds(0.1f);
			
			el_score_anim.Play("pop2", -1, 0);
			el_score_label.text=score.ToString("n0");
			
			elb ++;
			if(elb >= el_bonus_obj.Length) elb = 0;
			
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.85f);
		}
		
		
		if(crates_ds > 1)
		{
			int crates_bonus = crates_ds * 25;
			score = score + crates_bonus;

	
			el_bonus_obj[elb].SetActive(true);
			el_bonus_labels[elb].text = crates_ds + " CRATES DESTROYED!" + "\n<SIZE=75>+" + crates_bonus.ToString("n0") + "</SIZE>";
			mh.SendMessage("trackCrates",crates_ds);
			
			sc.playSound(36);
			yield return new WaitForSeconds(0.1f);
			
			el_score_anim.Play("pop1", -1, 0);
			el_score_label.text=score.ToString("n0");
			
			elb ++;
			if(elb >= el_bonus_obj.Length) elb = 0;
			
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.85f);
		}
		
		if(targets_ds > 1)
		{
			int targets_bonus = targets_ds * 25;
			score = score + targets_bonus;

			el_bonus_obj[elb].SetActive(true);
			el_bonus_labels[elb].text = targets_ds + " TARGETS DESTROYED!" + "\n<SIZE=75>+" + targets_bonus.ToString("n0") + "</SIZE>";
			mh.SendMessage("trackTargets",targets_ds);
			
			sc.playSound(36);
			yield return new WaitForSeconds(0.1f);
			
			el_score_anim.Play("pop2", -1, 0);
			el_score_label.text=score.ToString("n0");
			
			elb ++;
			if(elb >= el_bonus_obj.Length) elb = 0;
			
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.85f);
		}
		
		if(enemies_ds > 1)
		{
			int enemies_bonus = enemies_ds * 25;
			score = score + enemies_bonus;

			el_bonus_obj[elb].SetActive(true);
			el_bonus_labels[elb].text = enemies_ds + " ENEMIES DESTROYED!" + "\n<SIZE=75>+" + enemies_bonus.ToString("n0") + "</SIZE>";
			mh.SendMessage("trackEnemies",enemies_ds);
			
			sc.playSound(36);
			yield return new WaitForSeconds(0.1f);
			
			el_score_anim.Play("pop1", -1, 0);
			el_score_label.text=score.ToString("n0");
			
			elb ++;
			if(elb >= el_bonus_obj.Length) elb = 0;
			
			shakeManager.Shake(0.2f,0.1f);
			yield return new WaitForSeconds(0.85f);
		}		

		CancelInvoke("startTimer");
		sc.playSound(26);
		StartCoroutine(ui.showEndlessGameOver(score));
		pg.saveProgress();
	}
	
	public void hideEndlessBonusUI()
	{
		for(int i=0; i < el_bonus_obj.Length; i++)
			el_bonus_obj[i].SetActive(false);
		
		endlessStats.SetActive(false);
	}
	
	/// <summary>
	/// "endless" runs the endless bonus sequence; any other state string is shown as the game-over
	/// title with the score as it stands. The save runs here now and, for endless, again at the end
	/// of the bonus sequence.
	/// </summary>
	public void finishLevel(string state)
	{
		if(state == "endless")
			StartCoroutine(checkEndlessBonusScore());
		else
			StartCoroutine(ui.showGameOver(score,currentLevel,0,stars,stars_collected[0],stars_collected[1],stars_collected[2],state));
		
		pg.saveProgress();
	}
	
	/// <summary>
	/// The endless counterpart of loadLevel. loading_endless stays true until the run starts, which
	/// keeps Update from reading distance during setup. It also clears the mission and damage
	/// baselines, picks the world's endless leaderboard, swaps the world scene for the endless one
	/// if needed, and then starts the run and the timer directly.
	/// </summary>
	public IEnumerator setupEndlessMode(int wid)
	{
		if(cam_shown)
		{
			camAnim.Play("camDefault");
			cam_shown=false;
		}
		
		currentWorld = wid;
		loading_endless = true;
		meters_run = 0;
		meters_run_damage = 0;
		meters_runs_mission = 0;
		damagePos = 0;
		gameCoins = 0;
		
		ui.recharge_time = 0;
		gameType = "endless";
		mh.SendMessage("setGameType", gameType);
		mh.SendMessage("startLevel");
		stars_ui.SetActive(false);
		meters_ui.SetActive(true);

		score = 0;
		stars = 0;
		stars_collected[0] = 0;
		stars_collected[1] = 0;
		stars_collected[2] = 0;
		scoreText.text = score.ToString();
		
		shots_fired = 0;
		shots_hit = 0;
		
		combo = 0;
		
		time_played = 0;
		
		crates_ds = 0;
		enemies_ds = 0;
		energy_pickup = 0;
		targets_ds = 0;
		crates_level = 0;
		enemies_level = 0;
		targets_level = 0;
		
		levelCompleted = false;
		
		string lb_string = "lb_endless";
		if(wid == 0) lb_string = "lb_endless"; else if(wid == 1) lb_string = "lb_endless_hangar"; else if(wid == 2) lb_string = "lb_endless_forest"; else if(wid == 3) lb_string = "lb_endless_haunted_house";
		mh.SendMessage("setLeaderBoard", lb_string);
		
		char_obj.moveTarget = char_obj.load_target;

		bool loading=false;

		if(!endlessLoaded)
		{
			InvokeRepeating("cycleTips", 0f, 3f);
			loading_mode.text = "LOADING ENDLESS MODE...";
			loading_bar.fillAmount = 0;
			loading_percentage.text = "0%";
			loading=true;
			
			yield return new WaitForSeconds(0.5f);
			
			if(worldLoaded) unloadScene("world");
			AsyncOperation async = SceneManager.LoadSceneAsync("deathrun_endless_levels", LoadSceneMode.Additive);

			while (async.progress < 1) {
				loading_bar.fillAmount = async.progress + 0.1f;
				loading_percentage.text = string.Empty + Mathf.Round(loading_bar.fillAmount*100) + "%";
				
				if(async.progress <= 0.2f)
					loading_dsc.text = ".setting up sectors";
				else if(async.progress <= 0.3f)
					loading_dsc.text = ".placing obstacles";
				else if(async.progress <= 0.4f)
					loading_dsc.text = ".placing coins";
				else if(async.progress <= 0.6f)
					loading_dsc.text = ".placing energy pickups";
				else if(async.progress <= 0.8f)
					loading_dsc.text = ".placing stars";

				yield return null;
			}
			
			endlessLoaded = true;
			yield return new WaitForSeconds(0.5f);
		}

		CancelInvoke("cycleTips");
		
		if(loading == true)
		{
			StartCoroutine(ui.hideLoadingUI());
			loading = false;
		}

		StartCoroutine(pg.showCurrentMission("pop"));
		char_obj.resetChar();
		if(ui.allow_recording) mh.SendMessage("startRecording");
		endlessController.elc.startEndlessMode(wid);
		
		char_obj.startGame();
		startTimer();
		loading_endless = false;
	}
	
	public Text loadtips;
	public Text pausetips;
	public string[] playtips;
	
		
	public bool loading_endless;
	
	
	/// <summary>
	/// Picks the loading tip and the pause tip independently; Random.Range with int bounds excludes
	/// the maximum, so every entry is reachable, and playtips needs at least one entry.
	/// </summary>
	public void cycleTips()
	{
		loadtips.text = playtips[UnityEngine.Random.Range(0, playtips.Length)];
		pausetips.text = playtips[UnityEngine.Random.Range(0, playtips.Length)];
	}
	
	/// <summary>
	/// "world" unloads the world levels scene; any other string unloads the endless scene. The flag
	/// is cleared so that the next loadLevel or setupEndlessMode loads that scene again, and memory
	/// cleanup follows.
	/// </summary>
	public void unloadScene(string scene)
	{
		if(scene == "world")
		{
			SceneManager.UnloadScene("deathrun_world_levels");
			worldLoaded = false;
		}
		else
		{
			SceneManager.UnloadScene("deathrun_endless_levels");
			endlessLoaded = false;
		}

		StartCoroutine(cleanMemory());
	}
	
	public Image loading_bar;
	public Text loading_percentage;
	public Text loading_mode;
	public Text loading_dsc;

	public GameObject stars_ui, meters_ui;
	/// <summary>
	/// meters_run is the player's z; meters_run_damage is the distance since damagePos;
	/// meters_runs_mission is the baseline that the distance missions measure from.
	/// </summary>
	public float meters_run, meters_run_damage, meters_runs_mission, damagePos;
	public Text meters_label;
	public bool endlessLoaded;

	/// <summary>
	/// In endless mode outside setup, tracks distance every frame, updates the label, checks the
	/// distance missions and sends tier achievements. The debug keys work in every mode.
	/// </summary>
	void Update()
	{
		if(gameType == "endless")
		{
			if(!loading_endless)
			{
				float last_meters = meters_run;
				meters_run = char_obj.playerStrafeObject.position.z;
				meters_run_damage = meters_run - damagePos;

				if(meters_run < 1000) 
					meters_label.text = meters_run.ToString("n0") + " m"; 
				else 
					meters_label.text = (meters_run/1000).ToString("F2") + " km";
					
					// mission complete
					
				if(pg.currentMission == 9 || pg.currentMission == 18 || pg.currentMission == 32 || pg.currentMission == 43 || pg.currentMission == 46)
					if(meters_run - meters_runs_mission >= pg.max_status)
						StartCoroutine(pg.showMissionComplete());

				// These missions count only the distance run since damagePos.
				if(pg.currentMission == 14 || pg.currentMission == 24 || pg.currentMission == 35 || pg.currentMission == 39 || pg.currentMission == 49 || pg.currentMission == 54 || pg.currentMission == 61 || pg.currentMission == 69 || pg.currentMission == 75 || pg.currentMission == 79 || pg.currentMission == 83 || pg.currentMission == 88 || pg.currentMission == 94 || pg.currentMission == 99)
					if(meters_run_damage - meters_runs_mission >= pg.max_status)
						StartCoroutine(pg.showMissionComplete());
				
				// achievements	
					
				if(last_meters < 750 && meters_run >= 750) mh.SendMessage("submitAchievement", "cb_ach_endless_tier_1"); else
				if(last_meters < 1500 && meters_run >= 1500) mh.SendMessage("submitAchievement", "cb_ach_endless_tier_2"); else
				if(last_meters < 5000 && meters_run >= 5000) mh.SendMessage("submitAchievement", "cb_ach_endless_tier_3"); else
				if(last_meters < 10000 && meters_run >= 10000) mh.SendMessage("submitAchievement", "cb_ach_endless_tier_4");
			}
				
		}
		if(Input.GetKeyUp("d")) 
			pauseCam();
		
		if (Input.GetKeyDown("s"))
			StartCoroutine(takeScreenShot());

		if (Input.GetKeyDown("z"))
			cycleRobots();
	}

	public GameObject uiCam_ss;
	
	/// <summary>
	/// Hides uiCam_ss for the capture, renders the active camera into a resWidth by resHeight
	/// texture and reads it back, then asks ScreenCapture for a timestamped file. superSize 2.5 is
	/// cast to an int, so the capture is scaled by 2. The hidden UI comes back after 0.5 seconds.
	/// </summary>
	public IEnumerator takeScreenShot()
	{
		float superSize = 2.5f;
		uiCam_ss.SetActive(false);
     	yield return new WaitForEndOfFrame();

		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		cameras[cid].targetTexture = rt;
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		cameras[cid].Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		RenderTexture.active = null;
		cameras[cid].targetTexture=null;

		Destroy(rt);
		
		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		ScreenCapture.CaptureScreenshot("E:/DeathRun/Marketing/Ingame Screenshots/cb_ipad_screenshot_" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".png", (int)superSize);
		print("screenshot taken");

		yield return new WaitForSeconds(0.5f);
		uiCam_ss.SetActive(true);
	}

	public int resWidth = 1920;
    public int resHeight = 1080;
	
	public int rid;
	public int crates_ds;
	public int targets_ds;
	public int gameCoins;
	public int energy_pickup;
	public int enemies_ds;
	
	/// <summary>
	/// Cycles through five robots, 0 to 4, through pg.selectRobot and restarts the run animation so
	/// the new model is shown running.
	/// </summary>
	public void cycleRobots()
	{
		rid ++;
		if(rid >= 5) rid = 0;
		
		pg.rid = rid;
		pg.selectRobot();
		
		char_obj.char_anim.CrossFade("run",0.1f);
	}
	
	/// <summary>
	/// Restarts the same level or endless world; in world mode the three star animators are also
	/// reset to "default".
	/// </summary>
	public void restartGame()
	{
		if(gameType == "world")
		{
			StartCoroutine(loadLevel(currentLevel));
			ui.recharge_time = 0;
			starAnimator[0].Play("default");
			starAnimator[1].Play("default");
			starAnimator[2].Play("default");
		}
		else
		{
			StartCoroutine(setupEndlessMode(currentWorld));
			ui.recharge_time = 0;
		}
	}
	
	/// <summary>
	/// Only waits for the given delay and does nothing else.
	/// </summary>
	public static IEnumerator delayScript(float delay)
	{
		yield return new WaitForSeconds(delay);
	}
	
	/// <summary>
	/// Collects garbage, waits 0.3 seconds, releases the character's three Release targets, then
	/// unloads assets that are no longer referenced.
	/// </summary>
	public IEnumerator cleanMemory()
	{
		GC.Collect();
		yield return new WaitForSeconds(0.3f);
		char_obj.charDeath.Release();
		char_obj.uiRobot.Release();
		char_obj.uiCrate.Release();
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Both counters grow by one: crates_ds is what endless bonuses read and crates_level is what
	/// world bonuses and the pg totals use. pg.crates_destroyed holds the earlier runs' total, so
	/// the sum checked below is the lifetime count. Because it rises by one each time, the
	/// exact-equality tests fire once as each threshold is reached.
	/// </summary>
	public void destroyCrate()
	{
		crates_ds += 1;
		crates_level += 1;
		
		// Mission Status
		if(pg.currentMission == 1 || pg.currentMission == 11 || pg.currentMission == 17 || pg.currentMission == 23 || pg.currentMission == 29 || pg.currentMission == 36 || pg.currentMission == 44 || pg.currentMission == 50 || pg.currentMission == 57 || pg.currentMission == 63 || pg.currentMission == 70 || pg.currentMission == 77 || pg.currentMission == 85 || pg.currentMission == 92 || pg.currentMission == 97)
			pg.showMissionStatus();

		// Achievements
		if(pg.crates_destroyed + crates_ds == 100) mh.SendMessage("submitAchievement", "cb_ach_crates_tier_1"); else
		if(pg.crates_destroyed + crates_ds == 1000) mh.SendMessage("submitAchievement", "cb_ach_crates_tier_2"); else
		if(pg.crates_destroyed + crates_ds == 5000) mh.SendMessage("submitAchievement", "cb_ach_crates_tier_3"); else
		if(pg.crates_destroyed + crates_ds == 10000) mh.SendMessage("submitAchievement", "cb_ach_crates_tier_4");
		
		freezeGame();
	}
		
	/// <summary>
	/// Same pattern as destroyCrate, for targets and their missions and achievements.
	/// </summary>
	public void destroyTarget()
	{
		targets_ds += 1;
		targets_level += 1;
		
		// Mission Status
		if(pg.currentMission == 5 || pg.currentMission == 15 || pg.currentMission == 22 || pg.currentMission == 31 || pg.currentMission == 37 || pg.currentMission == 47 || pg.currentMission == 55 || pg.currentMission == 60 || pg.currentMission == 67 || pg.currentMission == 72 || pg.currentMission == 82 || pg.currentMission == 90 || pg.currentMission == 98)
			pg.showMissionStatus();
		
		// Achievements
		if((pg.targets_destroyed + targets_ds) == 100) mh.SendMessage("submitAchievement", "cb_ach_targets_tier_1"); else
		if((pg.targets_destroyed + targets_ds) == 1000) mh.SendMessage("submitAchievement", "cb_ach_targets_tier_2"); else
		if((pg.targets_destroyed + targets_ds) == 5000) mh.SendMessage("submitAchievement", "cb_ach_targets_tier_3"); else
		if((pg.targets_destroyed + targets_ds) == 10000) mh.SendMessage("submitAchievement", "cb_ach_targets_tier_4");
		
		freezeGame();
	}
	
	/// <summary>
	/// With ui.coins_doubled set, a coin of value 5 adds 10 to both pg.coins and gameCoins.
	/// coins_level counts pickups, not value, and it is what the all-coins bonus compares with the
	/// level's max_coins.
	/// </summary>
	public void collectCoin(int value)
	{
		if(ui.coins_doubled==true)
		{
			pg.coins = pg.coins + (value * 2);
			gameCoins = gameCoins + (value*2);
		}
		else
		{
			pg.coins = pg.coins + value;
			gameCoins = gameCoins + value;
		}
		
		coins_level++;
		sc.playSound(1);
		pg.coins_label.text = pg.coins.ToString("n0") + string.Empty;
		
		if(pg.currentMission == 12 || pg.currentMission == 21 || pg.currentMission == 27 || pg.currentMission == 33 || pg.currentMission == 41 || pg.currentMission == 48 || pg.currentMission == 53 || pg.currentMission == 59 || pg.currentMission == 66 || pg.currentMission == 71 || pg.currentMission == 81 || pg.currentMission == 87 || pg.currentMission == 95)
			pg.showMissionStatus();
	}
	
	/// <summary>
	/// In world mode value must be 1 to 3; it picks the star slot and plays the animator at
	/// value-1. Endless mode only counts stars. Every star also adds one to pg.stars.
	/// </summary>
	public void collectStar(int value)
	{
		if(gameType == "world")
		{
			stars ++;
			
			if(value == 1) stars_collected[0]=1;
			else if(value == 2) stars_collected[1]=1;
			else if(value == 3) stars_collected[2]=1;

			starAnimator[value-1].Play("collect");
		}
		else
			stars ++;
		
		pg.stars = pg.stars + 1;
	}
	
	/// <summary>
	/// Adds one to pg.energy and counts the pickup for this run.
	/// </summary>
	public void collectEnergy(float value)
	{
		pg.energy = pg.energy + 1;
		energy_pickup ++;
	}
	
	/// <summary>
	/// Mission 17 also appears in the crate list, so it is shown here for any enemy. The listed
	/// generic enemy missions show status for every enemy type; otherwise only the matching type's
	/// missions do. The achievement tiers use the same lifetime sum as the crate ones.
	/// </summary>
	public void destroyEnemy(string type)
	{
		enemies_ds ++;
		enemies_level ++;
		
		// missions status
		if(pg.currentMission == 17)
			pg.showMissionStatus();
		
		if(pg.currentMission == 19 || pg.currentMission == 25 || pg.currentMission == 30 || pg.currentMission == 52 || pg.currentMission == 64 || pg.currentMission == 74 || pg.currentMission == 86 || pg.currentMission == 93)
				pg.showMissionStatus();
		else
		{
			if(type == "mol")
			{
				if(pg.currentMission == 40 || pg.currentMission == 68 )
				pg.showMissionStatus();
			
			}
			else if(type == "worm")
			{
				if(pg.currentMission == 45)
				pg.showMissionStatus();
			}
			else if(type == "bat")
			{
				if(pg.currentMission == 51 || pg.currentMission == 58 || pg.currentMission == 65  || pg.currentMission == 84 || pg.currentMission == 89 )
					pg.showMissionStatus();
			}
			else if(type == "spider")
			{
				if(pg.currentMission == 56 || pg.currentMission == 62)
					pg.showMissionStatus();
			}
			else if(type == "ghost")
			{
				if(pg.currentMission == 80 || pg.currentMission == 91 || pg.currentMission == 96)
					pg.showMissionStatus();
			}
		}
		
		// achievements
		if(pg.enemies_killed + enemies_ds == 100) 
			mh.SendMessage("submitAchievement", "cb_ach_enemies_tier_1"); 
		else if(pg.enemies_killed + enemies_ds == 1000) 
			mh.SendMessage("submitAchievement", "cb_ach_enemies_tier_2"); 
		else if(pg.enemies_killed + enemies_ds == 5000) 
			mh.SendMessage("submitAchievement", "cb_ach_enemies_tier_3"); 
		else if(pg.enemies_killed + enemies_ds == 10000) 
			mh.SendMessage("submitAchievement", "cb_ach_enemies_tier_4");
		
		freezeGame();
	}
	
	/// <summary>
	/// Uses unscaled time because timeScale itself is being eased from 1 to 0, and scaled time
	/// would stall the fade.
	/// </summary>
	public IEnumerator slowDownGame(float seconds)
	{
		float t= 0f;
			
		while(t <= 1.0f)
		{
			t += Time.unscaledDeltaTime/seconds;
			Time.timeScale = Mathf.Lerp(1f,0f, Mathf.SmoothStep(0f,1f,t));
			
			if(t >= 1f)
				yield return null;
				
			yield return null;
		}
	}
	
	/// <summary>
	/// Clears touch and strafe input before and after easing timeScale back to 1, so a direction
	/// held during slow motion does not carry over. The final assignment leaves the speed at
	/// exactly 1.
	/// </summary>
	public IEnumerator speedUpGame(float seconds)
	{
		float t= 0f;
		char_obj.touchRight = false;
		char_obj.touchLeft = false;
		char_obj.moveRight(false);
		char_obj.moveLeft(false);
		
		while(t <= 1.0f)
		{
			t += Time.unscaledDeltaTime/seconds;
			Time.timeScale = Mathf.Lerp(0f,1f, Mathf.SmoothStep(0f,1f,t));

			if(t >= 1f)
				yield return null;
				
			yield return null;
		}
		char_obj.touchRight = false;
		char_obj.touchLeft = false;
		char_obj.moveRight(false);
		char_obj.moveLeft(false);
		Time.timeScale=1f;
	}
	
	/// <summary>
	/// Restores normal speed over 0.1 seconds and stops the character, then after one second hides
	/// the endless sectors or the world levels, depending on the mode.
	/// </summary>
	public IEnumerator stopGame()
	{
		StartCoroutine(speedUpGame(0.1f));
		char_obj.stopChar();
		yield return new WaitForSeconds(1f);
		
		if(gameType == "endless")
			endlessController.elc.hideSectors();
		else if(gameType == "world")
			levelContainer.wlc.hideLevels();
	}
	
	public void freezeGame()
	{
	}
}
