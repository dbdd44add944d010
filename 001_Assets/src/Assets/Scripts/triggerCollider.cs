/*
 * Switches a box trigger together with its sprite's enable or disable animation. OnEnable turns it
 * back on, and resetTrigger does so only when it is currently off.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerCollider : MonoBehaviour {
	public Animator sprite_anim;
	public BoxCollider trigger;

	public void disableTrigger() {
		trigger.enabled = false;
		sprite_anim.Play("disable");
	}

	public void enableTrigger() {
		trigger.enabled = true;
		sprite_anim.Play("enable");
	}

	public void resetTrigger() {
		if(trigger.enabled == false){
			enableTrigger();
		}
	}

	void OnEnable () {
		enableTrigger();
	}
}
