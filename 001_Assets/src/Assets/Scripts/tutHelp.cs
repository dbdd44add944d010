/*
 * Shows the tutorial help when a collider tagged "Player" enters this trigger, and starts the hide
 * coroutine when it leaves.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

[Serializable]
public class tutHelp : MonoBehaviour {
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "Player"){
			gameController.ggc.ui.showTutHelp();
		}
	}

	void OnTriggerExit (Collider other) {
		if(other.gameObject.tag == "Player"){
			StartCoroutine(gameController.ggc.ui.hideTutHelp());
		}
	}
}
