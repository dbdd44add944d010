/*
 * Counts damage on a crate. Each hit replays its hit animation. At zero health the trigger goes
 * off, smoke plays, the base swaps for the destroyed model, and 175 points and the crate's
 * destruction are reported. A surviving hit only shakes. OnEnable brings back the whole crate with
 * 75 health.
 */
using UnityEngine;

[System.Serializable]
public class crateInfo : MonoBehaviour
{
	public int health = 75;
	
	public Animator crate_hit;
	public GameObject crate_base;
	public GameObject crate_destroyed;
	
	public Collider trigger;
	
	public ParticleSystem smoke;
	
	public void hitCrate(int damage)
	{
		health -= damage;
		
		crate_hit.Play("hit", -1, 0);
		
		if(health <= 0)
		{
			shakeManager.Shake(0.025f, 0.1f);
			
			trigger.enabled = false;
			smoke.Play();
			crate_base.SetActive(false);
			crate_destroyed.SetActive(true);
			
			gameController.ggc.sc.playSound(33);
			gameController.ggc.increaseScore(175, transform, "score");
			gameController.ggc.destroyCrate();
		}
		else
			shakeManager.Shake(0.1f, 0.1f);
	}
	
	public void OnEnable()
	{
		crate_destroyed.SetActive(false);
		crate_base.SetActive(true);
		trigger.enabled = true;
		
		health = 75;
	}
}
