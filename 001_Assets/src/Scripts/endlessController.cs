/*
 * Runs the endless mode by choosing which world's elController builds the next sector, spacing
 * sectors 50 units apart along z. startEndlessMode resets all three controllers, shows the start
 * platform and lights for the chosen id, and lays three sectors ahead. Each later spawnNextLevel
 * widens the pool of sectors that can be drawn as more are passed. In mixed world 0, it switches
 * worlds every second spawn. passSector counts progress and awards score, with a short cooldown
 * between counts.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class endlessController : MonoBehaviour
{
	public int lastLevel;
	public int currentLevel;
	public int wid =0;
	public int world;
	public int max_world;
	public int skill_range;
	public int sectors_passed;
	public float spawnPoint = -8.85f;
	
	public gameController gc;
		
	public GameObject hangarLevels;
	public GameObject forestLevels;
	public GameObject hauntedLevels;
	[System.NonSerialized]
	public static int currentSector;

	public GameObject[] startPlatform;


	public Transform sectorCollider;
	
	/// <summary>
	/// Points to the most recently enabled instance, giving other code a static handle.
	/// </summary>
	[System.NonSerialized]
	public static endlessController elc;
	
	public GameObject[] ambient;
	
	public int worlds_select;
	
	public bool sector_cooldown;
	
	public endlessController()
	{
		max_world = 1;
	}
	

	
	/// <summary>
	/// Shows the ambient objects when the UI's performance_mode flag is set and hides them
	/// otherwise.
	/// </summary>
	public virtual void OnEnable()
	{
		elc = this;
		if(gameController.ggc.ui.performance_mode){
			enableAmbient();
		}else{
			disableAmbient();
		}		
	}
	
	public virtual void enableAmbient()
	{
		for(int i = 0; i < ambient.Length; i++)
		{
			ambient[i].SetActive(true);
		}
	}
	
	public virtual void disableAmbient()
	{
		for(int i = 0; i < ambient.Length; i++)
		{
			ambient[i].SetActive(false);
		}
	}
	

	
	public virtual void startEndlessMode(int id)
	{		
		for(int i = 0; i < startPlatform.Length; i++)
		{
			startPlatform[i].SetActive(false);
		}
		// Ids 0 and 1 share the hangar platform and lights. Any other id shows no start platform.
		if(id == 0 || id == 1)
		{
			startPlatform[0].SetActive(true);
			StartCoroutine(gameController.ggc.changeLights("hangar", 0.1f));
		}else if(id == 2)
		{
			startPlatform[1].SetActive(true);
			StartCoroutine(gameController.ggc.changeLights("forest", 0.1f));
		}else if(id == 3)
		{
			startPlatform[2].SetActive(true);
			StartCoroutine(gameController.ggc.changeLights("haunted_house", 0.1f));
		}
		
		((elController)hangarLevels.GetComponent(typeof(elController))).resetLevels();
		((elController)forestLevels.GetComponent(typeof(elController))).resetLevels();
		((elController)hauntedLevels.GetComponent(typeof(elController))).resetLevels();
		
		world = id;
		wid = id;
				
		// Checked in order, so the highest unlocked container wins. With containers 1 and 3
		// unlocked, max_world becomes 4.
		if(!gameController.ggc.ui.worldContainers[1].locked)max_world = 2;
		if(!gameController.ggc.ui.worldContainers[2].locked)max_world = 3;
		if(!gameController.ggc.ui.worldContainers[3].locked)max_world = 4;

		
		worlds_select = 0;
		
		currentLevel = 0;
		spawnPoint = 0;
		sector_cooldown = false;
		
		skill_range = 0;
		sectors_passed = 0;
		Vector3 colliderPos = sectorCollider.localPosition;
		colliderPos.z = -25;
		sectorCollider.localPosition = colliderPos;
		
		// Three spawns place sectors at z 0, 50 and 100 before play starts.
		spawnNextLevel();
		spawnNextLevel();
		spawnNextLevel();
	}
	
	public virtual void Update()
	{
		if(Input.GetKeyUp(KeyCode.Space))
			spawnNextLevel();
	}
	
	public virtual void spawnNextLevel()
	{
		//pick new range depending on the level
		if(sectors_passed < 5){
			skill_range = 10;
		}else if(sectors_passed < 6){
			skill_range = 12;
		}else if(sectors_passed < 8){
			skill_range = 13;
		}else if(sectors_passed < 10){
			skill_range = 15;
		}else if(sectors_passed < 20){
			skill_range = 20;
		}else if(sectors_passed < 25){
			skill_range = 25;
		}else if(sectors_passed < 30){
			skill_range = 35;
		}else if(sectors_passed < 35){
			skill_range = 40;
		}else if(sectors_passed < 40){
			skill_range = 45;
		}else {
			skill_range = 50;
		}
		
		if(wid == 0 || wid == 1)
		{
			((elController)hangarLevels.GetComponent(typeof(elController))).spawnSector(skill_range, spawnPoint);
		}else if(wid == 2)
		{
			((elController)forestLevels.GetComponent(typeof(elController))).spawnSector(skill_range, spawnPoint);
		}else if(wid == 3)
		{
			((elController)hauntedLevels.GetComponent(typeof(elController))).spawnSector(skill_range, spawnPoint);
		}
		
		// World 0 mixes worlds, and every second spawn picks a wid from 1 to max_world minus 1.
		// The int Random.Range excludes its upper bound, so max_world 4 allows 1, 2 or 3.
		if(world == 0){
			worlds_select+=1;
			if(worlds_select > 1){
				wid = UnityEngine.Random.Range(1, max_world);
				worlds_select = 0;
			}
		}else{
			wid = world;
		}
			
		spawnPoint += 50;
	}
	
	public virtual void killCurrentLevel(int lvl)
	{
	}
	
	public virtual void passSector(Transform pos)
	{
		// The 5 second cooldown stops repeated triggers from counting one sector more than once.
		if(!sector_cooldown){
			sectors_passed+=1;
			// The award grows with progress, so the third sector passed gives 75.
			gameController.ggc.increaseBackgroundScore((25*sectors_passed), pos, "Sector Passed!\n+"+(25*sectors_passed));
			// Start platforms are hidden once two sectors have been passed.
			if(sectors_passed == 2){
				startPlatform[0].SetActive(false);
				startPlatform[1].SetActive(false);
				startPlatform[2].SetActive(false);
			}
			sector_cooldown = true;
			StartCoroutine(resetSectorCooldown());
		}
	}
	
	public virtual System.Collections.IEnumerator resetSectorCooldown()
	{
		yield return new WaitForSeconds(5);
		sector_cooldown = false;
	}
	
	public virtual void hideSectors()
	{
		((elController)hangarLevels.GetComponent(typeof(elController))).resetLevels();
		((elController)forestLevels.GetComponent(typeof(elController))).resetLevels();
		((elController)hauntedLevels.GetComponent(typeof(elController))).resetLevels();
	}
}
