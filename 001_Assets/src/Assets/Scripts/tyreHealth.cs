/*
 * Subtracts each hit from a health of 125; a hit that leaves it at 0 or less destroys the parent
 * spikeTyre, and any other hit stops it.
 */
using System;
using UnityEngine;

[Serializable]
public class tyreHealth : MonoBehaviour
{
	public int health = 125;
	public spikeTyre parent;
	
	public Animator spikeHit;
	
	public void hitTyre(int damage)
	{
		health -= damage;
		
		if(health <= 0)
		{
			spikeHit.Play("hit");	
			shakeManager.Shake(0.15f, 0.05f);
			
			parent.destroySpike();
		}
		else
		{
			shakeManager.Shake(0.1f, 0.05f);
			spikeHit.Play("hit");	
			
			parent.stopSpike();
		}
	}
}
