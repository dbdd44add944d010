/*
 * Runs a switch puzzle that shows its switches one at a time, moving on every 0.5 s, while one
 * index picked at random on reset is the correct one. resetSwitch restores the obstacle named by
 * switch_type, re-enables the triggers and starts the cycle, and cycleSwitches and nextSwitch then
 * reschedule each other through Invoke. hitTrigger, run as a coroutine, cancels the cycle,
 * disables every trigger and either clears the obstacle or plays a failure effect that depends on
 * switch_type. OnDisable cancels both the pending Invoke and any running hitTrigger.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class switchInfo : MonoBehaviour
{
	public string switch_type = "door";
	
	/// <summary>
	/// Compared with the number passed to hitTrigger; resetSwitch sets it to 0, 1 or 2.
	/// </summary>
	public int correct_trigger;

	public SpriteRenderer[] switches;
	public Animator[] switchAnim;
	/// <summary>
	/// Element 1 marks the correct switch and element 0 any other.
	/// </summary>
	public Sprite[] switchStates;
	
	public Collider[] triggers;
	
	public Animation door;
	public GameObject container;
	public Animation[] spikes;
	public Animation rotator;
	public Rigidbody rb;
	
	public Transform pickup_obj;
	public Vector3 pickup_pos;
	
	public ParticleSystem[] smoke;
	
	public Transform[] spikes_pos;
	
	public bool switch_off;
	
	/// <summary>
	/// cs is the switch to show next and old_cs the one shown before it, so the earlier one can be
	/// hidden.
	/// </summary>
	public int cs;
	public int old_cs;
	
	public void OnEnable()
	{
		resetSwitch();	
	}
	
	public void OnDisable()
	{
		CancelInvoke("cycleSwitches");
		StopAllCoroutines();
	}

	public void resetSwitch()
	{
		// Cancelling first keeps a second Invoke chain from starting when the switch is reset
		// while it is already cycling.
		CancelInvoke("cycleSwitches");
	
		correct_trigger = UnityEngine.Random.Range(0, 3);
		
		var i = 0;
		
		if(switch_type == "door")
		{
			door.Play("default_closed");
			for(i = 0; i<spikes.Length; i++)
				spikes[i].Play("hidden");
			container.SetActive(true);
		}
		else if(switch_type == "spikes")
		{
			for(i = 0; i<spikes.Length; i++)
				spikes[i].Play("hidden");
			container.SetActive(true);
		}
		else if(switch_type == "kooi")
		{
			for(i = 0; i<spikes.Length; i++)
				spikes[i].Play("hidden");
				
			rb.constraints = RigidbodyConstraints.FreezePosition;
			rb.useGravity = false;
			pickup_obj.localPosition = pickup_pos;
			
			door.Play("idle");
			rotator.Play("loop");
		}
		else if(switch_type == "plank")
		{
			door.Play("idle");
			container.SetActive(true);
		}
		
		// Both outcomes of hitTrigger disable the triggers, so only this makes the switch hittable
		// again.
		for(i = 0; i<triggers.Length; i++)
			triggers[i].enabled = true;
			
		cycleSwitches();
	}

	public void cycleSwitches()
	{		
		CancelInvoke("cycleSwitches");
		
		if(gameController.ggc.char_obj.gameActive)
			switchAnim[old_cs].Play("hide");
		
		// Sprites are updated even while the game is inactive; only the show and hide animations
		// wait for gameActive.
		if(cs == correct_trigger)
			switches[cs].sprite = switchStates[1];
		else 
			switches[cs].sprite = switchStates[0];
		
		if(gameController.ggc.char_obj.gameActive)
			switchAnim[cs].Play("show");
			
		nextSwitch();
	}
	
	public void nextSwitch()
	{
		old_cs = cs;
		
		// With three switches cs runs 0, 1, 2, 0, and each one is shown for 0.5 s.
		cs++;
		if(cs >= switches.Length)
			cs = 0;
		
		Invoke("cycleSwitches", 0.5f);
	}
	
	public IEnumerator hitTrigger(int nmb)
	{	
		CancelInvoke("cycleSwitches");
		
		// The outcome depends only on nmb, not on which switch cs is showing.
		if(nmb == correct_trigger)
		{
			if(switch_type == "door")
			{
				smoke[0].Play();
				container.SetActive(false);
			}
			if(switch_type == "spikes")
			{
				smoke[0].Play();
				container.SetActive(false);
			}
			if(switch_type == "kooi")
			{
				smoke[0].Play();
				rotator.Stop();
				door.Play("open");
				rb.useGravity = true;
				// Only X and Z stay frozen, so the pickup falls straight down.
				rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			}
			if(switch_type == "plank")
			{
				smoke[0].Play();
				container.SetActive(false);
			}
			
			for(var i= 0; i < switches.Length; i++)
			{
				switches[i].sprite = switchStates[1];
				switchAnim[i].Play("show_end");
				triggers[i].enabled = false;
			}
				
			shakeManager.Shake(0.25f, 0.1f);
			gameController.ggc.sc.playSound(14);
		}
		else
		{
			shakeManager.Shake(0.25f, 0.1f);
			gameController.ggc.sc.playSound(18);
			
			for(var i= 0; i < switches.Length; i++)
			{
				switches[i].sprite = switchStates[0];
				switchAnim[i].CrossFade("show_end", 0.1f);
				triggers[i].enabled = false;
			}
				
			if(switch_type == "door")
			{
				door.Play("open");
				smoke[1].Play();
				container.SetActive(false);
				for(var a = 0; a < spikes.Length; a++)
				{
					spikes[a].Play("fast");
					
					// One spike fires every 0.1 s, so four spikes take 0.4 s.
					yield return new WaitForSeconds(0.1f);
				}
			}
			if(switch_type == "plank")
			{
				door.Play("enable");
				smoke[1].Play();
			}
			if(switch_type == "spikes")
			{
				// id alternates, so even-indexed spikes play fast and odd ones medium, all in the
				// same frame.
				var id = 0;
				for(var a = 0; a < spikes.Length; a++)
				{
					if(id == 0)
					{
						spikes[a].Play("fast");
						id = 1;
					}
					else
					{
						spikes[a].Play("medium");
						id = 0;
					}
				}
				
				smoke[1].Play();
			}
			if(switch_type == "kooi")
			{
				var cb = 0;
				for(var a = 0; a < spikes.Length; a++)
				{
					if(cb == 0)
					{
						spikes[a].Play("default");
						cb = 1;
					}
					else
					{
						spikes[a].Play("schuin");
						cb = 0;
					}
					
					shakeManager.Shake(0.1f, 0.1f);
					gameController.ggc.pc.spawnExplosionSoft(spikes_pos[a].position);
					
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
	}
	
	public void stopSwitch()
	{
	}
}
