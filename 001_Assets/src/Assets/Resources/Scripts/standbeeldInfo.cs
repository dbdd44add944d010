/*
 * A statue that stays frozen on its idle frame until a bomb touches it during a boss phase above 4
 * while the boss is not moving. It then plays spawn and enables its laser. Half a second later it
 * crossfades into its movement animation.
 */
using UnityEngine;
using System.Collections;

public class standbeeldInfo : MonoBehaviour {
	public Animation animations;
	public string type = "swing";
	public hhBoss bm;
	public GameObject laser;
	public bool active;

	public virtual void resetAnim () {
		laser.SetActive(false);
		active = false;
		animations ["idle"].time = 0;
		animations ["idle"].speed = 0;
		animations.Play("idle");
	}

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "bomb" && bm.boss_fase > 4 && bm.currentStep != "moving") StartCoroutine(enableStatue());
	}

	public virtual System.Collections.IEnumerator enableStatue () {
		// Once the sequence has finished, active stops later bombs from restarting it.
		if (!active) {
			var rm = Random.Range(0,3);

			animations ["spawn"].time = 0;

			animations ["spawn"].speed = 1f;
			animations.Play("spawn");
			laser.SetActive(true);
			gameController.ggc.sc.playSound(41);
			shakeManager.Shake (0.025f, 0.1f);
			yield return new WaitForSeconds(0.5f);
			if (rm == 0) type = "slide"; else if (rm == 0) type = "fly"; else type = "fly";
			animations [type].time = 0;

			animations [type].speed = 1f;

			animations.CrossFade(type);

			active = true;
		}
	}

	public virtual void OnEnable() {
		resetAnim ();
	}
}
