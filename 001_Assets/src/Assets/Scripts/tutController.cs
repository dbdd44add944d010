/*
 * Runs the tutorial as numbered steps 1 to 6, each with its own container of level objects and its
 * own title screen. loadTutorial or showFade resets the character, activates the current step's
 * container through prepareLevel and shows the title through showTitle. startTutStep then starts
 * play and the timer. nextStep moves past steps 1 and 2 with a fade and ends the level from step 3
 * up, while finishTut shows the end screen. All UI and character access goes through the static
 * gameController.ggc.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class tutController : MonoBehaviour {
	/// <summary>
	/// Counts from 1. Any value outside 1 to 6 leaves every step container hidden.
	/// </summary>
	public int currentStep = 1;
	/// <summary>
	/// Incremented by hitTutTarget and set back to zero by prepareLevel.
	/// </summary>
	public int targetsHit;

	public starInfo[] move_stars;
	public GameObject[] step1_targets;
	public GameObject step1_container;

	public GameObject[] step2_targets;
	public GameObject step2_container;

	public GameObject[] step3_targets;
	public GameObject step3_container;
	public laserPaal[] step3_palen;

	public laserPaal[] step4_palen;
	public GameObject[] step4_targets;
	public GameObject step4_container;

	public starInfo[] energy_stars;
	public GameObject step5_container;
	public crateInfo[] step5_crates;
	public targetController[] step5_targets;
	public energyInfo[] step5_energy;
	public coinInfo[] step5_coins;

	public starInfo[] shoot_stars;
	public GameObject[] step6_targets;
	public GameObject step6_container;
	public crateInfo[] step6_crates;
	public switchInfo[] step6_switches;
	public energyInfo[] step6_energy;
	public coinInfo[] step6_coins;
	public laserPaal[] step6_palen;

	public starInfo[] trigger_stars;
	public triggerCollider[] triggers;

	/// <summary>
	/// The step is set before showTitle and prepareLevel because both branch on currentStep.
	/// </summary>
	public void loadTutorial(int step) {
		gameController.ggc.ui.tutPopup.SetActive(true);
		gameController.ggc.ui.bgLarge.SetActive(true);
		currentStep = step;
		gameController.ggc.char_obj.resetChar();

		showTitle();

		prepareLevel();
	}

	/// <summary>
	/// A "startRecording" message goes to mh only when recording is allowed and the step is not 2
	/// or 3.
	/// </summary>
	public void startTutStep() {
		gameController.ggc.ui.stepAnimator.Play("hide");
		gameController.ggc.char_obj.startGame();
		gameController.ggc.startTimer();
		if(gameController.ggc.ui.allow_recording && currentStep != 2 && currentStep != 3){
			gameController.ggc.mh.SendMessage("startRecording");
		}
	}
	
	/// <summary>
	/// From step 3 up the step UI is hidden, and only step 3 also finishes the game and checks the
	/// bonus score from energy, flawless and the move target's z position. Below step 3 it shows
	/// stepContainers[6], so that array needs at least seven entries.
	/// </summary>
	public IEnumerator finishTut() {
		gameController.ggc.ui.startBtnObject.SetActive(false);
		for (int i=0; i<gameController.ggc.ui.stepContainers.Length; i++){
			gameController.ggc.ui.stepContainers[i].SetActive(false);
		}

		if(currentStep >= 3){
			if(currentStep == 3){
				StartCoroutine(gameController.ggc.char_obj.finishGame());
				gameController.ggc.char_obj.setUIStats();
				StartCoroutine(gameController.ggc.checkBonusScore(gameController.ggc.char_obj.energy, gameController.ggc.char_obj.flawless, gameController.ggc.char_obj.moveTarget.position.z));
			}
		} else {
			gameController.ggc.ui.bgLarge.SetActive(false);
			gameController.ggc.ui.stepAnimator.Play("show");
			gameController.ggc.ui.stepContainers[6].SetActive(true);
		}
		// After half a second the character cheers and stops, whatever the step.
		yield return new WaitForSeconds(0.5f);
		gameController.ggc.char_obj.char_anim.CrossFade("cheer", 0.1f);
		gameController.ggc.char_obj.stopChar();
		gameController.ggc.tutText.SetActive(false);
	}

	/// <summary>
	/// Replays the current step without changing currentStep.
	/// </summary>
	public void resetStep() {
		gameController.ggc.ui.stepAnimator.Play("hide");
		StartCoroutine(showFade());
	}

	/// <summary>
	/// For example, step 2 moves on to 3 with a fade, while step 3 calls finishLevel with
	/// "COMPLETED!".
	/// </summary>
	public void nextStep() {
		if(currentStep == 3 || currentStep == 4 || currentStep == 5 || currentStep == 6){
			gameController.ggc.finishLevel("COMPLETED!");
			gameController.ggc.ui.stepAnimator.Play("hide");
		} else {
			gameController.ggc.ui.stepAnimator.Play("hide");
			currentStep = currentStep+1;
			StartCoroutine(showFade());
		}

	}

	/// <summary>
	/// The 0.3 s wait follows the hide animation its callers start. The character and level are
	/// rebuilt before the title appears 0.2 s later.
	/// </summary>
	public IEnumerator showFade() {
		yield return new WaitForSeconds(0.3f);
		gameController.ggc.char_obj.resetChar();
		prepareLevel();
		yield return new WaitForSeconds(0.2f);
		showTitle();
	}

	public void hitTutTarget() {
		targetsHit = targetsHit+1;
	}

	/// <summary>
	/// All six containers are hidden first, so only the current step's one ends up active.
	/// </summary>
	public void prepareLevel() {
		targetsHit = 0;
		step1_container.SetActive(false);
		step2_container.SetActive(false);
		step3_container.SetActive(false);
		step4_container.SetActive(false);
		step5_container.SetActive(false);
		step6_container.SetActive(false);

		if(currentStep == 1){
			step1_container.SetActive(true);
		} else if(currentStep == 2){
			step2_container.SetActive(true);
		} else if(currentStep == 3){
			step3_container.SetActive(true);
		} else if(currentStep == 4){
			step4_container.SetActive(true);
		} else if(currentStep == 5){
			step5_container.SetActive(true);
		} else if(currentStep == 6){
			step6_container.SetActive(true);
		}
	}

	/// <summary>
	/// Step n shows stepContainers[n - 1]. Only steps 2 and 3 show the start button here, and every
	/// step except 2 and 3 shows the current mission through pg.showCurrentMission.
	/// </summary>
	public void showTitle() {
		gameController.ggc.ui.stepAnimator.Play("show");
		for (int i=0; i<gameController.ggc.ui.stepContainers.Length; i++){
			gameController.ggc.ui.stepContainers[i].SetActive(false);
		}
		gameController.ggc.ui.startBtn.Play("hidden", -1, 0);
		gameController.ggc.ui.startBtnObject.SetActive(false);
		gameController.ggc.ui.bgLarge.SetActive(true);
		gameController.ggc.tutText.SetActive(true);

		if(currentStep == 1){
			gameController.ggc.ui.gameUI.Play("startTutorial");
			gameController.ggc.tuttext_energy.SetActive(false);
			gameController.ggc.tuttext_triggers.SetActive(false);
			gameController.ggc.tuttext_shooting.SetActive(false);
			gameController.ggc.tuttext_intro.SetActive(false);
			gameController.ggc.ui.stepContainers[0].SetActive(true);
			gameController.ggc.tutStep_text.text = "THE NEXT STEPS WILL TEACH YOU HOW TO USE\nYOUR JETPACK AND SLIDE ACTIONS.";
		} else if(currentStep == 2){
			gameController.ggc.ui.stepContainers[1].SetActive(true);
			gameController.ggc.ui.gameUI.Play("showJP");
			gameController.ggc.tutStep_text.text = "YOU WILL RECEIVE BONUS POINTS AT THE FINISH LINE\n  WHEN YOU COLLECT ALL STARS AND COINS IN THE LEVEL.";
			showStartBtn();
		} else if(currentStep == 3){
			gameController.ggc.ui.gameUI.Play("showSlide");
			gameController.ggc.ui.stepContainers[2].SetActive(true);
			gameController.ggc.tuttext_energy.SetActive(false);
			gameController.ggc.tuttext_triggers.SetActive(false);
			gameController.ggc.tuttext_shooting.SetActive(false);
			gameController.ggc.tuttext_intro.SetActive(false);
			showStartBtn();
		} else if(currentStep == 4){
			gameController.ggc.ui.gameUI.Play("showEnergy");
			gameController.ggc.ui.stepContainers[3].SetActive(true);
			gameController.ggc.tuttext_energy.SetActive(false);
			gameController.ggc.tuttext_triggers.SetActive(false);
			gameController.ggc.tuttext_shooting.SetActive(false);
			gameController.ggc.tuttext_intro.SetActive(false);
		} else if(currentStep == 5){
			gameController.ggc.ui.gameUI.Play("show");
			gameController.ggc.ui.stepContainers[4].SetActive(true);
			gameController.ggc.tuttext_energy.SetActive(false);
			gameController.ggc.tuttext_triggers.SetActive(false);
			gameController.ggc.tuttext_shooting.SetActive(false);
			gameController.ggc.tuttext_intro.SetActive(false);
		} else if(currentStep == 6){
			gameController.ggc.tuttext_energy.SetActive(false);
			// Step 6 is the only step that turns the triggers text on.
			gameController.ggc.tuttext_triggers.SetActive(true);
			gameController.ggc.tuttext_shooting.SetActive(false);
			gameController.ggc.tuttext_intro.SetActive(false);
			gameController.ggc.ui.gameUI.Play("show");
			gameController.ggc.ui.stepContainers[5].SetActive(true);
		}

		if(currentStep != 2 && currentStep != 3){
			StartCoroutine(gameController.ggc.pg.showCurrentMission("show"));
		}
	}

	/// <summary>
	/// The object is activated first so its Animator can play "show".
	/// </summary>
	public void showStartBtn() {
		gameController.ggc.ui.startBtnObject.SetActive(true);
		gameController.ggc.ui.startBtn.Play("show");
	}
}
