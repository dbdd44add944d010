/*
 * Drives a turret that, once started, turns toward an aim point and fires volleys of pooled lasers
 * at three fixed targets. Update counts shoot_timeout down while no volley is pending and then
 * starts shootTurret, which sets delayed so that counting pauses until the volley ends. hitTurret
 * abandons the current volley and schedules resumeShooting after delay, or destroys the turret
 * once health is gone. OnEnable restores full health with the turret stopped, and startTurret or
 * switchTurret then activate it.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class turretController : MonoBehaviour
{
	public Transform player_object;
	public Transform turret_base;
	
	public bool lookAtPlayer;
	public bool turretActive;
	public int health = 100;
	
	public GameObject turretObj;
	
	public Animator turret_hit;
	public Animation turretAnim;
	public GameObject[] lasers;
	/// <summary>
	/// lid walks round the lasers pool, and tid alternates the left and right barrel for single
	/// shots.
	/// </summary>
	public int lid;
	public float shoot_timeout;
	
	public Transform spawmpoint_left;
	public Animator blaster_left;
	public Transform spawmpoint_right;
	public Animator blaster_right;
	
	public Transform target1;
	public Transform target2;
	public int tid;
	
	
	public string turretType = "single";
	
	public float fire_rate = 0.01f;
	public int bullets_shot;
	
	public int max_bullets = 6;
	
	public float delay = 1.5f;
	public bool delayed;
	
	public Transform[] targets;
	
	public void Update()
	{
		if(lookAtPlayer)
		{
			var turretLookPos = player_object.position;
			// Levelling the aim point with the base keeps the turn about the vertical axis.
			turretLookPos.y = turret_base.position.y; 
						
			var rotation = Quaternion.LookRotation(turretLookPos - turret_base.position);
			// At 60 fps the blend factor is about 0.42 per frame, and Slerp clamps it to 1 on
			// frames longer than 0.04 s.
			turret_base.rotation = Quaternion.Slerp(turret_base.rotation, rotation, 25*Time.deltaTime);
			
			if(delayed == false && health > 0)
			{
				// The countdown falls by fire_rate * 60 per second; with 0.01 that is 0.6 per
				// second, so a timeout of 1 lasts about 1.7 s.
				if(shoot_timeout > 0)
					shoot_timeout -= fire_rate * 60 * Time.deltaTime;
				else if(shoot_timeout == 0)
				{
					// A countdown that overshoots below zero is first snapped to 0, so the volley
					// starts one frame later.
					shoot_timeout = 1;
					StartCoroutine(shootTurret());
				}
				else
					shoot_timeout = 0;
			}
		}
	}
	
	public IEnumerator shootTurret()
	{
		// Set before the first yield, so Update stops counting in the same frame the volley
		// starts.
		delayed = true;
		
		if(health > 0)
		{
			if(turretType == "single")
			{
		
				// Setting player_object makes Update turn toward each target before firing at it.
				// With delay 1.5, a volley takes 3 × (1.5 + 0.1) = 4.8 s.
				player_object = targets[0];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[0], 1);
				yield return new WaitForSeconds(0.1f);
				
				player_object = targets[1];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[1], 1);
				yield return new WaitForSeconds(0.1f);
				
				player_object = targets[2];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[2], 1);
				yield return new WaitForSeconds(0.1f);
			}
			else if(turretType == "double")
			{
				player_object = targets[0];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[0], 2);
				yield return new WaitForSeconds(0.1f);
				
				player_object = targets[1];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[1], 2);
				yield return new WaitForSeconds(0.1f);
				
				player_object = targets[2];
				yield return new WaitForSeconds(delay);
				shootLasers(targets[2], 2);
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				player_object = targets[1];
		
				shootLasers(targets[0], 1);
				shootLasers(targets[1], 1);
				shootLasers(targets[2], 1);
				
				yield return new WaitForSeconds(delay);
			}
			
			
			// If the turret was stopped, delayed stays true and Update stays idle until
			// startTurret clears it.
			if(turretActive)
				delayed = false;
		}
	}
	
	public void shootLasers(Transform target, int amount)
	{
		if(turretActive)
		{
			if(amount == 1)
			{
				// lid moves forward before use, so with four lasers and lid at 0 the shots use 1,
				// 2, 3, 0.
				lid++;
				if(lid >= lasers.Length)
					lid = 0;
					
				if(tid == 0)
				{
					turretAnim.Play("shoot_left");
					
					lasers[lid].SetActive(true);
					(lasers[lid].GetComponent(typeof(TrailRenderer)) as TrailRenderer).Clear();
					(lasers[lid].GetComponent(typeof(enemyLaserController)) as enemyLaserController).spawnLaser(spawmpoint_left, target);
					blaster_left.Play("flashEnemy");
					
					tid = 1;
				}
				else
				{
					turretAnim.Play("shoot_right");
					
					lasers[lid].SetActive(true);
					(lasers[lid].GetComponent(typeof(TrailRenderer)) as TrailRenderer).Clear();
					(lasers[lid].GetComponent(typeof(enemyLaserController)) as enemyLaserController).spawnLaser(spawmpoint_right, target);
					blaster_right.Play("flashEnemy");
	
					tid = 0;
				}
				
				bullets_shot++;
				shakeManager.Shake(0.15f, 0.2f);
			}
			else
			{
				// A double shot takes two consecutive pool slots, one per barrel, and counts as
				// two bullets.
				lid++;
				if(lid >= lasers.Length)
					lid = 0;
					
				turretAnim.Play("shoot");
				
				blaster_left.Play("flashEnemy");
				blaster_right.Play("flashEnemy");
			
				lasers[lid].SetActive(true);
				(lasers[lid].GetComponent(typeof(TrailRenderer)) as TrailRenderer).Clear();
				(lasers[lid].GetComponent(typeof(enemyLaserController)) as enemyLaserController).spawnLaser(spawmpoint_left, target);
				
				lid++;
				if(lid >= lasers.Length)
					lid = 0;
					
				lasers[lid].SetActive(true);
				(lasers[lid].GetComponent(typeof(TrailRenderer)) as TrailRenderer).Clear();
				(lasers[lid].GetComponent(typeof(enemyLaserController)) as enemyLaserController).spawnLaser(spawmpoint_right, target);
				
				shakeManager.Shake(0.15f, 0.2f);
				
				bullets_shot += 2;
			}
		}
		
		// Checked even while inactive, so any shot after the game ends stops the turret.
		if(gameController.ggc.char_obj.gameActive == false)
			stopTurret();
	}
	
	public void resumeShooting()
	{	
		if(turretActive && health > 0)
		{
			// Repeated hits queue several calls, and the first one to run cancels the others.
			CancelInvoke("resumeShooting");
			bullets_shot = 0;
			delayed = false;
		}
	}
	
	public void startTurret()
	{
		if(health > 0)
		{
			player_object = gameController.ggc.char_obj.playerStrafeObject;
		
			CancelInvoke("resumeShooting");
			// A timeout of 0 makes the next Update start a volley at once.
			shoot_timeout = 0;
			lookAtPlayer = true;
			delayed = false;
			turretActive = true;
			
			var i = 0;
			for(i = 0; i<lasers.Length; i++)
				lasers[i].SetActive(false);
		}
	}
	
	public void stopTurret()
	{
		CancelInvoke("resumeShooting");
	
		StopAllCoroutines();
		
		lookAtPlayer = false;
		turretActive = false;
	}
	
	public void destroyTurret()
	{
		stopTurret();
		StopAllCoroutines();
		
		gameController.ggc.pc.spawnExplosion(turret_base.position);
		turretObj.SetActive(false);
		gameController.ggc.destroyEnemy("turret");
		
		gameController.ggc.sc.playSound(40);
		
		gameController.ggc.increaseScore(250, transform, "score");
	}
	
	public void resetTurret()
	{
		stopTurret();
		
		health = 100;
		
		turretObj.SetActive(true);
		lookAtPlayer = false;
		
		var i=0;
		for(i = 0; i<lasers.Length; i++)
		{
			lasers[i].SetActive(false);
		}
	}
	
	public void OnEnable()
	{
		resetTurret();
	}
	
	public void switchTurret(string type)
	{
		if(type == "activate")
		{
			if(!turretActive)
				startTurret();
		}
		else
			stopTurret();
	}
	
	
	public void hitTurret(int damage)
	{
		// With health 100 and 30 damage per hit, health goes 70, 40, 10, -20, and the fourth hit
		// destroys the turret.
		health -= damage;
		
		delayed = true;
		// Stopping the coroutine abandons the current volley, and delayed keeps Update from
		// starting another until resumeShooting runs.
		StopAllCoroutines();
		
		Invoke("resumeShooting", delay);
		
		if(health <= 0)
		{
			turret_hit.Play("hit");	
			shakeManager.Shake(0.15f, 0.05f);
			
			// destroyTurret calls stopTurret, which also cancels the resumeShooting that was just
			// scheduled.
			destroyTurret();
		}
		else
		{
			shakeManager.Shake(0.1f, 0.05f);
			turret_hit.Play("hit");	
		}
	}
}
