/*
 * Holds one robot's stats, tuning values and scene references, and saves its upgrade levels,
 * unlock flag, play time and found pieces to PlayerPrefs as one underscore-joined string under the
 * key robot_name + "_upgrades". Start loads that string back into the fields. pieceUnlocked and
 * unlockRobot change the state and then write it straight back with saveProgress.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

[Serializable]
public class robotInfo : MonoBehaviour {
	public string robot_name;
	public float speed = 0.5f;
	public float damage = 0.5f;
	public float armor = 0.5f;
	public int jetpack_level;
	public int weapon_level;
	public int armor_level;
	public int energy_level;
	public bool unlocked;
	public int unlock_mission = 15;
	public Animator anim;
	public string unlock_price;
	public int upgrade_price = 250;

	public GameObject rb_model;
	public Animator rb_anim;
	public Animator rb_hit_anim;
	public float rb_mass = 2.5f;
	public GameObject[] rb_bullets;
	public Transform[] rb_bullet_spawn;
	public Animator[] rb_bullet_anim;
	public int rb_shoot_type = 1;
	public ParticleSystem rb_impact_particle;
	public ParticleSystem rb_land_particle;
	public ParticleSystem rb_sparks_particle;
	public ParticleSystem[] rb_jetpack_particle;
	public ParticleSystem rb_electricity_particle;
	
	public float rb_speed = 6;
	public float rb_strafe_speed = 0.1f;
	public float rb_slidespeed = 4;
	public float rb_jp_gas = 0.05f;
	public float rb_jp_speed = 0.1f;
	public float rb_jp_cost = 40;
	public float rb_bullet_damage = 25;
	public float rb_shoot_timeout = 1;
	public float rb_ss_timer = 0.1f;
	public float rb_ss_complete_timer = 0.18f;
	public float rb_armor_factor = 0.05f;
	public float rb_energy_factor = 0.05f;

	public int[] pieces_found;
	public GameObject[] pieces_models;
	public MeshRenderer[] piece_textures;
	public GameObject static_model;
	public Material static_texture;
	public Material locked_texture;
	public int time_played = 0;

	void Start () {
		loadProgress();
	}
	
	/// <summary>
	/// Writes the fields in a fixed order: jetpack, weapon, armor and energy levels, then unlocked
	/// as "True" or "False", then time_played, then each piece flag. For example, levels 1,2,0,3,
	/// unlocked, 40 and pieces {1,0} give "1_2_0_3_True_40_1_0". loadProgress reads by these
	/// positions, so the order must stay in step with it.
	/// </summary>
	public void saveProgress () {
		string piecesString = string.Empty;
		// The first piece gets no leading separator. With an empty pieces_found the saved string
		// ends in "_" after time_played, and loading then reads no pieces.
		for (int i=0; i<pieces_found.Length;i++){
			if(i==0){
				piecesString = piecesString+pieces_found[i]+string.Empty;
			} else {
				piecesString = piecesString+"_"+pieces_found[i];
			}
		}
		PlayerPrefs.SetString(robot_name+"_upgrades",""+jetpack_level+"_"+weapon_level+"_"+armor_level+"_"+energy_level+"_"+unlocked+"_"+time_played+"_"+piecesString);
	}

	/// <summary>
	/// Hides static_model first, even when nothing has been saved yet. With no saved string, every
	/// field keeps its inspector value.
	/// </summary>
	public void loadProgress () {
		static_model.SetActive(false);

		var loadString = PlayerPrefs.GetString(robot_name+"_upgrades");
		
		if(PlayerPrefs.GetString(robot_name+"_upgrades") != string.Empty){
			// Splits on the single character '_', so index 0 to 3 are levels, 4 is the unlock
			// text, 5 is time played and 6 onward are pieces.
			var loadData = loadString.Split("_"[0]);
			jetpack_level = int.Parse(loadData[0]);
			weapon_level = int.Parse(loadData[1]);
			armor_level = int.Parse(loadData[2]);
			energy_level = int.Parse(loadData[3]);

			if(loadData[4] != null && loadData[4] == "True"){
				unlocked = true;
			} else {
				unlocked = false;
			}
			if(loadData[5] != null){
				time_played = int.Parse(loadData[5]);
			} else {
				time_played = 0;
			}
			// A piece is read only if the saved string has an entry for it, so slots added to
			// pieces_found after saving keep their current values.
			for (int i=0; i<pieces_found.Length;i++){
				if(loadData.Length > i+6){
					pieces_found[i] = int.Parse(loadData[i+6]);
				}
			}
		} 
	}

	/// <summary>
	/// nmb must be a valid index into pieces_found; the change is saved at once.
	/// </summary>
	public void pieceUnlocked (int nmb) {
		pieces_found[nmb] = 1;
		saveProgress();
	}

	/// <summary>
	/// Marks the robot unlocked, sends an achievement id chosen by robot_name to
	/// gameController.ggc.mh, marks every piece found and saves.
	/// </summary>
	public void unlockRobot () {
		unlocked = true;

		var gpgs_ach = string.Empty;

		if(robot_name == "TOY-42"){
			gpgs_ach = "cb_ach_unlock_robot_1";
		}
		
		if(robot_name == "PGBT-3"){
			gpgs_ach = "cb_ach_unlock_robot_2";
		}
		
		if(robot_name == "TNK-69"){
			gpgs_ach = "cb_ach_unlock_robot_3";
		}
		
		if(robot_name == "MGBT-1404"){
			gpgs_ach = "cb_ach_unlock_robot_4";
		}
		
		// For a robot_name matching none of the four names, the message is still sent, with an
		// empty string.
		gameController.ggc.mh.SendMessage("submitAchievement", gpgs_ach);

		for (int i=0; i<pieces_found.Length;i++){
			pieces_found[i] = 1;
		}
		saveProgress();
	}

	/// <summary>
	/// Stores the price text as given; nothing here parses it.
	/// </summary>
	public void setPrice (string price) {
		unlock_price = price;
	}
}
