/*
 * Fires a cannon on a repeating timer. Each shot plays the barrel's shoot animation and activates
 * the next projectile, cycling round-robin through kogels and ballen. While the game stays active,
 * each shot schedules the next one through Invoke. Muzzle particles, sound and camera shake follow
 * 0.4 seconds later in a coroutine. Enabling the object resets the cycle and both trigger
 * colliders; startShooting fires at once and disables the first trigger, and stopShooting cancels
 * the pending shot.
 */
using UnityEngine;
using System.Collections;

public class kanon : MonoBehaviour {
	public Animation anim;
	public GameObject[] kogels;
	public GameObject[] ballen;
	/// <summary>
	/// Index of the next projectile; it wraps to 0 after the last kogels entry, so ballen needs at
	/// least as many entries as kogels.
	/// </summary>
	public int kid = 0;
	public ParticleSystem sp;
	public float shootTimer = 2;
	public Collider[] trigger;

	public virtual void shootKogel() {
		anim ["shoot"].time = 0;
		
		anim ["shoot"].speed = 1.5f;
		
		anim.Play("shoot");
		
		kogels[kid].SetActive(true);
		
		ballen[kid].SetActive(true);
		
		kogels[kid].GetComponent<Animation>() ["shoot"].time = 0;
		
		kogels[kid].GetComponent<Animation>() ["shoot"].speed = 1.5f;
		
		kogels[kid].GetComponent<Animation>().Play("shoot");
		
		kid++;
		
		if (kid >= kogels.Length) kid = 0;
		
		if (gameController.ggc.char_obj.gameActive && gameObject.activeSelf) {
		
			tryNewKogel();
		
			StartCoroutine(showEffects());
		
		} else {
			
			stopShooting();
			
			StopAllCoroutines();
			
		}
		
	}

	public virtual System.Collections.IEnumerator showEffects() {
		if (gameController.ggc.char_obj.gameActive) {
		
			yield return new WaitForSeconds(0.4f);
		
			sp.Play();
		
			gameController.ggc.sc.playSound(34);
			
			shakeManager.Shake(0.025f, 0.1f);
			
		} else {
			
			stopShooting();
			
			StopAllCoroutines();
			
		}
	}

	public virtual void startShooting() {
		shootKogel ();
		trigger [0].enabled = false;
	}

	public virtual void stopShooting() {
		CancelInvoke ("shootKogel");
		trigger [1].enabled = false;
		trigger [0].enabled = true;
	}

	public virtual void tryNewKogel() {
		if (gameController.ggc.char_obj.gameActive) Invoke("shootKogel",shootTimer); else { stopShooting (); StopAllCoroutines (); }
	}

	public virtual void resetKogel() {
		CancelInvoke ("shootKogel");
		trigger [0].enabled = true;
		trigger [1].enabled = true;
		kid = 0;
		for (var a = 0; a < kogels.Length; a++) kogels[a].SetActive(false);
	}
	public virtual void OnEnable() {
		resetKogel ();
	}
}
