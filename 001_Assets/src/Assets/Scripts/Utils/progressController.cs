/*
 * Keeps the player's saved progress and drives the screens built on it: a chain of missions, the
 * coin balance and statistics, choosing and upgrading robots, unlocking robots and parts, and a
 * set of reward popups. All counters live in fields. saveProgress writes them to PlayerPrefs as
 * one underscore-joined string and loadProgress reads them back, while each robot's own data is
 * loaded and saved through its robotInfo. A mission runs from showCurrentMission, through
 * showMissionStatus once per progress event, to showMissionComplete and hideMissionComplete, which
 * shows the next mission; mission_message_active and mission_completed decide which label is
 * updated and stop a completion from firing twice. The chosen robot is tracked by rid:
 * setRobotInfo fills the workshop panel, and selectRobot or setUpgradeStats copies that robot's
 * parts and upgrade-scaled stats into char_obj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class progressController : MonoBehaviour
{
	/// <summary>
	/// Cleared by disableMissions once the last mission is done; while it is false, no mission
	/// banner, status popup or completion is shown.
	/// </summary>
	public bool missions_active = true;
	/// <summary>
	/// Set when a completion starts and cleared again by showCurrentMission; while it is true,
	/// further progress events and completion calls are ignored, so one mission cannot pay out
	/// twice.
	/// </summary>
	public bool mission_completed;
	/// <summary>
	/// Parallel to mission_progress: entry i is the text of mission i, and mission_labels.Length is
	/// the mission count used to detect the end of the chain.
	/// </summary>
	public string[] mission_labels;
	/// <summary>
	/// Target count for each mission; a value of 0 or less means the mission has no counter, and
	/// its status row stays hidden.
	/// </summary>
	public int[] mission_progress;

	/// <summary>
	/// Zero-based index of the active mission, which is also the number of missions already
	/// completed; it is saved and shown as the completed count.
	/// </summary>
	public int currentMission;
	/// <summary>
	/// Count toward the active mission's target; it goes back to 0 on completion and, for some
	/// missions, in resetMissionStatus.
	/// </summary>
	public int currentProgress;
	/// <summary>
	/// Copy of mission_progress for the active mission, compared with currentProgress to decide
	/// when the mission is complete.
	/// </summary>
	public int max_status;

	/// <summary>
	/// Spendable balance; coins_label is its on-screen copy, which reduceCoins and showCoinsGained
	/// animate.
	/// </summary>
	public int coins;
	public Text coins_label;
	public int stars;
	public int energy;
	public int enemies_killed;
	public int crates_destroyed;
	/// <summary>
	/// Held as a float but rounded when saved, so loadProgress can parse it back as an integer.
	/// </summary>
	public float distance_covered;
	public int targets_destroyed;

	/// <summary>
	/// Whole seconds, formatted for display by convertTimeString.
	/// </summary>
	public int time_played;
	/// <summary>
	/// Together with shots_hit this gives the accuracy percentage shown by loadProgress.
	/// </summary>
	public float shots_fired;
	public float shots_hit;

	/// <summary>
	/// A value of 1 or more unlocks endless mode; loadProgress and the unlock methods then hide
	/// endless_btns[0] and show endless_btns[1].
	/// </summary>
	public int game_modes;

	public GameObject mission_complete_object;
	public Text mission_complete_label;
	public RectTransform mission_complete_label_length;
	public Text go_mission_label;
	/// <summary>
	/// When set, Start deletes every PlayerPrefs key before anything is loaded.
	/// </summary>
	public bool reset;

	public Animator pauseAnim;
	public GameObject mission_object;
	public Text mission_label;

	public GameObject mission_status;
	public Text mission_status_label;

	public RectTransform mission_label_length;
	/// <summary>
	/// True while the current-mission banner is open; progress updates then go to the banner's own
	/// counter instead of opening the separate status popup.
	/// </summary>
	public bool mission_message_active;
	/// <summary>
	/// Padding added to a label's measured width to size the background of its popup.
	/// </summary>
	public float box_value = 500;

	public GameObject status_object;
	public Text status_label;
	public bool statusActive;

	public GameObject[] endless_btns;

	/// <summary>
	/// Statistics labels addressed by fixed index: 0 distance, 1 time, 2 accuracy, 3 crates, 4
	/// enemies, 5 robots unlocked, 6 robots upgraded, 7 favourite robot, 8 worlds, 9 stars, 10
	/// missions, 11 overall completion.
	/// </summary>
	public Text[] progressTexts;
    public Image progressBar;

    /// <summary>
    /// Largest per-robot play time found by loadProgress; fav_robot is the index of the robot that
    /// has it, and showStatsRobot displays that robot.
    /// </summary>
    public int robot_played;
    public int fav_robot;

    public GameObject missionItemPrefab;
    public RectTransform missionContainer;

    /// <summary>
    /// One list row per mission, filled by createMissionUI; it does not instantiate element 0, so
    /// that entry must already be assigned.
    /// </summary>
    public missionItem[] missionItems;
    public ScrollRect scroller;
    /// <summary>
    /// Lets createMissionUI build the rows once and only update them on later calls.
    /// </summary>
    public bool missions_created;

    public RectTransform mission_bg;
    public RectTransform mission_mask;

    public Text missions_label;

    /// <summary>
    /// Index of the robot whose stats were last applied to char_obj; resetUIRobot shows this one
    /// rather than rid.
    /// </summary>
    public int currentRobot;
	/// <summary>
	/// Index into robots of the robot shown in the workshop; selectRobot saves it and Start
	/// restores it.
	/// </summary>
	public int rid;
	/// <summary>
	/// Robot objects that each carry a robotInfo; several methods hard-code indices 1 to 4 for the
	/// robots that are built from parts, so the order matters.
	/// </summary>
	public GameObject[] robots;
	public GameObject locked_ui;
	public GameObject unlocked_ui;
	public Text unlock_label;
	public Image speed_sprite;
	public Image damage_sprite;
	public RectTransform damage_sprite_upg_size;
	public Image damage_sprite_upg;

	public Image armor_sprite;
	public RectTransform armor_sprite_upg_size;
	public Image armor_sprite_upg;
	public Text robot_name_label;
	public Text robot_upgrades_label;

	public Text upgrade_name_label;
	public Text upgrade_description_label;
	public Text upgrade_price_label;
    public Sprite[] upgradeSprites;
    public Image[] upgradeImages;
    public GameObject uppgrade_btn;

    public Text piecesLabel;
    public Animator rs_anim;

    public GameObject select_robot_btn;
    public GameObject buy_robot_btn;

    /// <summary>
    /// Cursor used by setPrice, which increments it before each write.
    /// </summary>
    public int upi;
    public GameObject[] upgrade_alerts;
    public Text buy_price_label;
    /// <summary>
    /// Upgrade slot last opened by showUpgrade (jetpack, energy, weapon or armor); upgradePowerup
    /// and the hide animations act on it.
    /// </summary>
    public string currentUpgrade;

    /// <summary>
    /// Price of the next level of currentUpgrade, set by showUpgrade and charged by upgradePowerup.
    /// </summary>
    public int currentUpgradePrice;

    public Animator robotCam;

    public bool started;

    //bottom panel
    public charController char_obj;
    /// <summary>
    /// One container per robot, indexed like robots; only the selected robot's container stays
    /// active.
    /// </summary>
    public GameObject[] bulletContainers;

    /// <summary>
    /// Popups by the index used below: 0 upgrade done, 1 not enough coins, 2 shop, 3 coins gained,
    /// 4 world or game-mode unlock, 5 error, 6 titled message.
    /// </summary>
    public GameObject[] unlockPopups;

    public Sprite[] upg_icons;
    public Text upg_unlock_title;
    public Text upg_unlock_subtitle;
    public Image upg_type_icon;
    public Text upg_lvl_nmb;

    public Image unlock_image;
    public Sprite[] unlock_sprites;
    public Sprite[] game_mode_icons;
    public Text unlock_title;
    public Text unlock_subtext;

    public Text error_text;
    public Text mp_title;
    public Text mp_message;

    public Text coins_header;
    public Text coins_earned;
    public Sprite[] coins_double_sprites;
    public Image[] coins_double_images;
    public GameObject coins_double_btn;

    public GameObject robotUnlockPopup;
    public Text rbu_title;
    public Text rbu_subtitle;
    public GameObject[] uiPieces;
    /// <summary>
    /// Two canvas groups that are made interactive while the robot unlock popup is open and made
    /// inert again when it closes.
    /// </summary>
    public CanvasGroup[] dragCanvas;

    public GameObject pieces_obj;

  

    /// <summary>
    /// The order matters: the optional wipe must come first, checkUpgradesAchievements loads every
    /// robot's saved levels, loadProgress restores currentMission before checkMissions reads it,
    /// and selectRobot needs rid and the loaded levels.
    /// </summary>
    void Start()
    {
        if (reset == true) resetProgress();

        // Falls back to robot 0 when no selection has been saved.
        if (PlayerPrefs.HasKey("rr_selected_robot")) rid = PlayerPrefs.GetInt("rr_selected_robot");
        else rid = 0;

		checkUpgradesAchievements();
        loadProgress();
        selectRobot();
        checkMissions();


	}

    /// <summary>
    /// completed mission
    /// </summary>
	public IEnumerator showMissionComplete()
    {
        // Runs once per mission, because the mission_completed flag set below blocks a second call
        // until showCurrentMission clears it. It pays the reward, advances the chain and closes
        // the popup after three seconds.
        if (missions_active == true && !mission_completed)
        {
            mission_completed = true;
            mission_complete_object.SetActive(true);

            mission_complete_object.GetComponent<Animator>().Play("showPop");
            pauseAnim.Play("moveDown_single", -1, 0f);
            gameController.ggc.sc.playUISound(0);

            // Reports the index of the mission just finished; currentMission is advanced only
            // further down.
            gameController.ggc.mh.SendMessage("trackMissions", currentMission);

            string reward = "";

            // Indices 9, 19, 24, 35, 44, 49, 59 and 74 pay a robot part through collectPart.
            // showCurrentMission, setGoMission and createMissionUI test the same indices, so a
            // change here must be made in all four places.
            if (currentMission == 9)
            {
               StartCoroutine(collectPart("toy", 5));
               reward = "MODEL TOY-42'S RIGHT ARM";
            }
            else if (currentMission == 19)
            {
                StartCoroutine(collectPart("toy", 4));
                reward = "MODEL TOY-42'S RIGHT LEG";
            }
            else if(currentMission == 24)
            {
                StartCoroutine(collectPart("pig", 0));
                reward = "MODEL PGBT-3'S ARMOR!";
                // currentMission is zero-based, so index 24 is the 25th mission and matches the
                // 25-mission achievement; indices 49 and 99 follow the same rule for 50 and 100.
                gameController.ggc.mh.SendMessage("submitAchievement","cb_ach_missions_25");
            }
            else if(currentMission == 35)
            {
                StartCoroutine(collectPart("pig", 1));
                reward = "MODEL PGBT-3'S LEFT JETPACK!";
            }
            else if(currentMission == 44)
            {
                StartCoroutine(collectPart("cannon", 1));
                reward = "MODEL TNK-69'S CANNON!";
            }
            else if(currentMission == 49)
            {
                StartCoroutine(collectPart("cannon", 3));
                reward = "MODEL TNK-69'S HEAD!";
                gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_missions_50");
            }
            else if(currentMission == 59)
            {
                StartCoroutine(collectPart("machine", 0));
                reward = "MODEL MGBT-1404'S LEFT ARM";
            }else if(currentMission == 74)
            {
                StartCoroutine(collectPart("machine", 4));
                reward = "MODEL MGBT-1404'S ARMOR!";
            }
            else
            {
                // Every other mission pays 25 coins plus 5 per index: index 3 pays 40 coins and
                // index 98 pays 515.
                coins += 25 + (5 * currentMission);
                reward = string.Concat("+", 25 + (5 * currentMission), " COINS");
            }

            if(currentMission == 99) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_missions_100");
            // Rich text makes the reward line smaller and tinted.
            mission_complete_label.text = string.Concat("MISSION COMPLETED! <size=32><COLOR=\"#FFB41AFF\">\nREWARD: ",reward.ToUpper(),"!</COLOR></size>");


            // Waiting until the end of the frame lets the label's size reflect the new text before
            // it is measured below.
            yield return new WaitForEndOfFrame();

            // The background width is the measured label width plus box_value: a label 600 wide
            // with the default 500 gives 1100.
            float newX =  mission_complete_label_length.sizeDelta.x + box_value;
            Vector2 parTransform = ((RectTransform)mission_complete_object.GetComponent(typeof(RectTransform))).sizeDelta;
            parTransform.x = newX;
            ((RectTransform)mission_complete_object.GetComponent(typeof(RectTransform))).sizeDelta = parTransform;
            gameController.ggc.sc.playUISound(2);



            // The mission advances only after the popup text is built, so that text still
            // describes the finished mission.
            currentMission ++;
            currentProgress = 0;
            // Past the last mission the chain is switched off, so no further banners or progress
            // appear.
            if (currentMission >= mission_labels.Length)
            {
                disableMissions();
            }


            // hideMissionComplete cancels this Invoke itself, so closing the popup early does not
            // lead to a second hide.
            Invoke("hideMissionComplete", 3);
        }
    }

    /// <summary>
    /// Closes the completion popup. During a level it pops the next mission's banner right away;
    /// once the level is completed it only plays moveBack_single on pauseAnim.
    /// </summary>
    public void hideMissionComplete()
    {
        CancelInvoke("hideMissionComplete");
        mission_complete_object.GetComponent<Animator>().Play("hide");
        gameController.ggc.sc.playUISound(1);

        if (!gameController.ggc.levelCompleted) StartCoroutine(showCurrentMission("pop"));
        else pauseAnim.Play("moveBack_single");

        // hideMissionPopup delays the deactivation so the hide animation has time to play.
        StartCoroutine(hideMissionPopup("complete"));
    }

    /// <summary>
    /// Deactivates one of the three mission popups, picked by the type string, after half a second
    /// of scaled time; any other string does nothing.
    /// </summary>
    public IEnumerator hideMissionPopup(string type)
    {
        yield return new WaitForSeconds(0.5f);

        if (type == "complete") mission_complete_object.SetActive(false);
        else if (type == "active") mission_object.SetActive(false);
        else if (type == "status") status_object.SetActive(false);
        
    }

    /// <summary>
    /// current mission
    /// </summary>
    public IEnumerator showCurrentMission(string anim)
    {
        // Shows the active mission's banner with its reward and sets up progress tracking. With
        // "pop" it plays a pop-in and hides itself after three seconds; any other value plays the
        // plain show and stays until hideCurrentMission is called. Nothing happens once the chain
        // is finished or disabled.
        if (currentMission < mission_labels.Length && missions_active == true)
        {


            mission_object.SetActive(true);
            if (anim == "pop") mission_object.GetComponent<Animator>().Play("showPop");
            else mission_object.GetComponent<Animator>().Play("show");
            gameController.ggc.sc.playUISound(0);

            // From here on, progress events update the banner's counter instead of the status
            // popup.
            mission_message_active = true;

            string prize = "";
            // The reward text follows showMissionComplete: part indices name a part, and all other
            // missions show 25 + 5 × index coins.
            if (currentMission == 9) prize = "ROBOT PART: MODEL TOY-42'S RIGHT ARM!";
            else if (currentMission == 19) prize = "ROBOT PART: MODEL TOY-42'S RIGHT LEG!";
            else if(currentMission == 24) prize = "ROBOT PART: MODEL PGBT-3'S ARMOR!";
            else if(currentMission == 35) prize = "ROBOT PART: MODEL PGBT-3'S LEFT JETPACK!";
            else if(currentMission == 44) prize = "ROBOT PART: MODEL TNK-69'S CANNON!";
            else if(currentMission == 49) prize = "ROBOT PART: MODEL TNK-69'S HEAD!";
            else if(currentMission == 59) prize = "ROBOT PART: MODEL MGBT-1404'S LEFT ARM!";
            else if(currentMission == 74) prize = "ROBOT PART: MODEL MGBT-1404'S ARMOR!";
            else prize = string.Concat(25 + (5 * currentMission), " COINS!");

            mission_label.text = string.Concat(mission_labels[currentMission].ToUpper(), "\n<size=32><color=\"#FFB41AFF\">REWARD: ", prize.ToUpper(), "</color></size>");

            yield return new WaitForEndOfFrame();

            float newX = mission_label_length.sizeDelta.x + box_value;
            Vector2 parTransform = ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta;
            parTransform.x = newX;
            ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta = parTransform;


            // Copies the strafe object's current z position into meters_runs_mission when the
            // banner appears.
            gameController.ggc.meters_runs_mission = gameController.ggc.char_obj.playerStrafeObject.position.z;
            // max_status is refreshed every time the banner is shown, so progress events compare
            // against the current mission's target.
            max_status = mission_progress[currentMission];
            if (mission_progress[currentMission] > 0)
            {

                // For the listed indices the counter row is hidden and the box keeps the short
                // height of 140, even though the mission has a target. Other counted missions get
                // the taller 180 box with a current / target line. setGoMission uses the same
                // list.
                if (currentMission == 6 || currentMission == 9 || currentMission == 18 || currentMission == 32 || currentMission == 43 || currentMission == 46 || currentMission == 14 || currentMission == 24 || currentMission == 35 || currentMission == 39 || currentMission == 49 || currentMission == 6 || currentMission == 13 || currentMission == 26 || currentMission == 34 || currentMission == 42 || currentMission == 14 || currentMission == 24 || currentMission == 35 || currentMission == 39 || currentMission == 49 || currentMission == 8 || currentMission == 16 || currentMission == 20 || currentMission == 28 || currentMission == 38 || currentMission == 54 || currentMission == 59 || currentMission == 69 || currentMission == 73 || currentMission == 76 || currentMission == 78 || currentMission == 79 || currentMission == 83 || currentMission == 88 || currentMission == 94 || currentMission == 99)
                {
                    mission_status.SetActive(false);

                    float newY = 140;
                    Vector2 newBox = ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta;
                    newBox.y = newY;
                    ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta = newBox;


                }
                else
                {

                    mission_status.SetActive(true);
                    mission_status_label.text = string.Concat(currentProgress, " / ", max_status);

                    float newY = 180;
                    Vector2 newBox = ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta;
                    newBox.y = newY;
                    ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta = newBox;
                }


            }
            else
            {
                // Missions with no target never show a counter.
                mission_status.SetActive(false);
                float newY = 140;
                Vector2 newBox = ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta;
                newBox.y = newY;
                ((RectTransform)mission_object.GetComponent(typeof(RectTransform))).sizeDelta = newBox;
            }


            

            // The move played here depends on whether the counter row is visible;
            // hideCurrentMission plays the matching move back.
            if (mission_status.activeSelf) pauseAnim.Play("moveDown");
            else pauseAnim.Play("moveDown_single");



            // Re-enables completion for the mission now shown; showMissionComplete had set this
            // flag.
            mission_completed = false;
            if (anim == "pop") Invoke("hideCurrentMission", 3);



        }
    }

    /// <summary>
    /// Fills go_mission_label with the active mission and either its reward or its progress. Index
    /// 0 and the missions in showCurrentMission's list always show the reward, with ROBOT PART for
    /// part missions. Other missions show current / target when they have a target. The arrays are
    /// indexed without a range check, so currentMission must be below the mission count when this
    /// is called.
    /// </summary>
    public void setGoMission()
    {

        if (currentMission == 0 || currentMission == 6 || currentMission == 9 || currentMission == 18 || currentMission == 32 || currentMission == 43 || currentMission == 46 || currentMission == 14 || currentMission == 24 || currentMission == 35 || currentMission == 39 || currentMission == 49 || currentMission == 6 || currentMission == 13 || currentMission == 26 || currentMission == 34 || currentMission == 42 || currentMission == 14 || currentMission == 24 || currentMission == 35 || currentMission == 39 || currentMission == 49 || currentMission == 8 || currentMission == 16 || currentMission == 20 || currentMission == 28 || currentMission == 38 || currentMission == 54 || currentMission == 59 || currentMission == 69 || currentMission == 73 || currentMission == 76 || currentMission == 78 || currentMission == 79 || currentMission == 83 || currentMission == 88 || currentMission == 94 || currentMission == 99)
        {
            if (currentMission == 9 || currentMission == 19 || currentMission == 24 || currentMission == 35 || currentMission == 44 || currentMission == 49 || currentMission == 59 || currentMission == 74)
            {
                go_mission_label.text = mission_labels[currentMission].ToUpper() + "\n<color=\"#FFB41AFF\">REWARD: ROBOT PART</color>";
            }
            else
            {
                go_mission_label.text = mission_labels[currentMission].ToUpper() + "\n<color=\"#FFB41AFF\">REWARD: " + (25 + (5 * currentMission)) + " COINS!</color>";
            }
        }
        else
        {
            // With a target of 10 and 3 done, the second line reads 3 / 10 in grey.
            if (mission_progress[currentMission] > 0) go_mission_label.text = mission_labels[currentMission].ToUpper() + "\n<color=\"#A1A1A1FF\">" + currentProgress + " / " + mission_progress[currentMission] + "</color>";
            else go_mission_label.text = mission_labels[currentMission].ToUpper() + "\n<color=\"#FFB41AFF\">REWARD: " + (25 + (5 * currentMission)) + " COINS!</color>";
        }
        
     }

    /// <summary>
    /// Closes the banner whether it was popped or pinned. The pause move is picked from
    /// mission_status so it matches the one played on show.
    /// </summary>
    public void hideCurrentMission()
    {
        CancelInvoke("hideCurrentMission");

        mission_object.GetComponent<Animator>().Play("hide");

        if (mission_status.activeSelf) pauseAnim.Play("moveBack");
        else pauseAnim.Play("moveBack_single");

        StartCoroutine(hideMissionPopup("active"));

        // Until the banner is shown again, progress events open the separate status popup.
        mission_message_active = false;
        gameController.ggc.sc.playUISound(1);
    }

    /// <summary>
    /// status manager
    /// </summary>
    public void showMissionStatus()
    {
        // Call once per progress event. Each call adds one to currentProgress and shows it, either
        // on the open banner or in a short-lived status popup, and starts the completion when the
        // target is reached. Does nothing while missions are disabled or a completion is under
        // way.
        if (missions_active == true && !mission_completed)
        {

            currentProgress++;

            if (!mission_message_active)
            {

                status_object.SetActive(true);
                status_object.GetComponent<Animator>().Play("show");

                pauseAnim.Play("moveDown_single");

                gameController.ggc.sc.playUISound(0);

                // Cancelling first stops an older two-second timer from closing the popup right
                // after this update.
                CancelInvoke("hideMissionStatus");
                // With a target of 5, the fifth call lands here: the popup shows 5 / 5, closes at
                // once and the completion popup takes over.
                if (currentProgress >= max_status)
                {
                    status_label.text = string.Concat(currentProgress," / ",max_status);
                    hideMissionStatus();
                    StartCoroutine(showMissionComplete());

                }
                else status_label.text = string.Concat(currentProgress, " / ", max_status);

                // Below the target, the popup closes two seconds after the last event, and each
                // new event restarts that wait.
                if (currentProgress < max_status) Invoke("hideMissionStatus", 2);
            }
            else
            {
                // With the banner open, only its counter changes; no popup opens and no sound
                // plays.
                mission_status_label.text = string.Concat(currentProgress," / ",max_status);
                if (currentProgress >= max_status) StartCoroutine(showMissionComplete());
            }

        }
    }

    public void resetMissionStatus()
    {
        // Sets progress back to 0 for the listed missions only, and only when some progress
        // exists. It shows 0 / target the same way showMissionStatus shows progress. For any other
        // mission, or when progress is already 0, it does nothing.
        if (currentProgress > 0 && (currentMission == 27 || currentMission == 36 || currentMission == 37 || currentMission == 41 || currentMission == 50 || currentMission == 52 || currentMission == 53 || currentMission == 55 || currentMission == 57 || currentMission == 59 || currentMission == 60 || currentMission == 63 || currentMission == 64 || currentMission == 65 || currentMission == 66 || currentMission == 67 || currentMission == 70 || currentMission == 71 || currentMission == 72 || currentMission == 74 || currentMission == 77 || currentMission == 81 || currentMission == 82 || currentMission == 84 || currentMission == 85 || currentMission == 86 || currentMission == 87 || currentMission == 89 || currentMission == 90 || currentMission == 92 || currentMission == 93 || currentMission == 95 || currentMission == 96 || currentMission == 97 || currentMission == 98))
        {

            if (missions_active == true && !mission_completed)
            {
                currentProgress = 0;

                if (!mission_message_active)
                {

                    status_object.SetActive(true);
                    status_object.GetComponent<Animator>().Play("show");

                    pauseAnim.Play("moveDown_single");

                    gameController.ggc.sc.playUISound(0);

                    CancelInvoke("hideMissionStatus");
                    status_label.text = string.Concat(currentProgress, " / ", max_status);


                    Invoke("hideMissionStatus", 2);
                }
                else
                {
                    mission_status_label.text = string.Concat(currentProgress, " / ", max_status);
                }

            }



        }
    }

    /// <summary>
    /// Called both by the Invoke timer and directly from showMissionStatus; cancelling the pending
    /// timer first prevents a second hide.
    /// </summary>
    public void hideMissionStatus()
    {
        CancelInvoke("hideMissionStatus");

        status_object.GetComponent<Animator>().Play("hide");
        pauseAnim.Play("moveBack_single");
        gameController.ggc.sc.playUISound(1);
        StartCoroutine(hideMissionPopup("status"));
    }

    /// <summary>
    /// Only the flag changes: currentMission stays one past the last index, and createMissionUI
    /// clamps that value for display.
    /// </summary>
    public void disableMissions()
    {
        missions_active = false;
    }

    /// <summary>
    /// Progress saves
    /// </summary>
    public void saveProgress()
    {
        // Writes all counters as one string joined by underscores, in the fixed order that
        // loadProgress reads back: coins, stars, energy, enemies, distance, mission, progress,
        // crates, time, shots fired, shots hit, game modes, targets. New fields must be added at
        // the end, because loadProgress treats fields 11 and 12 as optional for shorter saves.
        PlayerPrefs.SetString("rr_eco_mis_pg",
                                             coins+"_"
                                            +stars+"_" 
                                            +energy+"_" 
                                            +enemies_killed+"_" 
                                            + Mathf.Round(distance_covered)+"_" 
                                            +currentMission+"_" 
                                            +currentProgress+"_" 
                                            +crates_destroyed+"_" 
                                            +time_played+"_"
                                            +shots_fired+"_"
                                            +shots_hit+"_"
                                            +game_modes+"_"
                                            +targets_destroyed);
    }

    /// <summary>
    /// Restores the counters, refreshes every statistics label and computes the overall completion.
    /// When the stored string is empty, as on a fresh install, nothing runs and the fields keep
    /// their inspector values. Each field goes through int.Parse, so a malformed save throws here.
    /// </summary>
    public void loadProgress()
    {

        if (PlayerPrefs.GetString("rr_eco_mis_pg") != "")
        {

            // Splits on the underscore character; the indices below follow the order used by
            // saveProgress.
            string[] progress = PlayerPrefs.GetString("rr_eco_mis_pg").Split("_"[0]);

            float total_unlocks = 0;
            float max_unlocks = 0;

            coins = int.Parse(progress[0]);
            coins_label.text = string.Concat(coins.ToString("n0"), "");

            stars = int.Parse(progress[1]);
            energy = int.Parse(progress[2]);

            enemies_killed = int.Parse(progress[3]);
            progressTexts[4].text = string.Concat("ENEMIES DESTROYED:\n<size=40><COLOR=\"#FFB41AFF\">",enemies_killed,"</COLOR></size>");
            distance_covered = int.Parse(progress[4]);

            // Under 1000 m the distance shows in whole metres; from 1000 m it shows kilometres
            // with two decimals, so 2500 reads 2.50 KM.
            if(distance_covered < 1000) progressTexts[0].text = string.Concat("DISTANCE RUN:\n<size=40><COLOR=\"#FFB41AFF\">", distance_covered.ToString("n0"), " M</COLOR></size>");
            else progressTexts[0].text = string.Concat("DISTANCE RUN:\n<size=40><COLOR=\"#FFB41AFF\">", (distance_covered/1000).ToString("F2"), " KM</COLOR></size>");

            currentMission = int.Parse(progress[5]);
            progressTexts[10].text = string.Concat("MISSIONS COMPLETED:\n<size=40><COLOR=\"#FFB41AFF\">", currentMission, " / ", mission_labels.Length, "</COLOR></size>");

            // The guard is needed because currentMission equals the array length once every
            // mission is done.
            if (currentMission < mission_progress.Length) max_status = mission_progress[currentMission];
            
            currentProgress = int.Parse(progress[6]);
            crates_destroyed = int.Parse(progress[7]);
            progressTexts[3].text = string.Concat("CRATES DESTROYED:\n<size=40><COLOR=\"#FFB41AFF\">",crates_destroyed,"</COLOR></size>");
            time_played = int.Parse(progress[8]);
            progressTexts[1].text = string.Concat("TIME PLAYED:\n<size=40><COLOR=\"#FFB41AFF\">", convertTimeString(time_played), "</COLOR></size>");
            shots_fired = int.Parse(progress[9]);
            shots_hit = int.Parse(progress[10]);
            // Accuracy is hits over shots as a whole percentage, so 45 hits from 60 shots give 75;
            // with no shots it shows 0 instead of dividing by zero.
            float aim = shots_fired > 0 ? Mathf.Round((shots_hit / shots_fired) * 100) : 0;
            progressTexts[2].text = string.Concat("ACCURACY:\n<size=40><COLOR=\"#FFB41AFF\">", aim, "% </COLOR></size>");

            // Older saves may have only 11 fields; the missing values default to 0.
            if (progress.Length > 11)
            {
                game_modes = int.Parse(progress[11]);
                
            }
            else game_modes = 0;

            if (progress.Length > 12)
            {
                targets_destroyed = int.Parse(progress[12]);
            }
            else targets_destroyed = 0;



            if (game_modes >= 1)
            {
                endless_btns[0].SetActive(false);
                endless_btns[1].SetActive(true);
                // Also tells ui whether endless mode is available.
                gameController.ggc.ui.endless_unlocked = true;

            }
            else
            {
                endless_btns[0].SetActive(true);
                endless_btns[1].SetActive(false);
                gameController.ggc.ui.endless_unlocked = false;
            }




            int i = 0;

            int robots_unlocked = 0;
            int robot_upgrades = 0;
            robot_played = 0;
            fav_robot = 0;
            // Loads each robot's saved state and counts unlocked robots, fully upgraded robots
            // (all four levels at 5) and the most played robot. A tie keeps the lower index, and
            // if no robot has any play time fav_robot stays 0.
            for (i = 0; i < robots.Length; i++)
            {
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).loadProgress();

                if (((robotInfo)robots[i].GetComponent(typeof(robotInfo))).unlocked == true)
                {
                    robots_unlocked++;
                }

                if (((robotInfo)robots[i].GetComponent(typeof(robotInfo))).jetpack_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).weapon_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).armor_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).energy_level == 5)
                {

                    robot_upgrades++;

                }

                if(((robotInfo)robots[i].GetComponent(typeof(robotInfo))).time_played > robot_played)
                {
                    robot_played = ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).time_played;
                    fav_robot = i;
                }


            }

            progressTexts[5].text = string.Concat("ROBOTS UNLOCKED:\n<size=40><COLOR=\"#FFB41AFF\">", robots_unlocked, " / ", robots.Length, "</COLOR></size>");
            // Completion is a weighted ratio: each robot counts 1 for being unlocked and 20 for
            // being fully upgraded, and each star and each world counts 1.
            max_unlocks += robots_unlocked;
            total_unlocks += robots.Length;

            progressTexts[6].text = string.Concat("ROBOTS UPGRADED:\n<size=40><COLOR=\"#FFB41AFF\">", robot_upgrades, " / ", robots.Length, "</COLOR></size>");
            max_unlocks += robot_upgrades * 20;
            total_unlocks += robots.Length * 20;

            // getProgress is called before total_stars and max_stars are read.
            gameController.ggc.ui.getProgress();

            progressTexts[9].text = string.Concat("STARS COLLECTED:\n<size=40><COLOR=\"#FFB41AFF\">", gameController.ggc.ui.total_stars, " / ", gameController.ggc.ui.max_stars, "</COLOR></size>");
            max_unlocks += gameController.ggc.ui.total_stars;
            total_unlocks += gameController.ggc.ui.max_stars;

            int worlds = 0;
            for (i = 0; i < gameController.ggc.ui.worldContainers.Length; i++)
            {
                if (!gameController.ggc.ui.worldContainers[i].locked) worlds++;
            }

            progressTexts[8].text = string.Concat("WORLDS UNLOCKED:\n<size=40><COLOR=\"#FFB41AFF\">", worlds, " / ", gameController.ggc.ui.worldContainers.Length, "</COLOR></size>");
            max_unlocks += worlds;
            total_unlocks += gameController.ggc.ui.worldContainers.Length;


            // Example: with 5 robots, 2 unlocked and 1 fully upgraded, 30 of 90 stars and 2 of 4
            // worlds, the sum is 2 + 20 + 30 + 2 = 54 out of 5 + 100 + 90 + 4 = 199. That shows
            // 27% after truncation and a bar fill of about 0.27.
            progressTexts[11].text = string.Concat("GAME COMPLETED: <COLOR=\"#FFB41AFF\">", (int)(max_unlocks / total_unlocks * 100), "%</COLOR>\n");
            progressBar.fillAmount = max_unlocks / total_unlocks;

        }
    }



    /// <summary>
    /// Shows only the favourite robot found by the last loadProgress, restarts its home animation
    /// and names it on the statistics screen.
    /// </summary>
    public void showStatsRobot()
    {
        int i;

        for(i = 0; i < robots.Length; i++)
        {
            if (i != fav_robot) robots[i].SetActive(false);
            else
            {
                robots[i].SetActive(true);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).anim.Play("home", -1, 0);
            }
        }

        progressTexts[7].text = string.Concat("FAVOURITE ROBOT:\n<size=40><COLOR=\"#FFB41AFF\">MODEL ", ((robotInfo)robots[fav_robot].GetComponent(typeof(robotInfo))).robot_name, "</COLOR></size>");

    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including the saved robot selection, not only this class's
    /// progress string.
    /// </summary>
    public void resetProgress()
    {
        PlayerPrefs.DeleteAll();
    }




    /// <summary>
    /// Builds the mission list on the first call and refreshes it on later calls, then scrolls so
    /// the active mission is at the top and updates the n / total label. Rows before currentMission
    /// are marked disabled, the current row active and the rest queue.
    /// </summary>
    public void createMissionUI()
    {
        int i;
        float missions_height = 0;
        string status;

        

        if (!missions_created)
        {
            //change layout by aspect ratio
            if(Camera.main.aspect >= 1.7f)
            {
                float newY = 470;
                Vector3 cur_missionView = mission_bg.localPosition;
                cur_missionView.y = newY;
                mission_bg.localPosition = cur_missionView;

                float newY2 = 460;
                Vector3 cur_missionMask = mission_mask.localPosition;
                cur_missionMask.y = newY2;
                mission_mask.localPosition = cur_missionMask;

                float newSize = 1040;
                Vector2 parTransform = mission_bg.sizeDelta;
                parTransform.y = newSize;
                mission_bg.sizeDelta = parTransform;

                float newSize2 = 1020;
                Vector2 parTransform2 = mission_mask.sizeDelta;
                parTransform2.y = newSize2;
                mission_mask.sizeDelta = parTransform2;

            }
            else if (Camera.main.aspect < 1.5f)
            {
                float newY = 670;
                Vector3 cur_missionView = mission_bg.localPosition;
                cur_missionView.y = newY;
                mission_bg.localPosition = cur_missionView;

                float newY2 = 660;
                Vector3 cur_missionMask = mission_mask.localPosition;
                cur_missionMask.y = newY2;
                mission_mask.localPosition = cur_missionMask;

                float newSize = 1470;
                Vector2 parTransform = mission_bg.sizeDelta;
                parTransform.y = newSize;
                mission_bg.sizeDelta = parTransform;

                float newSize2 = 1450;
                Vector2 parTransform2 = mission_mask.sizeDelta;
                parTransform2.y = newSize2;
                mission_mask.sizeDelta = parTransform2;

            }

            for (i = 0; i < mission_progress.Length; i++)
            {



                // Row 0 is the existing missionItems entry; every other row is a new prefab
                // instance under missionContainer.
                if (i != 0) missionItems[i] = (missionItem)Instantiate(missionItemPrefab, missionContainer).GetComponent(typeof(missionItem));


                string reward = "";
                // Part rewards show only the part name. Coin rewards repeat the 25 + 5 × index
                // formula, so index 0 shows 25 COINS.
                if (i == 9 || i == 19 || i == 24 || i == 35 || i == 44 || i == 49 || i == 59 || i == 74)
                {
                    if (i == 9) reward = "MODEL TOY-42'S RIGHT ARM";
                    else if (i == 19) reward = "MODEL TOY-42'S RIGHT LEG";
                    else if(i == 24) reward = "MODEL PGBT-3'S ARMOR!";
                    else if(i == 35) reward = "MODEL PGBT-3'S LEFT JETPACK!";
                    else if(i == 44) reward = "MODEL TNK-69'S CANNON!";
                    else if(i == 49) reward = "MODEL TNK-69'S HEAD!";
                    else if(i == 59) reward = "MODEL MGBT-1404'S LEFT ARM";
                    else if(i == 74) reward = "MODEL MGBT-1404'S ARMOR!";
                }
                else reward = string.Concat("REWARD: ", 25 + (5 * i), " COINS!");

                if (i < currentMission) status = "disabled";
                else if (i == currentMission) status = "active";
                else status = "queue";

                // The number shown on each row is one-based.
                missionItems[i].setMissionInfo(i + 1, mission_labels[i].ToUpper(), reward.ToUpper(), status, missionItemPrefab.transform);
                // Each row is counted as 240 units tall, so 100 missions make a container 24000
                // units high.
                missions_height += 240;



            }

            float newSize3 = missions_height;
            Vector2 parTransform3 = missionContainer.sizeDelta;
            parTransform3.y = newSize3;
            missionContainer.sizeDelta = parTransform3;

            missions_created = true;


        }
        else
        {
            // On later calls the rows already exist, so only their text and status change.
            for (i = 0; i < mission_progress.Length; i++)
            {
                if (i < currentMission) status = "disabled";
                else if (i == currentMission) status = "active";
                else status = "queue";

                string reward = "";
                if (i == 9 || i == 19 || i == 24 || i == 35 || i == 44 || i == 49 || i == 59 || i == 74)
                {
                    if (i == 9) reward = "MODEL TOY-42'S RIGHT ARM";
                    else if (i == 19) reward = "MODEL TOY-42'S RIGHT LEG";
                    else if(i == 24) reward = "MODEL PGBT-3'S ARMOR!";
                    else if(i == 35) reward = "MODEL PGBT-3'S LEFT JETPACK!";
                    else if(i == 44) reward = "MODEL TNK-69'S CANNON!";
                    else if(i == 49) reward = "MODEL TNK-69'S HEAD!";
                    else if(i == 59) reward = "MODEL MGBT-1404'S LEFT ARM";
                    else if(i == 74) reward = "MODEL MGBT-1404'S ARMOR!";
                }
                else reward = string.Concat("REWARD: ", 25 + (5 * i), " COINS!");

                missionItems[i].updateStatus(mission_labels[i].ToUpper(), reward.ToUpper(), status);
            }
        }


        // The offset between the container's origin and the active row, measured in the scroller's
        // space, becomes the container's y position so that row sits at the top. The index is
        // clamped, so a finished chain scrolls to the last row.
        Vector3 mTransform = scroller.transform.InverseTransformPoint(missionContainer.position) - scroller.transform.InverseTransformPoint(missionItems[Mathf.Min(currentMission, missionItems.Length - 1)].GetComponent<Transform>().position);
        float containerY = mTransform.y;
        Vector2 missionTransform = missionContainer.anchoredPosition;
        missionTransform.y = containerY;
        missionContainer.anchoredPosition = missionTransform;

        // Also clamped, so after the last mission the label reads total / total instead of one
        // past it.
        missions_label.text = string.Concat(Mathf.Min(currentMission + 1, mission_progress.Length), " / ",  mission_progress.Length);


    }

    /// <summary>
    /// robot information
    /// </summary>
    public void setPrice(string price)
    {

        // Assigns prices in robot order, one per call: with upi starting at 0, the first call
        // prices robots[1], the next robots[2], and so on. Calls must come in that order and
        // number at most robots.Length - 1.
        upi++;
        ((robotInfo)robots[upi].GetComponent(typeof(robotInfo))).unlock_price = price;


    }

    /// <summary>
    /// Moves rid one step and wraps around: next from the last index goes to 0, and prev from 0
    /// goes to the last index. Then it refreshes the workshop; any other type only refreshes.
    /// </summary>
    public void changeRobot(string type)
    {
        if (type == "next")
        {
            rid++;
            if (rid >= robots.Length) rid = 0;
        }
        else if (type == "prev")
        {
            rid--;
            if (rid < 0) rid = robots.Length - 1;
        }

        StartCoroutine(setRobotInfo(rid, "nav"));
    }

    /// <summary>
    /// Refreshes the workshop panel for robots[id]. The type "upgrade" leaves the visible robot and
    /// the part displays as they are; other types show only this robot. Unlocked robots get upgrade
    /// alerts and animated stat bars, while locked ones show the parts found and the unlock price.
    /// It is a coroutine because the bar animation spans several frames.
    /// </summary>
    public IEnumerator setRobotInfo(int id, string type)
    {

        robotInfo cur_robot = robots[id].GetComponent<robotInfo>();
        robot_name_label.text = cur_robot.robot_name;

        int a = 0;

        if (type != "upgrade")
        {
            for (a = 0; a < robots.Length; a++)
            {
                if (a == id) robots[a].SetActive(true);
                else robots[a].SetActive(false);
            }

            for(a = 0; a < uiPieces.Length; a++)
            {
                uiPieces[a].SetActive(false);
            }
        }



        // Reloads the robot's saved levels so the bars and alerts reflect the latest purchase.
        cur_robot.loadProgress();


        // Bar width grows by 10 per weapon level from a base of 200: level 3 gives 230 and level 5
        // gives 250.
        int wl = 200 + (10 * cur_robot.weapon_level);
        Vector2 parTransform = damage_sprite_upg_size.sizeDelta;
        parTransform.x = wl;
        damage_sprite_upg_size.sizeDelta = parTransform;


        int al = 200 + (10 * cur_robot.armor_level);
        Vector2 parTransform2 = armor_sprite_upg_size.sizeDelta;
        parTransform2.x = al;
        armor_sprite_upg_size.sizeDelta = parTransform2;

        

        if (cur_robot.unlocked == true)
        {



            locked_ui.SetActive(false);
            unlocked_ui.SetActive(true);


            // There are four slots, each with a maximum level of 5, so the total is out of 20.
            int unlock_total = cur_robot.jetpack_level + cur_robot.weapon_level + cur_robot.armor_level + cur_robot.energy_level;
            robot_upgrades_label.text = string.Concat(unlock_total, " / 20");


            if (type != "upgrade") cur_robot.anim.Play("default");

            // The alert shows when the next level is affordable. Level L costs (L + 1) ×
            // upgrade_price, so at level 2 with a price of 100 it appears once coins reach 300.
            if ((cur_robot.weapon_level + 1) * cur_robot.upgrade_price <= coins && cur_robot.weapon_level < 5) upgrade_alerts[0].SetActive(true);
            else upgrade_alerts[0].SetActive(false);

            if ((cur_robot.jetpack_level + 1) * cur_robot.upgrade_price <= coins && cur_robot.jetpack_level < 5) upgrade_alerts[1].SetActive(true);
            else upgrade_alerts[1].SetActive(false);

            if ((cur_robot.armor_level + 1) * cur_robot.upgrade_price <= coins && cur_robot.armor_level < 5) upgrade_alerts[2].SetActive(true);
            else upgrade_alerts[2].SetActive(false);

            if ((cur_robot.energy_level + 1) * cur_robot.upgrade_price <= coins && cur_robot.energy_level < 5) upgrade_alerts[3].SetActive(true);
            else upgrade_alerts[3].SetActive(false);

            for (a = 0; a < cur_robot.pieces_models.Length; a++)
            {
                cur_robot.piece_textures[a].material = cur_robot.static_texture;
            }

            select_robot_btn.SetActive(true);
            buy_robot_btn.SetActive(false);
            float t = 0;
            // Over about half a second each bar eases from its current fill toward the robot's
            // value. t rises by deltaTime / 0.5 each frame, and the last step snaps to the exact
            // value. The _upg bars copy the base bars on every frame.
            while (t <= 1f)
            {
                t += Time.deltaTime / 0.5f;
                speed_sprite.fillAmount = Mathf.Lerp(speed_sprite.fillAmount, cur_robot.speed, Mathf.SmoothStep(0, 1f, t));
                damage_sprite.fillAmount = Mathf.Lerp(damage_sprite.fillAmount, cur_robot.damage, Mathf.SmoothStep(0, 1f, t));
                armor_sprite.fillAmount = Mathf.Lerp(armor_sprite.fillAmount, cur_robot.armor, Mathf.SmoothStep(0, 1f, t));

                damage_sprite_upg.fillAmount = damage_sprite.fillAmount;
                armor_sprite_upg.fillAmount = armor_sprite.fillAmount;

                if (t >= 1f)
                {
                    speed_sprite.fillAmount = cur_robot.speed;
                    damage_sprite.fillAmount = cur_robot.damage;
                    armor_sprite.fillAmount = cur_robot.armor;

                    damage_sprite_upg.fillAmount = damage_sprite.fillAmount;
                    armor_sprite_upg.fillAmount = armor_sprite.fillAmount;
                }

                yield return null;
            }





        }
        else
        {

            int c_pieces = 0;
            for (a = 0; a < cur_robot.pieces_models.Length; a++)
            {
                // A piece counts as found when its pieces_found entry is 1; found pieces get the
                // normal material and the rest get the locked one.
                if (cur_robot.pieces_found[a] == 1)
                {
                    c_pieces++;
                    cur_robot.piece_textures[a].material = cur_robot.static_texture;
                }
                else cur_robot.piece_textures[a].material = cur_robot.locked_texture;
            }

            piecesLabel.text = string.Concat(c_pieces, " / ", cur_robot.pieces_models.Length);

            locked_ui.SetActive(true);
            unlocked_ui.SetActive(false);

            // Navigation restarts the default animation from the start; any other refresh of a
            // locked robot plays showSelect.
            if (type != "nav") cur_robot.anim.Play("showSelect");
            else cur_robot.anim.Play("default", -1, 0f);

            select_robot_btn.SetActive(false);
            buy_robot_btn.SetActive(true);
            buy_price_label.text = string.Concat("UNLOCK ",cur_robot.unlock_price);
        }

        
    }


    /// <summary>
    /// Opens the detail view for one upgrade slot of robots[rid], with its name, description,
    /// filled level pips, next effect and price. The robot's focus animation plays only when coming
    /// from robot_select, so it is skipped when upgradePowerup refreshes the open view. An unknown
    /// type keeps the default name, an empty description, level 0 and the base price.
    /// </summary>
    public void showUpgrade(string type)
    {
        currentUpgrade = type;
        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        string upg_name = "Jetpack";
        string upg_desc = "";
        int level = 0;
        string suffix = null;


        gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + cur_robot.robot_name + " : Show Upgrade : " + type);

        int price = ((robotInfo)robots[rid].GetComponent(typeof(robotInfo))).upgrade_price;

        bool animate = true;
        if (gameController.ggc.ui.currentMenu == "robot_select")
        {


            rs_anim.Play("showUpgrade");
            animate = true;

        }
        else animate = false;

        gameController.ggc.ui.currentMenu = "robot_upgrade";
        StartCoroutine(gameController.ggc.ui.showHeader());

        if (type == "jetpack")
        {
            if (animate == true) cur_robot.anim.Play("showJetpack");
            upg_name = "JETPACK";
            upg_desc = "REDUCES THE AMOUNT OF ENERGY THAT IS CONSUMED BY THE ROBOT'S JETPACK.";
            level = cur_robot.jetpack_level;
            // The price follows the next level: (level + 1) × upgrade_price. Level 0 keeps the
            // base price, which is the same value, so a base of 100 costs 100 at level 0 and 300
            // at level 2.
            if (cur_robot.jetpack_level > 0) price *= cur_robot.jetpack_level + 1;

            // Each level is worth 5%: at level 2 the text for the next level says 15%, and at
            // level 5 it reports the 25% already reached.
            if(cur_robot.jetpack_level >= 5) suffix = "REDUCES AMOUNT OF ENERGY USED BY " + 5 * (cur_robot.jetpack_level) + "%.";
            else suffix = "REDUCES AMOUNT OF ENERGY USED BY " + 5 * (cur_robot.jetpack_level + 1) + "%.";

        }
        else if (type == "energy")
        {
            if (animate == true) cur_robot.anim.Play("showEnergy");
            upg_name = "ENERGY";
            upg_desc = "REDUCES AMOUNT OF ENERGY THAT IS CONSUMED BY MOVING AND SLIDING.";
            level = cur_robot.energy_level;
            if (cur_robot.energy_level > 0) price *= cur_robot.energy_level + 1;

            if (cur_robot.energy_level >= 5) suffix = "REDUCES AMOUNT OF ENERGY USED WHEN MOVING OR SLIDING BY " + 5 * (cur_robot.energy_level) + "%.";
            else suffix = "REDUCES AMOUNT OF ENERGY USED WHEN MOVING OR SLIDING BY " + 5 * (cur_robot.energy_level + 1) + "%.";
        }
        else if (type == "weapon")
        {
            if (animate == true) cur_robot.anim.Play("showWeapon");
            upg_name = "WEAPON";
            upg_desc = "INCREASES THE DAMAGE DEALT BY THE ROBOT.";
            level = cur_robot.weapon_level;
            if (cur_robot.weapon_level > 0) price *= cur_robot.weapon_level + 1;

            if (cur_robot.weapon_level >= 5) suffix = "INCREASES DAMAGE DEALT BY " + 5 * (cur_robot.weapon_level) + "%.";
            else suffix = "INCREASES DAMAGE DEALT BY " + 5 * (cur_robot.weapon_level + 1) + "%.";
        }
        else if (type == "armor")
        {
            if (animate == true) cur_robot.anim.Play("showArmor");
            upg_name = "ARMOR";
            upg_desc = "REDUCES THE AMOUNT OF ENERGY THAT IS LOST WHE THE ROBOT IS HIT.";
            level = cur_robot.armor_level;
            if (cur_robot.armor_level > 0) price *= cur_robot.armor_level + 1;

            if (cur_robot.armor_level >= 5) suffix = "REDUCES ENERGY LOST ON DAMAGE BY " + 5 * (cur_robot.armor_level) + "%.";
            else suffix = "REDUCES ENERGY LOST ON DAMAGE BY " + 5 * (cur_robot.armor_level + 1) + "%.";
        }

        //calculate prices
        currentUpgradePrice = price;

        upgrade_name_label.text = upg_name;
        upgrade_description_label.text = upg_desc;

        int i = 0;

        // Pips below the current level use the filled sprite, so level 3 fills the first three.
        for (i = 0; i < upgradeImages.Length; i++)
        {
            if (i < level) upgradeImages[i].sprite = upgradeSprites[0];
            else upgradeImages[i].sprite = upgradeSprites[1];
        }

        // At level 5 the buy button is hidden and only the effect already reached is shown.
        if (level >= 5)
        {
            uppgrade_btn.SetActive(false);
            upgrade_price_label.text = "YOU HAVE FULLY UPGRADED THIS ABILITY.\n\n<SIZE=36><color=\"#FF9E24FF\">"+suffix+"</color></size>";

        }
        else
        {
            uppgrade_btn.SetActive(true);
            upgrade_price_label.text = "NEXT UPGRADE:\n<SIZE=36><color=\"#FF9E24FF\">"+suffix+"</color></size>\n\nPRICE:\n<SIZE=36><color=\"#FF9E24FF\">" + price + " coins</color></size>";

        }


    }

    /// <summary>
    /// Returns from the upgrade view, or enters the select view from elsewhere, then refreshes the
    /// panel with type "upgrade" so the shown robot is not toggled. currentMenu is changed last
    /// because the branch above reads its old value.
    /// </summary>
    public void showRobotSelect()
    {
        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        if (gameController.ggc.ui.currentMenu == "robot_upgrade")
        {
            if (currentUpgrade == "jetpack") cur_robot.anim.Play("hideJetpack");
            else if (currentUpgrade == "energy") cur_robot.anim.Play("hideEnergy");
            else if (currentUpgrade == "weapon") cur_robot.anim.Play("hideWeapon");
            else if (currentUpgrade == "armor") cur_robot.anim.Play("hideArmor");


            rs_anim.Play("hideUpgrade");
        }
        else
        {
            cur_robot.anim.CrossFade("showSelect", 0.1f);
            rs_anim.Play("default");
        }

        StartCoroutine(setRobotInfo(rid, "upgrade"));



        gameController.ggc.ui.currentMenu = "robot_select";

    }

    /// <summary>
    /// Shows the robot last applied to char_obj (currentRobot) rather than the one being browsed,
    /// and hides every part display. The home animation plays only on the first call, tracked by
    /// started.
    /// </summary>
    public void resetUIRobot()
    {
        robotInfo cur_robot = robots[currentRobot].GetComponent<robotInfo>();
        robot_name_label.text = cur_robot.robot_name;

        int i;
        for (i = 0; i < robots.Length; i++)
        {
            if (i == currentRobot) robots[i].SetActive(true);
            else robots[i].SetActive(false);
        }

        for (i = 0; i < uiPieces.Length; i++)
        {
            uiPieces[i].SetActive(false);
        }

        if (!started)
        {
            cur_robot.anim.Play("home");
            started = true;
        }

    }


    /// <summary>
    /// Makes robots[rid] the playable robot. It shows only that robot's models, copies its
    /// animators, spawn points, particles and movement values into char_obj, applies its upgrade
    /// levels, enables its bullet container, saves rid and returns home when called from
    /// robot_select. The per-robot arrays are copied index by index, so char_obj's arrays must be
    /// at least as long.
    /// </summary>
    public void selectRobot()
    {

        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        currentRobot = rid;

        int i;
        for(i = 0; i < robots.Length; i++)
        {
            if(i == rid)
            {
                robots[i].SetActive(true);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(true);
            }
            else
            {
                robots[i].SetActive(false);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(false);
            }
        }

        //bottom controls
        char_obj.char_anim = cur_robot.rb_anim;
        char_obj.char_hit_anim = cur_robot.rb_hit_anim;
        char_obj.char_jump.mass = cur_robot.rb_mass;

        //bullets
        for (i = 0; i < cur_robot.rb_bullet_spawn.Length; i++)
        {
            char_obj.shoot_launch[i] = cur_robot.rb_bullet_spawn[i];
        }

        for (i = 0; i < cur_robot.rb_bullet_anim.Length; i++)
        {
            char_obj.blaster_muzzles[i] = cur_robot.rb_bullet_anim[i];
        }

        char_obj.impact_particle = cur_robot.rb_impact_particle;
        char_obj.land_particle = cur_robot.rb_land_particle;
        char_obj.spark_particles = cur_robot.rb_sparks_particle;
        
        // jp_length records how many jetpack particle entries are copied below.
        char_obj.jp_length = cur_robot.rb_jetpack_particle.Length;
        for (i = 0; i < cur_robot.rb_jetpack_particle.Length; i++)
        {
            char_obj.jetpack_particles[i] = cur_robot.rb_jetpack_particle[i];
        }

        char_obj.chargeParticle = cur_robot.rb_electricity_particle;
        char_obj.slideSpeed = cur_robot.rb_slidespeed;
        char_obj.movementSpeed = cur_robot.rb_speed;
        char_obj.strafeSpeed = cur_robot.rb_strafe_speed;
        char_obj.gas = cur_robot.rb_jp_gas;
        char_obj.jetpack_speed = cur_robot.rb_jp_speed;

        //powerups
        char_obj.armor = cur_robot.rb_armor_factor * (cur_robot.armor_level + 1);
        // Upgrade scaling, with L as the slot level: armor is the base factor × (L + 1); energy
        // drain falls by (L + 1) / 50000; slide cost is 0.1 minus 0.005 × (L + 1), so 0.095 at
        // level 0 and 0.07 at level 5; jetpack cost adds 7.5 × (L + 1).
        char_obj.energy_drain = cur_robot.rb_energy_factor - ((cur_robot.energy_level + 1 )/50000f);
        char_obj.slideCost = 0.1f - ((cur_robot.energy_level + 1) * 0.005f);
        char_obj.jpCost = cur_robot.rb_jp_cost + ((cur_robot.jetpack_level + 1) * 7.5f);
        char_obj.ss_timer = cur_robot.rb_ss_timer;
        char_obj.ss_complete_timer = cur_robot.rb_ss_complete_timer;

        // The weapon level adds 2.5 × (L + 1) damage, so a base of 10 at level 4 gives 22.5. The
        // value is written onto each of this robot's bullet objects.
        float newDmg = cur_robot.rb_bullet_damage + ((cur_robot.weapon_level + 1) * 2.5f);


        for (i = 0; i < char_obj.lasers.Length; i++)
        {
            char_obj.lasers[i] = cur_robot.rb_bullets[i];

            ((laserController)cur_robot.rb_bullets[i].GetComponent(typeof(laserController))).damage = newDmg;
        }

        char_obj.shoot_type = cur_robot.rb_shoot_type;
        char_obj.base_shoot_timeout = cur_robot.rb_shoot_timeout;


        for (i = 0; i < bulletContainers.Length; i++)
        {
            bulletContainers[i].SetActive(false);
        }

        // rid must be a valid index into bulletContainers, which is indexed like robots.
        bulletContainers[rid].SetActive(true);

        


        // Saved so that Start restores this robot on the next launch.
        PlayerPrefs.SetInt("rr_selected_robot", rid);

        if(gameController.ggc.ui.currentMenu == "robot_select") gameController.ggc.ui.goHome();

        gameController.ggc.mh.SendMessage("trackEvent", "Robots : Select : " + cur_robot.robot_name);

    }

    /// <summary>
    /// Applies the same parts and upgrade-scaled stats to char_obj as selectRobot, but does not
    /// save rid, leave the menu or send an event. resetRobot uses it to apply the browsed robot's
    /// current levels.
    /// </summary>
    public void setUpgradeStats()
    {
        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        currentRobot = rid;

        int i;
        for (i = 0; i < robots.Length; i++)
        {
            if (i == rid)
            {
                robots[i].SetActive(true);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(true);
            }
            else
            {
                robots[i].SetActive(false);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(false);
            }
        }

        //bottom controls
        char_obj.char_anim = cur_robot.rb_anim;
        char_obj.char_hit_anim = cur_robot.rb_hit_anim;
        char_obj.char_jump.mass = cur_robot.rb_mass;

        //bullets
        for (i = 0; i < cur_robot.rb_bullet_spawn.Length; i++)
        {
            char_obj.shoot_launch[i] = cur_robot.rb_bullet_spawn[i];
        }

        for (i = 0; i < cur_robot.rb_bullet_anim.Length; i++)
        {
            char_obj.blaster_muzzles[i] = cur_robot.rb_bullet_anim[i];
        }

        char_obj.impact_particle = cur_robot.rb_impact_particle;
        char_obj.land_particle = cur_robot.rb_land_particle;
        char_obj.spark_particles = cur_robot.rb_sparks_particle;

        
        char_obj.jp_length = cur_robot.rb_jetpack_particle.Length;
        for (i = 0; i < cur_robot.rb_jetpack_particle.Length; i++)
        {
            char_obj.jetpack_particles[i] = cur_robot.rb_jetpack_particle[i];
        }

        char_obj.chargeParticle = cur_robot.rb_electricity_particle;
        char_obj.slideSpeed = cur_robot.rb_slidespeed;
        char_obj.movementSpeed = cur_robot.rb_speed;
        char_obj.strafeSpeed = cur_robot.rb_strafe_speed;
        char_obj.gas = cur_robot.rb_jp_gas;
        char_obj.jetpack_speed = cur_robot.rb_jp_speed;

        //powerups
        char_obj.armor = cur_robot.rb_armor_factor * (cur_robot.armor_level + 1);
        char_obj.energy_drain = cur_robot.rb_energy_factor - ((cur_robot.energy_level + 1) / 50000f);
        char_obj.slideCost = 0.1f - ((cur_robot.energy_level + 1) * 0.005f);
        char_obj.jpCost = cur_robot.rb_jp_cost + ((cur_robot.jetpack_level + 1) * 7.5f);
        char_obj.ss_timer = cur_robot.rb_ss_timer;
        char_obj.ss_complete_timer = cur_robot.rb_ss_complete_timer;

        float newDmg = cur_robot.rb_bullet_damage + ((cur_robot.weapon_level + 1) * 2.5f);


        for (i = 0; i < char_obj.lasers.Length; i++)
        {
            char_obj.lasers[i] = cur_robot.rb_bullets[i];

            ((laserController)cur_robot.rb_bullets[i].GetComponent(typeof(laserController))).damage = newDmg;
        }

        char_obj.shoot_type = cur_robot.rb_shoot_type;
        char_obj.base_shoot_timeout = cur_robot.rb_shoot_timeout;


        for (i = 0; i < bulletContainers.Length; i++)
        {
            bulletContainers[i].SetActive(false);
        }

        bulletContainers[rid].SetActive(true);




       
    }

    /// <summary>
    /// Returns true when some unlocked robot can afford a slot that is not yet at level 5. Here
    /// coins must be strictly above the price, while setRobotInfo's alerts also accept an exact
    /// match.
    /// </summary>
    public bool checkUpgrades()
    {
        bool alert = false;

        for (int i = 0; i < robots.Length; i++)
        {
            robotInfo cur_robot = robots[i].GetComponent<robotInfo>();

            if ((cur_robot.jetpack_level + 1) * cur_robot.upgrade_price < coins && cur_robot.jetpack_level < 5)
            {
                if (cur_robot.jetpack_level < 5 && cur_robot.unlocked) alert = true;
            }
            else if ((cur_robot.weapon_level + 1) * cur_robot.upgrade_price < coins && cur_robot.weapon_level < 5)
            {
                if (cur_robot.weapon_level < 5 && cur_robot.unlocked) alert = true;
            }
            else if ((cur_robot.armor_level + 1) * cur_robot.upgrade_price < coins && cur_robot.armor_level < 5)
            {
                if (cur_robot.armor_level < 5 && cur_robot.unlocked) alert = true;
            }
            else if ((cur_robot.energy_level + 1) * cur_robot.upgrade_price < coins && cur_robot.energy_level < 5 && cur_robot.unlocked)
            {
                alert = true;
            }

        }



        return alert;
    }


    /// <summary>
    /// Only sends a request for "robot_" plus rid to mh via SendMessage; robotBought performs the
    /// unlock.
    /// </summary>
    public void buyRobot()
    {

        gameController.ggc.mh.SendMessage("BuyNonConsumable", "robot_" + rid);
    }

    /// <summary>
    /// Unlocks robots[id], shows the unlock popup with the robot's static model and refreshes the
    /// workshop panel as unlocked. The waits use real time, which Time.timeScale does not affect.
    /// hitarea stays active for the whole sequence and is turned off at the end.
    /// </summary>
    public IEnumerator robotBought(int id)
    {
        robotInfo cur_robot = robots[id].GetComponent<robotInfo>();


        int i;
        for (i = 0; i < uiPieces.Length; i++)
        {
            uiPieces[i].SetActive(false);
        }


        gameController.ggc.ui.char_preview_scene.SetActive(true);
        gameController.ggc.ui.crate_scene.SetActive(true);
        pieces_obj.SetActive(true);
        gameController.ggc.ui.crate_obj.SetActive(false);

        // The part display index is the robot index minus one for robots 1 to 4, and robot 0 has
        // none. This choice uses rid, not id.
        if (rid == 1) uiPieces[0].SetActive(true);
        else if (rid == 4) uiPieces[3].SetActive(true);
        else if (rid == 3) uiPieces[2].SetActive(true);
        else if (rid == 2) uiPieces[1].SetActive(true);


        for (i = 0; i < cur_robot.pieces_models.Length; i++)
        {
            

            cur_robot.pieces_models[i].SetActive(false);
        }


        cur_robot.static_model.SetActive(true);

        rbu_title.text = "YOU HAVE UNLOCKED THE <color=\"#FF9E24FF\">MODEL " + cur_robot.robot_name + "</color> ROBOT!";
        rbu_subtitle.text = "SELECT THE ROBOT FROM THE WORKSHOP TO PLAY WITH IT.";

        // The robot is unlocked here and saved further down, before loadProgress, so that reload
        // reads the unlocked state back.
        cur_robot.unlockRobot();
        gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + cur_robot.robot_name + " : Unlocked");

        robotUnlockPopup.SetActive(true);
        gameController.ggc.ui.hitarea.SetActive(true);

        StartCoroutine(gameController.ggc.slowDownGame(0.75f));

        yield return new WaitForSecondsRealtime(0.25f);


        dragCanvas[0].interactable = true;
        dragCanvas[0].blocksRaycasts = true;
        dragCanvas[1].interactable = true;
        dragCanvas[1].blocksRaycasts = true;

        cur_robot.saveProgress();

        robotUnlockPopup.GetComponent<Animator>().Play("showRobotUnlock");
        gameController.ggc.sc.playUISound(2);



        cur_robot.loadProgress();



        int wl = 200 + (10 * cur_robot.weapon_level);
        Vector2 parTransform = damage_sprite_upg_size.sizeDelta;
        parTransform.x = wl;
        damage_sprite_upg_size.sizeDelta = parTransform;


        int al = 200 + (10 * cur_robot.armor_level);
        Vector2 parTransform2 = armor_sprite_upg_size.sizeDelta;
        parTransform2.x = al;
        armor_sprite_upg_size.sizeDelta = parTransform2;




        locked_ui.SetActive(false);
        unlocked_ui.SetActive(true);


        int unlock_total = cur_robot.jetpack_level + cur_robot.weapon_level + cur_robot.armor_level + cur_robot.energy_level;
        robot_upgrades_label.text = string.Concat(unlock_total, " / 20");




        for (i = 0; i < cur_robot.pieces_models.Length; i++)
        {
            cur_robot.piece_textures[i].material = cur_robot.static_texture;
        }

        select_robot_btn.SetActive(true);
        buy_robot_btn.SetActive(false);

        cur_robot.static_model.SetActive(true);

        speed_sprite.fillAmount = cur_robot.speed;
        damage_sprite.fillAmount = cur_robot.damage;
        armor_sprite.fillAmount = cur_robot.armor;
        // The upgrade overlays start empty here, whereas setRobotInfo copies the base fills into
        // them.
        damage_sprite_upg.fillAmount = 0f;
        armor_sprite_upg.fillAmount = 0;

        yield return new WaitForSecondsRealtime(0.5f);
        gameController.ggc.ui.hitarea.SetActive(false);
    }


    /// <summary>
    /// Unlocks endless mode and every robot, and saves each robot's state. game_modes changes only
    /// in memory here and is written on the next saveProgress.
    /// </summary>
    public void unlockRobots_bg()
    {
        game_modes = 100;
        endless_btns[0].SetActive(false);
        endless_btns[1].SetActive(true);
        gameController.ggc.ui.endless_unlocked = true;

        int i;
        for (i = 0; i < robots.Length; i++)
        {


            robotInfo cur_robot = robots[i].GetComponent<robotInfo>();
            
            cur_robot.unlockRobot();
            cur_robot.saveProgress();




        }
    }



    /// <summary>
    /// store controller
    /// </summary>

    public void resetRobot()
    {


        // Shows only robots[rid] and, when leaving the upgrade view, plays the hide animation for
        // the open slot. It then applies the robot's stats through setUpgradeStats, which runs the
        // same show/hide loop again.
        int i;
        for(i = 0; i < robots.Length; i++) {
            if (i == rid)
            {
                robots[i].SetActive(true);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(true);
            }
            else
            {
                robots[i].SetActive(false);
                ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).rb_model.SetActive(false);
            }
        }

        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        if (gameController.ggc.ui.currentMenu == "robot_upgrade")
        {
            if (currentUpgrade == "jetpack") cur_robot.anim.Play("hideJetpack");
            else if (currentUpgrade == "energy") cur_robot.anim.Play("hideEnergy");
            else if (currentUpgrade == "weapon") cur_robot.anim.Play("hideWeapon");
            else if (currentUpgrade == "armor") cur_robot.anim.Play("hideArmor");
        }

        setUpgradeStats();

    }

    /// <summary>
    /// Buys the next level of currentUpgrade at the price stored by showUpgrade. On success the
    /// coins are deducted, the level rises by one, both the robot and the counters are saved, the
    /// success popup opens, achievements are checked again and showUpgrade redraws the view with
    /// the new price. Otherwise the not-enough-coins popup opens.
    /// </summary>
    public void upgradePowerup()
    {

        robotInfo cur_robot = robots[rid].GetComponent<robotInfo>();

        int unlockedUpg = 0;

        if (coins >= currentUpgradePrice)
        {

            // reduceCoins changes coins before its first yield, so the balance is already lower
            // when the saves below run.
            StartCoroutine(reduceCoins(currentUpgradePrice));


            if (currentUpgrade == "jetpack")
            {
                cur_robot.jetpack_level = cur_robot.jetpack_level + 1;

                upg_unlock_title.text = "JETPACK UPGRADED!";
                // The messages report 5% per level, so level 3 reads 15%.
                upg_unlock_subtitle.text = cur_robot.robot_name + "'s JETPACK NOW USES " + (5 * cur_robot.jetpack_level) + "% LESS ENERGY.";
                upg_type_icon.sprite = upg_icons[0];
                upg_lvl_nmb.text = "LVL " + cur_robot.jetpack_level;

                unlockedUpg = cur_robot.jetpack_level;

            }
            else if (currentUpgrade == "weapon")
            {
                cur_robot.weapon_level = cur_robot.weapon_level + 1;

                upg_unlock_title.text = "WEAPON UPGRADED!";
                upg_unlock_subtitle.text = cur_robot.robot_name + "'s WEAPON NOW DEALS " + (5 * cur_robot.weapon_level) + "% MORE DAMAGE.";
                upg_type_icon.sprite = upg_icons[1];
                upg_lvl_nmb.text = "LVL " + cur_robot.weapon_level;

                unlockedUpg = cur_robot.weapon_level;

            }
            else if (currentUpgrade == "armor")
            {
                cur_robot.armor_level = cur_robot.armor_level + 1;

                upg_unlock_title.text = "ARMOR UPGRADED!";
                upg_unlock_subtitle.text = cur_robot.robot_name + "'s ARMOR NOW ABSORBS " + (5 * cur_robot.armor_level) + "% MORE DAMAGE.";
                upg_type_icon.sprite = upg_icons[2];
                upg_lvl_nmb.text = "LVL " + cur_robot.armor_level;

                unlockedUpg = cur_robot.armor_level;

            }else if (currentUpgrade == "energy")
            {
                cur_robot.energy_level = cur_robot.energy_level + 1;

                upg_unlock_title.text = "ENERGY UPGRADED!";
                upg_unlock_subtitle.text = cur_robot.robot_name + "'s NOW USES " + (5 * cur_robot.energy_level) + "% LESS ENERGY WHILE RUNNING AND SLIDING.";
                upg_type_icon.sprite = upg_icons[3];
                upg_lvl_nmb.text = "LVL " + cur_robot.energy_level;

                unlockedUpg = cur_robot.energy_level;

            }

            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + cur_robot.robot_name + " : Upgrade : " + currentUpgrade + " : Level " + unlockedUpg);

            cur_robot.saveProgress();
            saveProgress();

            unlockPopups[0].SetActive(true);
            unlockPopups[0].GetComponent<Animator>().Play("show", -1, 0);
            gameController.ggc.sc.playUISound(2);



            gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_upgrade_part");
            // This reloads every robot from storage, which is why the robot is saved first.
            checkUpgradesAchievements();

            showUpgrade(currentUpgrade);

        }
        else
        {

            unlockPopups[1].SetActive(true);
            unlockPopups[1].GetComponent<Animator>().Play("showCoins", -1, 0);

            gameController.ggc.sc.playSound(18);

        }


    }


    /// <summary>
    /// check achievements
    /// </summary>
    
    public void checkUpgradesAchievements()
    {

        // Counts the robots whose four slots are all at level 5, loading each robot's saved state
        // first. If all robots qualify, the all-robots achievement is sent; if at least one does,
        // the single-robot one is sent; if none do, nothing is sent.
        int robot_upgrades = 0;

        for (int i = 0; i < robots.Length; i++)
        {
            ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).loadProgress();

            if (((robotInfo)robots[i].GetComponent(typeof(robotInfo))).jetpack_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).weapon_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).armor_level == 5 && ((robotInfo)robots[i].GetComponent(typeof(robotInfo))).energy_level == 5)
            {

                robot_upgrades++;

            }
        }

        if (robot_upgrades >= robots.Length) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_upgrade_all_robots");
        else if (robot_upgrades >= 1) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_upgrade_robot");

    }

    /// <summary>
    /// Sends only the highest mission-count achievement reached: 60 completed missions send the 50
    /// one, not the 25 one.
    /// </summary>
    public void checkMissions()
    {
        if (currentMission >= 100) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_missions_100");
        else if (currentMission >= 50) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_missions_50");
        else if (currentMission >= 25) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_missions_25");
    }



    /// <summary>
    /// unlock popups
    /// </summary>
    public void showUnlockPopup(int wid)
    {
        // wid indexes both unlock_sprites and worldContainers, so the two arrays must line up;
        // SetNativeSize resizes the image to the sprite.
        unlock_image.sprite = unlock_sprites[wid];
        unlock_image.SetNativeSize();
        unlock_title.text = "YOU HAVE UNLOCKED A NEW WORLD!";
        unlock_subtext.text = "*" + gameController.ggc.ui.worldContainers[wid].world_title + " SECTORS HAVE ALSO BEEN ADDED TO ENDLESS MODE!";

        gameController.ggc.mh.SendMessage("trackEvent", "World Unlock : " + gameController.ggc.ui.worldContainers[wid].world_title);

        unlockPopups[4].SetActive(true);
        unlockPopups[4].GetComponent<Animator>().Play("showUnlock", -1, 0);
        gameController.ggc.sc.playUISound(2);
    }

    /// <summary>
    /// Popups 5 and 6 share the showError animation; popup 6 also has a title.
    /// </summary>
    public void showErrorPopup(string message)
    {
        error_text.text = message;
        unlockPopups[5].SetActive(true);
        unlockPopups[5].GetComponent<Animator>().Play("showError", -1, 0);
        gameController.ggc.sc.playSound(18);
    }

    public void showMessagePopup(string title, string message)
    {
        mp_title.text = title;
        mp_message.text = message;
        unlockPopups[6].SetActive(true);
        unlockPopups[6].GetComponent<Animator>().Play("showError", -1, 0);
        gameController.ggc.sc.playSound(18);
    }

    /// <summary>
    /// Stores nmb as game_modes and saves at once, so any value of 1 or more keeps endless mode
    /// unlocked on the next load. It reuses the world unlock popup at index 4.
    /// </summary>
    public void showGameModeUnlock(int nmb)
    {
        game_modes = nmb;
        endless_btns[0].SetActive(false);
        endless_btns[1].SetActive(true);
        saveProgress();

        unlock_image.sprite = game_mode_icons[0];
        unlock_image.SetNativeSize();
        unlock_title.text = "YOU HAVE UNLOCKED A NEW GAME MODE!";
        unlock_subtext.text = "YOU CAN ACCESS ENDLESS MODE FROM THE MAIN MENU!";

        unlockPopups[4].SetActive(true);
        unlockPopups[4].GetComponent<Animator>().Play("showUnlock", -1, 0);
        gameController.ggc.sc.playUISound(2);
    }



    /// <summary>
    /// shop_open stays true until hideUnlockPopup(2) clears it.
    /// </summary>
    public void showShop()
    {
        unlockPopups[2].SetActive(true);
        unlockPopups[2].GetComponent<Animator>().Play("showShop", -1, 0);

        gameController.ggc.mh.SendMessage("trackEvent", "Shop : Open");

        gameController.ggc.sc.playUISound(0);
        gameController.ggc.ui.shop_open = true;
    }

    /// <summary>
    /// Grants 250 coins, refreshes the workshop panel when it is open so the alerts reflect the new
    /// balance, and closes the not-enough-coins popup.
    /// </summary>
    public void watchAdCoins()
    {
        StartCoroutine(showCoinsGained("+250 COINS!", 250));
        gameController.ggc.mh.SendMessage("trackEvent", "ADS : Reward : +250 Coins");
        gameController.ggc.sc.playUISound(2);

        // "buy" is neither "upgrade" nor "nav", so the robot objects are toggled again and a
        // locked robot plays showSelect.
        if(gameController.ggc.ui.currentMenu == "robot_select") StartCoroutine(setRobotInfo(rid, "buy"));

        hideUnlockPopup(1);

    }

    /// <summary>
    /// Works like watchAdCoins for any amount; the header formats the amount with the current
    /// culture's thousands separators.
    /// </summary>
    public void buyCoins(int amount)
    {
        StartCoroutine(showCoinsGained("+" + amount.ToString("n0") + " COINS!", amount));
        gameController.ggc.sc.playUISound(2);

        if (gameController.ggc.ui.currentMenu == "robot_select") StartCoroutine(setRobotInfo(rid, "buy"));

        hideUnlockPopup(1);
    }

    /// <summary>
    /// Adds gameCoins again, which doubles the coins earned in the run, and then hides the button.
    /// </summary>
    public void doubleCoins()
    {
        gameController.ggc.mh.SendMessage("trackEvent", "ADS : Reward : Coins Doubled");

        StartCoroutine(showCoinsGained("COINS DOUBLED!", gameController.ggc.gameCoins));

        coins_double_btn.SetActive(false);
        gameController.ggc.sc.playUISound(2);
    }

    /// <summary>
    /// Adds amount to coins and saves before any animation runs. After half a second the label
    /// counts up over about one second; for the COINS DOUBLED! message, coins_earned counts from
    /// gameCoins to twice that value instead.
    /// </summary>
    public IEnumerator showCoinsGained(string message, int amount)
    {

        int oldCoins = coins;
        coins += amount;
        saveProgress();

        coins_header.text = message;
        unlockPopups[3].SetActive(true);

        if (message == "COINS DOUBLED!") unlockPopups[3].GetComponent<Animator>().Play("show", -1, 0);
        else unlockPopups[3].GetComponent<Animator>().Play("showBought", -1, 0);


        int i = 0;
        for (i = 0; i < coins_double_images.Length; i++)
        {

            // Sprites follow the amount: under 20 the first sprite, under 60 one of the first two,
            // under 100 one of the last two, otherwise the third, so 250 always shows the third.
            // With ints, Random.Range excludes its upper bound.
            if (amount < 20) coins_double_images[i].sprite = coins_double_sprites[0];
            else if(amount < 60) coins_double_images[i].sprite = coins_double_sprites[UnityEngine.Random.Range(0, 2)];
            else if(amount < 100) coins_double_images[i].sprite = coins_double_sprites[UnityEngine.Random.Range(1, 3)];
            else coins_double_images[i].sprite = coins_double_sprites[2];

        }



        yield return new WaitForSeconds(0.5f);
        float t = 0;

        while (t <= 1f)
        {
            t += Time.deltaTime / 1f;

            if (message == "COINS DOUBLED!") coins_earned.text = "" + Mathf.Round(Mathf.Lerp(gameController.ggc.gameCoins, (gameController.ggc.gameCoins * 2), Mathf.SmoothStep(0, 1f, t)));
            else coins_label.text = "" + Mathf.Round(Mathf.Lerp(oldCoins, (oldCoins + amount), Mathf.SmoothStep(0, 1f, t))).ToString("n0");

            if (t >= 1f)
            {
                yield return null;
            }

            yield return null;


        }


        // The final label always shows the saved balance, and the popup closes without a hide
        // animation.
        coins_label.text = coins.ToString("n0");
        unlockPopups[3].SetActive(false);

    }

    /// <summary>
    /// Plays the hide animation that matches each popup index, and disablePopup deactivates the
    /// popup half a second later. Index 3 has no hide animation and is only deactivated. Closing
    /// the shop (index 2) clears shop_open.
    /// </summary>
    public void hideUnlockPopup(int nmb)
    {
        if (nmb == 0) unlockPopups[nmb].GetComponent<Animator>().Play("hide", -1, 0);
        else if (nmb == 1) unlockPopups[nmb].GetComponent<Animator>().Play("hideCoins", -1, 0);
        else if (nmb == 2)
        {
            unlockPopups[nmb].GetComponent<Animator>().Play("hideShop", -1, 0);
            gameController.ggc.ui.shop_open = false;
        }
        else if (nmb == 4) unlockPopups[nmb].GetComponent<Animator>().Play("hideUnlock", -1, 0);
        else if(nmb == 5) unlockPopups[nmb].GetComponent<Animator>().Play("hideError", -1, 0);
        else if(nmb == 6) unlockPopups[nmb].GetComponent<Animator>().Play("hideError", -1, 0);

        

        gameController.ggc.sc.playUISound(1);
        StartCoroutine(disablePopup(nmb));
    }

    /// <summary>
    /// Waits in real time, so Time.timeScale does not affect it. Closing popup 4 also runs
    /// checkUnlocks on ui.
    /// </summary>
    public IEnumerator disablePopup(int nmb)
    {
        yield return new WaitForSecondsRealtime(0.5f);

        unlockPopups[nmb].SetActive(false);

        if (nmb == 4) gameController.ggc.ui.checkUnlocks();

    }

    /// <summary>
    /// Deducts the amount and saves at once, then animates the label from the old balance to the
    /// new one over about one second with smooth easing.
    /// </summary>
    public IEnumerator reduceCoins(int amount)
    {
        int oldCoins = coins;
        coins -= amount;
        int newCoins = coins;

        saveProgress();

        float t = 0;
        while (t <= 1f)
        {
            t += Time.deltaTime / 1f;
            int tempCoins = (int)Mathf.Round(Mathf.Lerp(oldCoins, newCoins, Mathf.SmoothStep(0, 1f, t)));
            coins_label.text = string.Concat(tempCoins.ToString("n0"), "");

            if (t >= 1f)
            {
                yield return null;
            }

            yield return null;


        }
    }
    /// <summary>
    /// Deactivates a popup after 2.5 seconds of scaled time, with no hide animation.
    /// </summary>
    public IEnumerator unloadPopup(int nmb)
    {
        yield return new WaitForSeconds(2.5f);
        unlockPopups[nmb].SetActive(false);
    }


    /// <summary>
    /// robot parts collection
    /// </summary>
    public bool partCollected(string robot, int piece)
    {

        // Maps the robot key to its index (toy 1, pig 2, cannon 3, machine 4) and reports whether
        // the piece is marked found. Any other key leaves current null, so callers must pass one
        // of these four.
        robotInfo current = null;
        if (robot == "toy") current = robots[1].GetComponent<robotInfo>();
        else if (robot == "machine") current = robots[4].GetComponent<robotInfo>();
        else if (robot == "cannon") current = robots[3].GetComponent<robotInfo>();
        else if (robot == "pig") current = robots[2].GetComponent<robotInfo>();

        return current.pieces_found[piece] == 1 ? true : false;



    }

    /// <summary>
    /// Marks one piece of a robot as found and shows the reward popup; when it was the last missing
    /// piece, the robot is unlocked and shown whole instead. All robot objects and part displays
    /// are hidden first. Like robotBought, it waits in real time around slowDownGame.
    /// </summary>
    public IEnumerator collectPart(string robot, int piece)
    {
        int i;
        robotInfo current = null;
        for (i = 0; i < robots.Length; i++)
        {
            robots[i].SetActive(false);
        }

        for (i = 0; i < uiPieces.Length; i++)
        {
            uiPieces[i].SetActive(false);
        }

        gameController.ggc.ui.char_preview_scene.SetActive(true);
        gameController.ggc.ui.crate_scene.SetActive(true);
        pieces_obj.SetActive(true);
        gameController.ggc.ui.crate_obj.SetActive(false);

        if (robot == "toy")
        {
            current = robots[1].GetComponent<robotInfo>();
            uiPieces[0].SetActive(true);
        }
        else if (robot == "machine")
        {
            current = robots[4].GetComponent<robotInfo>();
            uiPieces[3].SetActive(true);
        }
        else if (robot == "cannon")
        {
            current = robots[3].GetComponent<robotInfo>();
            uiPieces[2].SetActive(true);
        }
        else if (robot == "pig")
        {
            current = robots[2].GetComponent<robotInfo>();
            uiPieces[1].SetActive(true);
        }


        current.pieceUnlocked(piece);


        // The remaining count is taken after pieceUnlocked, so it already leaves out the new
        // piece. With 5 pieces and 3 now found, 2 remain and the plural text is used; with 1 left,
        // the singular text is used.
        int unlock_remain = current.pieces_models.Length;

        for (i = 0; i < current.pieces_models.Length; i++)
        {

            if (current.pieces_found[i] == 1) unlock_remain--;
        }

        for (i = 0; i < current.pieces_models.Length; i++)
        {
            current.pieces_models[i].SetActive(false);
        }

        // The scavenger achievement is sent only outside world 0.
        if(gameController.ggc.currentWorld != 0) gameController.ggc.mh.SendMessage("submitAchievement", "cb_ach_scavenger");

        if (unlock_remain <= 0)
        {
            //robot unlocked

            current.static_model.SetActive(true);

            rbu_title.text = "YOU HAVE UNLOCKED THE <color=\"#FF9E24FF\">MODEL " + current.robot_name + "</color> ROBOT!";
            rbu_subtitle.text = "SELECT THE ROBOT FROM THE WORKSHOP TO PLAY WITH IT.";
            current.unlockRobot();
            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Part Collected : " + piece);
            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Unlocked");
        }
        else
        {
            //robot piece
            current.pieces_models[piece].SetActive(true);

            rbu_title.text = "YOU HAVE COLLECTED A PART OF THE <color=\"#FF9E24FF\">MODEL " + current.robot_name + "</color> ROBOT.";
            if (unlock_remain <= 1) rbu_subtitle.text = "YOU NEED TO FIND <color=\"#FF9E24FF\">" + unlock_remain + "</color> MORE PART TO UNLOCK THIS ROBOT.";
            else rbu_subtitle.text = "YOU NEED TO FIND <color=\"#FF9E24FF\">" + unlock_remain + "</color> MORE PARTS TO UNLOCK THIS ROBOT.";

            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Part Collected : " + piece);

        }


        robotUnlockPopup.SetActive(true);
        gameController.ggc.ui.hitarea.SetActive(true);
        StartCoroutine(gameController.ggc.slowDownGame(0.75f));

        yield return new WaitForSecondsRealtime(0.25f);

        dragCanvas[0].interactable = true;
        dragCanvas[0].blocksRaycasts = true;
        dragCanvas[1].interactable = true;
        dragCanvas[1].blocksRaycasts = true;

        current.saveProgress();

        robotUnlockPopup.GetComponent<Animator>().Play("showRobotUnlock");

        gameController.ggc.sc.playUISound(2);


        yield return new WaitForSecondsRealtime(0.5f);
        gameController.ggc.ui.hitarea.SetActive(false);

    }

    /// <summary>
    /// Marks the piece, checks for an unlock and shows the popup as collectPart does, but all at
    /// once. There is no slowdown, no hitarea and no scavenger achievement, the robot objects are
    /// left as they are, and the state is saved before the popup appears.
    /// </summary>
    public void collectPartUI(string robot, int piece)
    {
        int i;
        robotInfo current = null;

        for (i = 0; i < uiPieces.Length; i++)
        {
            uiPieces[i].SetActive(false);
        }

        gameController.ggc.ui.char_preview_scene.SetActive(true);
        gameController.ggc.ui.crate_scene.SetActive(true);
        pieces_obj.SetActive(true);
        gameController.ggc.ui.crate_obj.SetActive(false);

        if (robot == "toy")
        {
            current = robots[1].GetComponent<robotInfo>();
            uiPieces[0].SetActive(true);
        }
        else if (robot == "machine")
        {
            current = robots[4].GetComponent<robotInfo>();
            uiPieces[3].SetActive(true);
        }
        else if (robot == "cannon")
        {
            current = robots[3].GetComponent<robotInfo>();
            uiPieces[2].SetActive(true);
        }
        else if (robot == "pig")
        {
            current = robots[2].GetComponent<robotInfo>();
            uiPieces[1].SetActive(true);
        }


        current.pieceUnlocked(piece);


        int unlock_remain = current.pieces_models.Length;

        for (i = 0; i < current.pieces_models.Length; i++)
        {

            if (current.pieces_found[i] == 1) unlock_remain--;
        }

        for (i = 0; i < current.pieces_models.Length; i++)
        {
            current.pieces_models[i].SetActive(false);
        }

        if (unlock_remain <= 0)
        {
            //robot unlocked

            current.static_model.SetActive(true);

            rbu_title.text = "YOU HAVE UNLOCKED THE <color=\"#FF9E24FF\">MODEL " + current.robot_name + "</color> ROBOT!";
            rbu_subtitle.text = "SELECT THE ROBOT FROM THE WORKSHOP TO PLAY WITH IT.";
            current.unlockRobot();
            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Part Collected : " + piece);
            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Unlocked");
        }
        else
        {
            //robot piece
            current.pieces_models[piece].SetActive(true);

            rbu_title.text = "YOU HAVE COLLECTED A PART OF THE <color=\"#FF9E24FF\">MODEL " + current.robot_name + "</color> ROBOT.";
            if (unlock_remain <= 1) rbu_subtitle.text = "YOU NEED TO FIND <color=\"#FF9E24FF\">" + unlock_remain + "</color> MORE PART TO UNLOCK THIS ROBOT.";
            else rbu_subtitle.text = "YOU NEED TO FIND <color=\"#FF9E24FF\">" + unlock_remain + "</color> MORE PARTS TO UNLOCK THIS ROBOT.";

            gameController.ggc.mh.SendMessage("trackEvent", "Robots : " + current.robot_name + " : Part Collected : " + piece);

        }


        current.saveProgress();

        robotUnlockPopup.SetActive(true);
        dragCanvas[0].interactable = true;
        dragCanvas[0].blocksRaycasts = true;
        dragCanvas[1].interactable = true;
        dragCanvas[1].blocksRaycasts = true;
        robotUnlockPopup.GetComponent<Animator>().Play("showRobotUnlock");

        gameController.ggc.sc.playUISound(2);
    }

    /// <summary>
    /// Closes the unlock popup: makes the drag canvases inert, restores game speed through
    /// speedUpGame(2) and clears the character's touch and move input, so no direction stays held
    /// from before.
    /// </summary>
    public void closeRobotUnlockPopup()
    {
        dragCanvas[0].interactable = false;
        dragCanvas[0].blocksRaycasts = false;
        dragCanvas[1].interactable = false;
        dragCanvas[1].blocksRaycasts = false;
        gameController.ggc.ui.hitarea.SetActive(false);
        robotUnlockPopup.GetComponent<Animator>().Play("hideRobotUnlock");
        gameController.ggc.sc.playUISound(1);

        StartCoroutine(gameController.ggc.speedUpGame(2));
        gameController.ggc.char_obj.resetLook = true;
        gameController.ggc.char_obj.touchRight = false;
        gameController.ggc.char_obj.touchLeft = false;
        gameController.ggc.char_obj.moveRight(false);
        gameController.ggc.char_obj.moveLeft(false);
        
        StartCoroutine(hideRobotUnlockPopup());
    }

    /// <summary>
    /// After half a second it may show the first-gift notification on the home menu. After another
    /// half second it deactivates the popup and the crate scene, keeps the preview scene only for
    /// home and robot_select, and releases crateTexture.
    /// </summary>
    public IEnumerator hideRobotUnlockPopup()
    {
        yield return new WaitForSecondsRealtime(0.5f);


        if (gameController.ggc.ui.first_gift && gameController.ggc.ui.currentMenu == "home") gameController.ggc.ui.showNotificationPopup();
        yield return new WaitForSecondsRealtime(0.5f);

        robotUnlockPopup.SetActive(false);

        if (gameController.ggc.ui.currentMenu != "home" && gameController.ggc.ui.currentMenu != "robot_select") gameController.ggc.ui.char_preview_scene.SetActive(false);
        gameController.ggc.ui.crate_scene.SetActive(false);

        gameController.ggc.ui.crateTexture.Release();
    }




    /// <summary>
    /// Formats whole seconds as HH:MM:SS, padding each part to two digits, so 3725 becomes
    /// 01:02:05. Hours are not capped, so 360000 gives 100:00:00. Zero or negative input returns
    /// --:--:--.
    /// </summary>
    public string convertTimeString(int time_score)
    {

        // time_score / 3600 is integer division done before the cast, so Floor changes nothing:
        // 3725 / 3600 is 1.
        float hours = Mathf.Floor((float)(time_score / 3600));

        float minutes = Mathf.Floor((time_score - (hours * 3600)) / 60);
        float seconds = time_score - (hours * 3600) - (minutes * 60);

        string val_hours = null;
        string val_minutes = null;
        string val_seconds = null;

        if (hours < 10)
        {
            val_hours = "0" + hours;
        }
        else
        {
            val_hours = "" + hours;
        }


        if (minutes < 10)
        {
            val_minutes = "0" + minutes;
        }
        else
        {
            val_minutes = "" + minutes;
        }

        if (seconds < 10)
        {
            val_seconds = "0" + seconds;
        }
        else
        {
            val_seconds = "" + seconds;
        }

        return time_score > 0 ? val_hours + ":" + val_minutes + ":" + val_seconds : "--:--:--";

    }
}
