/*
 * Applies hits to a bat enemy: every hit replays its hit animation and gives a light shake. Once
 * health reaches zero it shakes harder, explodes, reports 350 points and the kill, and hides with
 * its trigger off. OnEnable restores all of it.
 */
using UnityEngine;

[System.Serializable]
public class batHit : MonoBehaviour
{
	public int health = 125;
	public GameObject bat_obj;
	public Animator bat_hit;
	public Collider trigger;
	
	public void hitBat(int damage)
	{
		health -= damage;
		bat_hit.Play("hit", -1, 0);
		shakeManager.Shake(0.05f, 0.05f);
		
		// Overkill counts too: two hits of 70 take 125 to 55 and then to -15.
		if(health <= 0)
		{
			shakeManager.Shake(0.2f, 0.2f);
			gameController.ggc.sc.playSound(37);
			gameController.ggc.pc.spawnExplosion(transform.position);
			gameController.ggc.increaseScore(350, transform, "score");
			gameController.ggc.destroyEnemy("bat");
			bat_obj.SetActive(false);
			trigger.enabled = false;
		}
	}
	
	public void OnEnable()
	{
		health = 125;
		bat_obj.SetActive(true);
		trigger.enabled = true;
	}
}
