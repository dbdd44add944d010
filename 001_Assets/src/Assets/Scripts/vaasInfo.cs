/*
 * Breakable object with 75 health that OnEnable restores to its intact state, with any pickup
 * hidden. Each hit restarts the hit animations from their start. When health reaches 0 or less,
 * destroyVaas disables the trigger so no further hits land, swaps to the destroyed model and
 * reveals the pickup if one is assigned. It also reports the score and the destruction to the game
 * controller.
 */
using System;
using UnityEngine;

[Serializable]
public class vaasInfo : MonoBehaviour
{
	public int health = 75;
	
	public GameObject pickup;
	
	public Animation vaasAnim;
	public GameObject vaas_base;
	public GameObject vaas_destroyed;
	
	public Animator vaas_hit;
	
	public CapsuleCollider trigger;
	
	public ParticleSystem smoke;
	
	public GameObject shadow;
	
	public void resetVaas()
	{
		if(pickup != null)
			pickup.SetActive(false);
		
		shadow.SetActive(true);
		vaas_destroyed.SetActive(false);
		vaas_base.SetActive(true);
		trigger.enabled = true;
		
		health = 75;
	}
	
	public void hitVaas(int damage)
	{
		health -= damage;
		
		// With 25 damage per hit, health goes 50, 25, 0, and the third hit destroys it.
		vaas_hit.Play("hit", -1, 0);
		vaasAnim["hit"].time = 0;
		vaasAnim.Play("hit");
		
		if(health <= 0)
		{
			shakeManager.Shake(0.025f, 0.1f);
			destroyVaas();
		}
		else
			shakeManager.Shake(0.1f, 0.1f);
	}
	
	public void destroyVaas()
	{
		trigger.enabled = false;
	
		smoke.Play();
		
		if(pickup != null)
			pickup.SetActive(true);
			
		vaas_base.SetActive(false);
		vaas_destroyed.SetActive(true);
		shadow.SetActive(false);
		
		gameController.ggc.sc.playSound(33);
		
		gameController.ggc.increaseScore(175, transform, "score");
		
		gameController.ggc.destroyCrate();
		
		vaasAnim["destroy"].time = 0;
		vaasAnim.Play("destroy");
	}
	
	public void OnEnable()
	{
		resetVaas();
	}
}
