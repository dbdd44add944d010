/*
 * Controls which world and level objects are active and configures each level before play.
 * loadLevel shows the current world's container and moves its finish block to the level's
 * finish_pos. It sizes the firefly emitter to match and copies camera speed and time limit into
 * the game controller. It then either sets up one of four tutorial levels with fixed limits, or
 * resets a normal level and its boss. The static wlc points at the most recently enabled instance,
 * and flyLevels cycles through the fly_id levels half a second apart.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class levelContainer : MonoBehaviour {
	public int currentLevel;
	public int currentWorld;
	public GameObject[] worldContainers;
	public GameObject[] ads;
	public Transform[] finishBlocks;
	public tutController tut;

	[System.NonSerialized]
	static public levelContainer wlc;

	public Transform fireflies_pos;
	public ParticleSystem fireflies;
	
	public hangarBoss boss1;
	public forestBossController boss2;
	public hhBoss boss3;
	
	public GameObject[] ambientArray;
	public int[] fly_id;

	public virtual void OnEnable() {
		wlc = this;
	}
	
	/// <summary>
	/// currentWorld is stored here so that later loadLevel calls show this world and use its finish
	/// block.
	/// </summary>
	public virtual void loadWorld(int wid) {
		currentWorld = wid;
		for (var a = 0; a < worldContainers.Length; a++) worldContainers[a].SetActive(false);
		worldContainers [wid].SetActive (true);
	}

	public virtual void hideLevels() {
		for (var a = 0; a < worldContainers.Length; a++) worldContainers[a].SetActive(false);
	}

	public virtual void enableAmbient() {
		for (var a = 0; a < ambientArray.Length; a++) ambientArray[a].SetActive(true);
	}
	public virtual void disableAmbient() {
		for (var a = 0; a < ambientArray.Length; a++) ambientArray[a].SetActive(false);
	}

	public virtual void loadLevel(int lid) {
		var a = 0;
		
		for (; a < worldContainers.Length; a++) worldContainers[a].SetActive(false);
		
		// loadLevel depends on currentWorld having been set beforehand, for example by loadWorld.
		worldContainers [currentWorld].SetActive (true);
		
		currentLevel = lid;
		
		var fp = ads[lid].GetComponent<levelController>().finish_pos;
		
		// Only the z of the finish block changes; x and y stay as placed. Example: a finish_pos of
		// 114 puts the block at z 114.
		var finishPos = finishBlocks[currentWorld].position;
		finishPos.z = fp;
		finishBlocks[currentWorld].position = finishPos;
		
		a = 0;
		
		for (; a < ads.Length; a++) ads[a].SetActive(false);
		
		var shape = fireflies.shape;
		// Emitter depth grows with the finish distance; a finish at z 114 gives a shape scale of
		// 75 by 15 by 164.
		shape.scale = new Vector3(75, 15, 50+finishBlocks[currentWorld].position.z);
		
		// Only in world index 2 do exact finish positions from 114 to 314, in steps of 50, move
		// the fireflies and raise emission by 25 per step. Any other position leaves the fireflies
		// unchanged.
		if (currentWorld == 2) 
			if (finishBlocks[currentWorld].position.z == 114) {
			
				var ffPos = fireflies_pos.localPosition;
				ffPos.z = 75;
				fireflies_pos.localPosition = ffPos;
				
				var emission = fireflies.emission;
				emission.rateOverTime = 100f;
			
			} else if (finishBlocks[currentWorld].position.z == 164) {
					
				var ffPos = fireflies_pos.localPosition;
				ffPos.z = 90;
				fireflies_pos.localPosition = ffPos;
				
				var emission = fireflies.emission;
				emission.rateOverTime = 125f;
			
			} else if (finishBlocks[currentWorld].position.z == 214) {
			
				var ffPos = fireflies_pos.localPosition;
				ffPos.z = 105;
				fireflies_pos.localPosition = ffPos;
				
				var emission = fireflies.emission;
				emission.rateOverTime = 150f;
			
			} else if (finishBlocks[currentWorld].position.z == 264) {
			
				var ffPos = fireflies_pos.localPosition;
				ffPos.z = 120;
				fireflies_pos.localPosition = ffPos;
				
				var emission = fireflies.emission;
				emission.rateOverTime = 175f;
			
			} else if (finishBlocks[currentWorld].position.z == 314) {
			
				var ffPos = fireflies_pos.localPosition;
				ffPos.z = 135;
				fireflies_pos.localPosition = ffPos;
				
				var emission = fireflies.emission;
				emission.rateOverTime = 200f;
			
			}
		
		gameController.ggc.camSpeed = ads[lid].GetComponent<levelController>().camSpeed;
		
		
		// The tutorial branches below overwrite these per-level values with fixed numbers.
		gameController.ggc.time_limit = ads[lid].GetComponent<levelController>().time_limit;
		
		// Levels 0 to 3 are activated without resetLevel, so their goal counters are the fixed
		// values set here rather than counts of child objects.
		if (currentLevel == 0) {
		
			ads[lid].SetActive(true);
		
			tut.loadTutorial(1);
		
			ads[lid].GetComponent<levelController>().max_coins = 40;
		
			gameController.ggc.time_limit = 40;
			
			StartCoroutine(gameController.ggc.startCamAnim("tut"));
			
		} else if (currentLevel == 1) {
		
			ads[lid].SetActive(true);
		
			tut.loadTutorial(4);
		
			gameController.ggc.time_limit = 20;
			
			StartCoroutine(gameController.ggc.startCamAnim("tut"));
		
			ads[lid].GetComponent<levelController>().max_coins = 14;
		
			gameController.ggc.time_limit = 20;
			
		} else if (currentLevel == 2) {
		
			ads[lid].SetActive(true);
		
			tut.loadTutorial(5);
			
			StartCoroutine(gameController.ggc.startCamAnim("tut"));
		
			ads[lid].GetComponent<levelController>().max_coins = 5;
		
			ads[lid].GetComponent<levelController>().max_crates = 12;
		
			ads[lid].GetComponent<levelController>().max_targets = 18;
		
			ads[lid].GetComponent<levelController>().targets_disabled = 3;
		
			gameController.ggc.time_limit = 22;
		
		} else if (currentLevel == 3) {
		
			ads[lid].SetActive(true);
		
			tut.loadTutorial(6);
			
			StartCoroutine(gameController.ggc.startCamAnim("tut"));
		
			ads[lid].GetComponent<levelController>().max_coins = 5;
		
			ads[lid].GetComponent<levelController>().max_crates = 3;
		
			gameController.ggc.time_limit = 17;
		
		} else {
		
			a = 0;
		
			for (; a < ads.Length; a++) ads[a].SetActive(false);
		
			ads[lid].SetActive(true);
		
			ads[lid].GetComponent<levelController>().resetLevel();
		
			// Levels 28, 53 and 78 also reset their boss.
			if (currentLevel == 28) boss1.resetBoss(); else if (currentLevel == 53) boss2.resetBoss(); else if (currentLevel == 78) boss3.resetBoss();
		
			StartCoroutine(gameController.ggc.startCamAnim("default"));
		}
	}

	public virtual void startFlyLevels() {
		StartCoroutine(flyLevels());
		print("change");
	}

	public virtual System.Collections.IEnumerator flyLevels () {

		for (var a = 0; a < fly_id.Length; a++) {

			for (var a2 = 0; a2 < ads.Length; a2++) ads[a2].SetActive(false);

			ads[fly_id[a]].SetActive(true);

			// Lighting follows the level ranges: up to 28 uses hangar, 29 to 53 uses forest, and
			// higher levels use haunted_house.
			if (fly_id[a] <= 28) StartCoroutine(gameController.ggc.changeLights("hangar", 0.1f)); else if (fly_id[a] <= 53) StartCoroutine(gameController.ggc.changeLights("forest", 0.1f)); else StartCoroutine(gameController.ggc.changeLights("haunted_house", 0.1f));

			yield return new WaitForSeconds(0.5f);

		}
	}
}
