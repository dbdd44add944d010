/*
 * Applies hits to a ghost enemy: every hit replays its hit animation and gives a light shake. At
 * zero or below it explodes, scores 350, reports a "ghost" kill, and hides its body and trigger.
 * OnEnable resets it.
 */
using UnityEngine;

[System.Serializable]
public class ghostHit : MonoBehaviour
{
	public int health = 125;
	public GameObject ghost_obj;
	public Animator ghost_hit;
	public Collider trigger;
	
	public void hitGhost(int damage)
	{
		health -= damage;
		ghost_hit.Play("hit", -1, 0);
		shakeManager.Shake(0.05f, 0.05f);
		
		// Overkill still ends it: hits of 100 and 50 take 125 to -25.
		if(health <= 0)
		{
			shakeManager.Shake(0.2f, 0.2f);
			gameController.ggc.sc.playSound(37);
			gameController.ggc.pc.spawnExplosion(transform.position);
			gameController.ggc.increaseScore(350, transform, "score");
			gameController.ggc.destroyEnemy("ghost");
			ghost_obj.SetActive(false);
			trigger.enabled = false;
		}
	}
	
	public void OnEnable()
	{
		health = 125;
		ghost_obj.SetActive(true);
		trigger.enabled = true;
	}
}
