/*
 * Takes float damage on a vat. A hit that leaves health above zero only shakes. Reaching zero
 * turns off the trigger, hides the vat, explodes it and adds 250 points. OnEnable restores it with
 * 75 health.
 */
using UnityEngine;

[System.Serializable]
public class vatCollider : MonoBehaviour
{
	public float health = 75;
	
	public GameObject vat_obj;
	public Collider trigger;
	
	public void hitVat(float damage)
	{
		health -= damage;
		
		if(health <= 0)
		{
			trigger.enabled = false;
			vat_obj.SetActive(false);
			
			gameController.ggc.pc.spawnExplosion(transform.position);
			gameController.ggc.sc.playSound(40);
			shakeManager.Shake(0.2f, 0.2f);
			gameController.ggc.increaseScore(250, transform, "score");
		}
		else
			shakeManager.Shake(0.1f, 0.05f);
	}
	
	public void OnEnable()
	{
		vat_obj.SetActive(true);
		trigger.enabled = true;
		
		health = 75;
	}
}
