/*
 * Runs a katapult enemy. A child collider's type string switches it between "shoot" and "idle",
 * and hits wear down its 100 health. At zero it stops animating, explodes, hides, and reports its
 * kill and 250 points. OnEnable revives it, idle.
 */
using UnityEngine;

[System.Serializable]
public class kpController : MonoBehaviour
{
	public int health = 100;
	
	public GameObject kpObj;
	public Collider trigger;
	
	public Animator kp_hit;
	public Animation kpAnim;
	
	public void switchKatapult(string type)
	{
		// A destroyed katapult stays idle even when an "activate" call arrives.
		if(type == "activate" && health > 0)
			kpAnim.Play("shoot");
		else
			kpAnim.Play("idle");
	}
	
	public void hitKatapult(int damage)
	{
		health -= damage;
		
		kp_hit.Play("hit");
		
		if(health <= 0)
		{
			shakeManager.Shake(0.15f, 0.05f);
			
			kpAnim.Stop();
			trigger.enabled = false;
			gameController.ggc.pc.spawnExplosion(transform.position);
			kpObj.SetActive(false);
			gameController.ggc.destroyEnemy("katapult");
			
			gameController.ggc.sc.playSound(40);
			
			gameController.ggc.increaseScore(250, transform, "score");
		}
		else
			shakeManager.Shake(0.1f, 0.05f);
	}
	
	public void OnEnable()
	{
		health = 100;
		
		kpObj.SetActive(true);
		trigger.enabled = true;
		kpAnim.Play("idle");
	}
}
