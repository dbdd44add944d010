/*
 * Runs one world's card in a world-selection menu. loadLevelInfo reads the saved unlock flag from
 * PlayerPrefs and shows either the locked or the unlocked content and tint. It then asks each
 * levelInfo to load and adds their score and stars into the labels, sends an achievement message
 * when all stars are collected, and shows the saved rank. loadLevels uses the locked flag set
 * there to choose between an error popup and ui.showLevels. unlockWorld and unlockWorld_bg save
 * the unlock flag, so the next loadLevelInfo shows the world as open.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class worldInfo : MonoBehaviour
{
    public int world_nmb;
    public string world_title;
    public int world_stars;
    public int max_stars = 3;
    public bool locked = true;
    public GameObject locked_content;
    public GameObject unlocked_content;
    public int stars_needed = 50;
    public Text stars_needed_label;
    public Text stars_needed_info;
    public Image bg_image;
    public Sprite[] bg_sprite;
    public int score;
    public Text world_nmb_txt;
    public Text world_title_txt;
    public Text world_score_txt;
    public Text world_rank_txt;
    public Text world_stars_txt;
    public bool firstWorld = false;
    public bool lastWorld = false;

    public levelInfo[] levels;
    public uiManager ui;
    public Image background;

    public void loadLevelInfo() {
        int is_unlocked = PlayerPrefs.GetInt("rdr_world_locked_" + world_nmb);
        // A world titled "COMING SOON" stays locked whatever flag is saved.
        if (world_title == "COMING SOON")
            is_unlocked = 0;
        
        // firstWorld opens even when no flag is saved, because GetInt returns 0 for a missing key.
        if(is_unlocked == 1 || firstWorld) {
            bg_image.sprite = bg_sprite[0];
            if (!firstWorld)
                background.color = new Color(1,1,1,1);
            else
                background.color = new Color(1,1,1,0);
            unlocked_content.SetActive(true);
            locked_content.SetActive(false);
            locked = false;
        }
        else {
            locked = true;
            bg_image.sprite = bg_sprite[0];
            background.color = new Color(1,1,1,0);
            unlocked_content.SetActive(false);
            locked_content.SetActive(true);
            stars_needed_label.text = "" + stars_needed;
            // World 1 keeps whatever info text it already had.
            if(world_nmb != 1)
                stars_needed_info.text = "COLLECT " + stars_needed + " STARS\nTO UNLOCK THIS WORLD.";
        }

        if (!locked)
            bg_image.color = new Color(1,1,1,1);
        else
            bg_image.color = new Color(0.17f,0.17f,0.17f,1);

        // world_nmb counts from zero but is shown counting from one, so 0 shows as "1".
        world_nmb_txt.text = "" + (world_nmb+1);
        world_title_txt.text = world_title;

        // The totals are reset before summing so that repeated calls don't pile up; the level sum
        // replaces max_stars's default of 3.
        score = 0;
        max_stars = 0;
        world_stars = 0;
        for (int i = 0; i < levels.Length; i++) {
            levels[i].loadLevelInfo();
            score += levels[i].level_score;
            world_stars += levels[i].level_stars;
            max_stars += levels[i].max_stars;
        }

        world_score_txt.text = "" + score.ToString("n0");
        world_stars_txt.text = "" + world_stars + " / " + max_stars;

        // With no levels, both totals are 0 and this test passes. For world_nmb above 3 no named
        // ID is chosen.
        if (world_stars >=  max_stars) {
            string cbc_achievementID = "";
			if (world_nmb == 0) cbc_achievementID = "cb_ach_tutorial_stars";
			else if (world_nmb == 1) cbc_achievementID = "cb_ach_hangar_stars";
			else if (world_nmb == 2) cbc_achievementID = "cb_ach_forest_stars";
            else if (world_nmb == 3) cbc_achievementID = "cb_ach_hh_stars";
			gameController.ggc.mh.SendMessage("submitAchievement", cbc_achievementID);
        }

        // The rank is keyed by title, not by number. A missing or non-positive rank counts as not
        // ranked; only 1–3 get special suffixes, so 2 shows "2nd" and 11 shows "11th".
        int world_rank = PlayerPrefs.GetInt ("rdr_worldrank_" + world_title);
        string world_suffix_rank = "th";
        if (world_rank <= 0)
            world_rank_txt.text = "WORLD RANK : NOT RANKED YET!";
        else {
            if(world_rank == 1)
                world_suffix_rank = "st";
            else if(world_rank == 2)
                world_suffix_rank = "nd";
            else if(world_rank == 3)
                world_suffix_rank = "rd";
            else
                world_suffix_rank = "th";
            world_rank_txt.text = "WORLD RANK : " + world_rank + world_suffix_rank + "!";
        }
        
    }

    public void loadLevels() {
        if(locked) {
            if (world_title == "COMING SOON")
                ui.gc.pg.showErrorPopup("THIS WORLD IS NOT YET AVAILABLE.\nOUR ENGINEERS ARE HARD AT WORK TO PUT THE LAST OBSTACLES IN PLACE.\nPLEASE COME BACK AT A LATER TIME.");
            else
                ui.gc.pg.showErrorPopup("YOU HAVEN'T UNLOCKED THIS WORLD YET.\nCOLLECT <color=\"#FF9E24FF\">" + (stars_needed - ui.total_stars) + "</color> MORE STARS TO UNLOCK IT!");
        }
        else {
            ui.showLevels(world_nmb);
        }
    }

    public void unlockWorld() {
        
        bg_image.sprite = bg_sprite[0];
        unlocked_content.SetActive(true);
        locked_content.SetActive(false);
        locked = false;
        PlayerPrefs.SetInt("rdr_world_locked_" + world_nmb, 1);
        ui.gc.pg.showUnlockPopup(world_nmb);
    }

    /// <summary>
    /// Only saves the flag and clears locked, leaving the sprite, content and popup untouched.
    /// </summary>
    public void unlockWorld_bg() {
        locked = false;
        PlayerPrefs.SetInt("rdr_world_locked_" + world_nmb, 1);
    }
}
