/*
 * Holds a level's tuning values, and in resetLevel recounts its goals from named child groups.
 */
using UnityEngine;

public class levelController : MonoBehaviour {
	public Transform endTarget;
	public float camSpeed = 2;
	public int time_limit = 30;
	public int max_coins;
	public int extra_coins;
	public int max_crates;
	public int extra_crates;
	public int max_enemies;
	public int max_targets;
	public int targets_disabled;
	public float finish_pos = 72.1f;

	public virtual void resetLevel () {

		// Cleared first because three different groups add to it.
		max_enemies = 0;

		foreach (Transform child in transform) {

			if (child.name == "Coins") {
			
				max_coins = child.transform.childCount + extra_coins;
				
				if (gameController.ggc.currentLevel == 0) max_coins = 43;
			
			} else if (child.name == "Crates") {
				max_crates = child.transform.childCount + extra_crates;
			} else if (child.name == "Enemies") {
				max_enemies += child.transform.childCount;
			} else if (child.name == "Targets") {
				// Each target counts seven times; for example, 4 targets with 3 disabled gives
				// 4*7-3 = 25.
				max_targets = (child.transform.childCount*7) - targets_disabled;
			} else if (child.name == "Bats_5") {

				// Each child under Bats_5 counts as five enemies, and each under Bats_10 as ten.
				max_enemies += child.transform.childCount*5;

			} else if (child.name == "Bats_10") {
				max_enemies += child.transform.childCount*10;
			}
		}
	}
}
