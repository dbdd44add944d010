/*
 * Drives a collectible star: collecting disables its trigger and shadow and cross-fades to
 * "collect", or to "collect_static" when rotating is set. Enabling the object resets it to idle.
 */
using System;
using UnityEngine;

[Serializable]
public class starInfo : MonoBehaviour {
	public int star_nmb = 1;
	public Animation starAnim;
	public Collider trigger;
	public GameObject shadow;
	public bool rotating;

	public void collectStar() {
		trigger.enabled = false;
		shadow.SetActive(false);
		if(rotating == false){
			starAnim.CrossFade("collect");
		} else {
			starAnim.CrossFade("collect_static");
		}
	}

	public void resetStar() {
		trigger.enabled = true;
		shadow.SetActive(true);
		starAnim.Play("idle");
	}

	void OnEnable () {
		resetStar();
	}
}
