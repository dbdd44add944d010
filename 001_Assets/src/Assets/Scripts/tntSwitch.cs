/*
 * Runs a three-switch tnt choice. On enable one switch is picked at random and shown with the
 * second sprite, and every trigger is armed. hitTrigger, run as a coroutine, turns off every
 * trigger so only the first hit counts. The right switch clears the container with smoke; any
 * other blows up the tnt 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class tntSwitch : MonoBehaviour
{
	public int correct_trigger;
	
	public SpriteRenderer[] switches;
	public Sprite[] switchStates;
	public Collider[] triggers;
	
	public GameObject container;
	public GameObject tnt;
	public ParticleSystem smoke;
	
	public void OnEnable()
	{
		// The integer Range excludes its maximum, so the pick is 0, 1 or 2.
		correct_trigger = UnityEngine.Random.Range(0, 3);
		
		for(var i = 0; i < switches.Length; i++)
		{
			if(i == correct_trigger)
				switches[i].sprite = switchStates[1];
			else
				switches[i].sprite = switchStates[0];
			triggers[i].enabled = true;
		}
		
		container.SetActive(true);
		tnt.SetActive(true);
	}
	
	public IEnumerator hitTrigger(int nmb)
	{
		for(var i = 0; i < triggers.Length; i++)
			triggers[i].enabled = false;
		
		if(nmb == correct_trigger)
		{
			smoke.Play();
			container.SetActive(false);
			
			shakeManager.Shake(0.25f, 0.1f);
			gameController.ggc.sc.playSound(14);
		}
		else
		{
			gameController.ggc.sc.playSound(18);
			
			yield return new WaitForSeconds(0.1f);
			
			gameController.ggc.pc.spawnExplosion(tnt.transform.position);
			tnt.SetActive(false);
			shakeManager.Shake(0.3f, 0.3f);
			gameController.ggc.sc.playSound(40);
		}
	}
}
