/*
 * Drives one entry in a level list from PlayerPrefs values keyed by lvl_id. loadLevelInfo reads
 * lock state, score and stars and sets the visuals to match. unlockLevel switches the visuals and
 * saves the unlock. playLevel either starts the level through ui or shows an error popup when the
 * level is locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class levelInfo : MonoBehaviour
{
    public levelInfo()
    {
        max_stars = 3;
        locked = true;
    }

    public float level_nmb;
    public int lvl_id;
    public string level_title;
    public int level_stars;
    public int max_stars;
    public int level_score;
    public GameObject stars_label;
    public bool locked;
    public Text level_nmb_txt;
    public Text level_stars_txt;
    public Text level_title_txt;
    public Text level_score_txt;
    public GameObject locked_content;
    public GameObject unlocked_content;
    public Image bg_image;
    public Sprite[] bg_sprite;
    public bool lastLevel;
    public bool firstLevel;
    public uiManager ui;
    public Image background;

    public virtual void loadLevelInfo()
    {
        // GetInt returns 0 for a missing key, so a level never unlocked stays locked unless
        // firstLevel is set.
        int is_unlocked = PlayerPrefs.GetInt("rdr_lvl_locked_" + lvl_id);
        if (is_unlocked == 1 || firstLevel)
        {
            // bg_sprite[0] is the unlocked look and bg_sprite[1] the locked one.
            bg_image.sprite = bg_sprite[0];
            unlocked_content.SetActive(true);
            locked_content.SetActive(false);
            locked = false;
        }
        else
        {
            locked = true;
            bg_image.sprite = bg_sprite[1];
            unlocked_content.SetActive(false);
            locked_content.SetActive(true);
        }
        level_nmb_txt.text = string.Empty + level_nmb;
        level_title_txt.text = level_title;
        level_score = PlayerPrefs.GetInt("rdr_lvl_score_" + lvl_id);
        // The n0 format adds group separators with no decimals, e.g. 12345 becomes 12,345 in an
        // English culture.
        level_score_txt.text = string.Empty + level_score.ToString("n0");
        // max_stars 0 hides the star label; otherwise 2 saved stars shows as "2 / 3".
        if (max_stars > 0)
        {
            level_stars = PlayerPrefs.GetInt("rdr_lvl_stars_" + lvl_id);
            level_stars_txt.text = level_stars + " / 3";
            stars_label.SetActive(true);
        }
        else
        {
            stars_label.SetActive(false);
        }
        float fOpacity = 1;
        // Alternating alpha stripes the list: level 2 gets 0.5, level 3 gets 1.
        if (level_nmb % 2 == 0)
        {
            fOpacity = 0.5f;
        }
        else
        {
            fOpacity = 1;
        }
        if (!locked)
        {
            background.color = new Color(1, 1, 1, fOpacity);
        }
        else
        {
            // Locked entries are tinted dark grey with the same alpha.
            background.color = new Color(0.17f, 0.17f, 0.17f, fOpacity);
        }
    }

    public virtual void unlockLevel()
    {
        bg_image.sprite = bg_sprite[0];
        unlocked_content.SetActive(true);
        locked_content.SetActive(false);
        locked = false;
        PlayerPrefs.SetInt("rdr_lvl_locked_" + lvl_id, 1);
    }

    public virtual void playLevel()
    {
        if (!locked)
        {
            ui.setupLevel(lvl_id, lastLevel);
        }
        else
        {
            ui.gc.pg.showErrorPopup("YOU HAVEN'T UNLOCKED THIS LEVEL YET.\nCOMPLETE THE PREVIOUS LEVEL TO UNLOCK IT!");
        }
    }
}
