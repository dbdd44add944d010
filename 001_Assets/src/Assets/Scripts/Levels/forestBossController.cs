/*
 * Runs a five-phase boss fight in which the boss keeps a set distance ahead of the player and
 * cycles through attack steps. resetBoss sets the starting state and calls nextStep. nextStep maps
 * the pair (boss_fase, fase_step) to one action: obstacle spawning, spike shooting, a move back, a
 * saw, or stronk spikes. Most actions end by incrementing fase_step and calling nextStep again, so
 * the steps form a loop that wraps back to 0. Repeating work runs through Invoke by method name,
 * and the shared currentStep string decides whether those callbacks continue. damageBoss removes
 * 50 health per hit, switches phase at 1000, 750, 500 and 250, and runs the ending sequence at 0.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[Serializable]
public class forestBossController : MonoBehaviour
{
	/// <summary>
	/// Current phase (1 to 5), set by damageBoss at health thresholds; fase_step is the index into
	/// that phase's action list in nextStep.
	/// </summary>
	public int		boss_fase = 1;
	public int		fase_step = 0;
	public float	spawnTimer = 5;
	public bool		fight_active;
	
	public bool		bossActive;
	public Transform player_object;
	/// <summary>
	/// How far ahead of the player the boss aims along z; moveBoss animates it, and resetBoss and
	/// resumeBoss restore it to 20.
	/// </summary>
	public float 	distance = 20; //Distance from the player
	public Vector3 	target_pos;
	public float 	smoothTime = 0.3F;
	/// <summary>
	/// Running velocity that SmoothDamp keeps between FixedUpdate calls; it must persist for the
	/// damping to stay smooth.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
	public Transform[] obj_spawnpoints;
	public Transform[] particleSpawnPoints;
	public Transform[] bullet_spawnpoints;
	public Transform[] bullet_targets;
	public GameObject[] bullets;
	public int lid;

	/// <summary>
	/// Objects more than this many units behind the player on z are deactivated by cleanObjects.
	/// </summary>
	public float cleanDistance = 3;
	/// <summary>
	/// objectDistance is moveBoss's 0 to 40 progress counter; lastDistance stops the same milestone
	/// from spawning twice.
	/// </summary>
	public int objectDistance = 0;
	public int lastDistance = 0;
	/// <summary>
	/// Z reference set to the boss position when a move starts and advanced by 8 for each crate
	/// spawned during the move.
	/// </summary>
	public float newObjDistance = 0;
	
	/// <summary>
	/// Z of the most recently placed object; spawnObstacle uses it for spacing and FixedUpdate uses
	/// it to keep the boss clear of it.
	/// </summary>
	public float lastObject_pos = 0;
	
	public GameObject[] pickups;
	public GameObject[] crate_pickups;
	public GameObject[] obstacles;
	public GameObject[] moveObstacles;
	public GameObject[] spikeObjects;
	public int		obstacles_spawned = 0;
	public int		max_obstacles = 0;
	public Animator boss_anim;
	public Animator bossHit_anim;
	
	public Transform moveForward_obj;
	public BoxCollider moveForward_obj_trigger;
	/// <summary>
	/// While true, spawnNewTargetDoor skips closing the previous door, because there is none yet.
	/// </summary>
	public bool	firstDoor = true;
	
	/// <summary>
	/// Gates the Invoke callbacks: obstacle spawning and door cycling only continue while this is
	/// "spikes", "zaag" or "stronk".
	/// </summary>
	public string currentStep = "spikes";
	public bossTarget[] targetDoors;
	/// <summary>
	/// Index of the open target door; spawnObstacle treats it as a spawn point index and avoids it,
	/// and damageBoss uses it as the spawn point for rewards.
	/// </summary>
	public int activeDoor = 0;
	public float doorTimer = 5;
	
	/// <summary>
	/// Starts at 1250, so the fight takes 25 hits of 50, with a phase change every 5 hits.
	/// </summary>
	public float 		health = 1250;
	public Image 		healthbar;
	
	public GameObject[] faseParticles;
	public ParticleSystem[] explosions;
	
	public GameObject bossObject;
	
	/// <summary>
	/// Spawn point index (0 to 2) shared by spawnBoomStam and spawnCrate; spawnCrate cycles it 0,
	/// 1, 2, 0 after each crate.
	/// </summary>
	public int randomMoveSpawnPos = 0;
	
	public Transform tempTransform;
	public bossLevelController parent;
	public Animator bossUI;
	
	
	public Animation oog;
	public bool eyeOpen = false;
	
	public Transform boomStamSpawn;
	public GameObject[] boomStammen;
	/// <summary>
	/// Round-robin index into the boomStammen pool.
	/// </summary>
	public int bid;
	public ParticleSystem boomstam_spit;
	public ParticleSystem[] spitParticles;
	
	public Transform[] spike_spawnpoints;
	public ParticleSystem smokeParticle;
	public Animation ketting_zaag_anim;
	
	public ParticleSystem[] stronkSpitParticles;
	public Transform[] stronk_spawnpoints;
	
	public GameObject[] warnings;
	
	/// <summary>
	/// True when no target door is open; when true, door code does not read
	/// targetDoors[activeDoor].
	/// </summary>
	public bool doors_closed = false;
	public GameObject[] Stars;
	
	/// <summary>
	/// Does nothing on an inactive GameObject. Otherwise it pulls the player, healthbar and boss UI
	/// from gameController.ggc, restores health and phase, clears all pooled objects, cancels
	/// pending invokes and starts phase 1 step 0.
	/// </summary>
	public virtual void resetBoss()
	{
		if(gameObject.activeSelf)
		{
			player_object = gameController.ggc.char_obj.playerStrafeObject;
			
			fight_active = true;
			
			healthbar = gameController.ggc.healthbar;
		
			//RESET BOSS2
			bossUI = gameController.ggc.ui.bossUI.GetComponent("Animator") as Animator;
			
			obstacles_spawned = 0;
			max_obstacles = 5;
			lastObject_pos = 0;
			boss_fase = 1;
			fase_step = 0;
			
			spawnTimer = 1;
			
			// Places the boss 20 units ahead of the player on z so that FixedUpdate starts from
			// its resting distance.
			Vector3 newPos = this.transform.position;
			newPos.z = player_object.position.z + 20;
			this.transform.position = newPos;
			distance = 20;
			health = 1250;
			bossActive = true;
			
			gameController.ggc.ui.boss2 = this;
			firstDoor = true;
			
			// Gives 1 at full health; for example, 1000 gives 0.8.
			healthbar.fillAmount = (health/1250);
			
			bossUI.Play("defaultBoss", 	 -1,0);
			
			moveForward_obj_trigger.enabled = false;
			
			bossObject.SetActive(true);
			
			faseParticles[0].SetActive(false);
			faseParticles[1].SetActive(false);
			faseParticles[2].SetActive(false);
			faseParticles[3].SetActive(false);
			

			
			resetObjects();
			

			
			// Pending callbacks from an earlier run are cleared before nextStep schedules new
			// ones, so they cannot stack.
			CancelInvoke("retryGuns");
			CancelInvoke("spawnLaserObstacle");
			CancelInvoke("spawnNewObstacle");
			CancelInvoke("spawnPickup");
			CancelInvoke("tryNewDoor");
			
			
			
			nextStep();
			
			doors_closed = true;
		}
	}
	
	/// <summary>
	/// Moves the boss toward player z plus distance each physics step, but only while fight_active
	/// is set.
	/// </summary>
	public virtual void FixedUpdate ()
	{	
		if(fight_active == true)
		{
				target_pos = transform.position;
				target_pos.z = player_object.position.z+distance;
				// Pushes the target 6 units further if it would sit within 5 units of the last
				// object. Example: player at 100 with distance 20 gives 120; if lastObject_pos is
				// 117, then 115 <= 117, so the target becomes 126.
				if(target_pos.z-5 <= lastObject_pos)
					target_pos.z = target_pos.z+6;
				
								
				// While the player is pushed back the boss holds its position instead of chasing.
				if(!gameController.ggc.char_obj.pushback)
					transform.position = Vector3.SmoothDamp(transform.position, target_pos, ref velocity, smoothTime);
		}
	}
	
	/// <summary>
	/// Dispatches the action for the current phase and step. Each action calls nextStep again when
	/// it finishes, except moveBoss("back"), which does not advance the step itself.
	/// </summary>
	public virtual void nextStep()
	{	
		// Clears all named Invoke timers so that callbacks from the previous step cannot fire into
		// the new one.
		CancelInvoke("retryGuns");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		
		if(boss_fase == 1)
		{
			if(fase_step == 0)
				startObstacleSpawn(5);
			else if(fase_step == 1)
				StartCoroutine(setupSpikeShoot(1));
			else if(fase_step == 2)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 3)
				StartCoroutine(setupSpikeShoot(1));
			else if(fase_step == 4)
			{
				// The wrap step resets to 0 and recurses at once, so phase 1 repeats obstacles,
				// spikes, move back, spikes with no idle gap.
				fase_step = 0;
				nextStep();
			}
		}
		else if(boss_fase == 2)
		{
			if(fase_step == 0)
				startObstacleSpawn(5);
			else if(fase_step == 1)
				StartCoroutine(spawnKettingZaag("center"));
			else if(fase_step == 2)
				StartCoroutine(setupSpikeShoot(1));
			else if(fase_step == 3)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 4)
				startObstacleSpawn(1);
			else if(fase_step == 5)
				StartCoroutine(spawnKettingZaag("center"));
			else if(fase_step == 6)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 7)
			{
				fase_step = 0;
				nextStep();
			}
		}
		else if(boss_fase == 3)
		{
			if(fase_step == 0)
				startObstacleSpawn(5);
			else if(fase_step == 1)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 2)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 3)
				startObstacleSpawn(2);
			else if(fase_step == 4)
				StartCoroutine(spawnStronk(2));
			else if(fase_step == 5)
				StartCoroutine(spawnKettingZaag("left"));
			else if(fase_step == 6)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 7)
				startObstacleSpawn(2);
			else if(fase_step == 8)
				StartCoroutine(spawnKettingZaag("right"));
			else if(fase_step == 9)
			{
				fase_step = 0;
				nextStep();
			}
		}
		else if(boss_fase == 4)
		{	
			if(fase_step == 0)
				startObstacleSpawn(3);
			else if(fase_step == 1)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 2)
				StartCoroutine(spawnStronk(2));
			else if(fase_step == 3)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 4)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 5)
				startObstacleSpawn(2);
			else if(fase_step == 6)
				StartCoroutine(spawnKettingZaag("left"));
			else if(fase_step == 7)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 8)
				startObstacleSpawn(2);
			else if(fase_step == 9)
				StartCoroutine(spawnKettingZaag("right"));
			else if(fase_step == 10)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 11)
				startObstacleSpawn(1);
			else if(fase_step == 12)
				StartCoroutine(spawnStronk(2));
			else if(fase_step == 13)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 14)
			{
				fase_step = 0;
				nextStep();
			}
		}
		else if(boss_fase == 5)
		{
			if(fase_step == 0)
				startObstacleSpawn(2);
			else if(fase_step == 1)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 2)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 3)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 4)
				startObstacleSpawn(2);
			else if(fase_step == 5)
				StartCoroutine(spawnStronk(2));
			else if(fase_step == 6)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 7)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 8)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 9)
				StartCoroutine(moveBoss("back",1.5f));
			else if(fase_step == 10)
				startObstacleSpawn(1);
			else if(fase_step == 11)
				StartCoroutine(spawnStronk(2));
			else if(fase_step == 12)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 13)
				StartCoroutine(setupSpikeShoot(2));
			else if(fase_step == 14)
				startObstacleSpawn(1);
			else if(fase_step == 15)
				StartCoroutine(spawnKettingZaag("random"));
			else if(fase_step == 16)
			{
				fase_step = 0;
				nextStep();
			}
		}
	}
	
	
	
	/// <summary>
	/// Starts an obstacle run of max spawns: it resets the counter, opens a target door and
	/// schedules the first spawn after spawnTimer.
	/// </summary>
	public virtual void startObstacleSpawn(int max) 
	{
		obstacles_spawned = 0;
		max_obstacles = max;
		currentStep = "spikes";
		
		// spawnNewTargetDoor runs synchronously until its first yield, so a door may already be
		// open when this returns.
		StartCoroutine(spawnNewTargetDoor());
		Invoke("spawnNewObstacle",spawnTimer);
	}
	
	/// <summary>
	/// Places one random obstacle at a random spawn point 0 to 2. Each outcome reschedules
	/// spawnNewObstacle, except the busy-slot retry, which reruns itself on the next frame.
	/// </summary>
	public virtual IEnumerator spawnObstacle()
	{
		int spawnPoint = UnityEngine.Random.Range(0,3);
		int item_nmb;
		float spawnzpos;
		float xpos;
		
		// The boss must be past z 30 and the player not in pushback; otherwise this attempt is
		// skipped and retried after spawnTimer.
		if(!gameController.ggc.char_obj.pushback && transform.position.z > 30)
		{
			item_nmb = UnityEngine.Random.Range(0,obstacles.Length);
			CancelInvoke("spawnLaserObstacle");
			 
			spawnzpos = obj_spawnpoints[spawnPoint].position.z;
					// Keeps at least 4 units of z between consecutive objects. Example: a spawn
					// point at z 52 with lastObject_pos 50 gives 2, so the spawn waits for the
					// next timer tick.
					if(spawnzpos-lastObject_pos >= 4)
					{
						// A pooled obstacle that is already out, or the lane holding the open
						// door, causes a fresh random pick one frame later.
						if(obstacles[item_nmb].activeSelf || spawnPoint == activeDoor)
						{
							yield return null;
							tryNewObstacle("default");
						}
						else
						{
							// The spawn animation is only restarted when the animator is in the
							// state with this hash.
							if(boss_anim.GetCurrentAnimatorStateInfo(0).nameHash == -178524345)
								boss_anim.Play("spawn", -1,0);
						
							
							shakeManager.Shake(0.1f,0.1f);
							 Vector3 NewPos = ((Transform)obstacles[item_nmb].GetComponent("Transform")).position;
							 NewPos.z = spawnzpos = obj_spawnpoints[spawnPoint].position.z;
							((Transform)obstacles[item_nmb].GetComponent("Transform")).position = NewPos;
							
							 Vector3 NewPos2 = ((Transform)obstacles[item_nmb].GetComponent("Transform")).position;
							 NewPos2.x = xpos = obj_spawnpoints[spawnPoint].position.x;
							((Transform)obstacles[item_nmb].GetComponent("Transform")).position = NewPos2;
							
							obstacles[item_nmb].SetActive(true);
							lastObject_pos = obj_spawnpoints[spawnPoint].position.z;
							gameController.ggc.pc.spawnObject(obj_spawnpoints[spawnPoint].position);
							gameController.ggc.sc.playSound(28);
							
							// Only middle-spawn obstacles at pool index 25 or above get one of
							// four random animation types, applied through resetAnim.
							if(spawnPoint == 1 && item_nmb >= 25)
							{
								int randomState = UnityEngine.Random.Range(0,4);;
								if(randomState == 0)
									((animController)obstacles[item_nmb].GetComponent("animController")).type = "spawn_big";
								else if(randomState == 1)
									((animController)obstacles[item_nmb].GetComponent("animController")).type = "spawn_big_loop";
								else if(randomState == 2)
									((animController)obstacles[item_nmb].GetComponent("animController")).type = "spawn_right";
								else if(randomState == 3)
									((animController)obstacles[item_nmb].GetComponent("animController")).type = "spawn_left";
								else
									((animController)obstacles[item_nmb].GetComponent("animController")).type = "spawn_small";
								
								((animController)obstacles[item_nmb].GetComponent("animController")).resetAnim();
							}
							
							// Placing a new object is also when objects far behind the player get
							// recycled.
							cleanObjects();
														
							obstacles_spawned++;
							
							
							// Only the "spikes" step counts toward max_obstacles. After the last
							// one the step advances 0.5 s later. During "zaag" and "stronk" the
							// counter is zeroed, so obstacles keep coming for as long as those
							// steps run.
							if(obstacles_spawned >= max_obstacles && currentStep == "spikes")
							{
								yield return new WaitForSeconds(0.5f);
								fase_step++;
								nextStep();
							}
							else if(currentStep == "zaag" || currentStep == "stronk")
								obstacles_spawned = 0;
							
							// This runs after any nextStep above, which cancelled invokes, so
							// spawning resumes if the new step is "zaag" or "stronk". Otherwise
							// spawnNewObstacle does nothing and the chain stops.
							Invoke("spawnNewObstacle", spawnTimer);
						}
					}
					else
						Invoke("spawnNewObstacle", spawnTimer);
				
		}
		else
			Invoke("spawnNewObstacle",spawnTimer);

	}
	
	
	/// <summary>
	/// Retry path used when the chosen obstacle slot was busy; it does nothing once the boss is
	/// inactive.
	/// </summary>
	public virtual void tryNewObstacle(string type)
	{
		if(bossActive == true)
		{
			if(type == "default")
				StartCoroutine(spawnObstacle());
		}
	}
	
	/// <summary>
	/// Invoke target: it drops any duplicate pending call, then spawns only in the three
	/// obstacle-bearing steps.
	/// </summary>
	public virtual void spawnNewObstacle()
	{
		if(bossActive == true)
		{
		CancelInvoke("spawnNewObstacle");
			if(currentStep == "spikes" || currentStep == "zaag" || currentStep == "stronk")
				StartCoroutine(spawnObstacle());
		}
	}
	
	/// <summary>
	/// Drops a trunk from boomStamSpawn with the eye opened. A crate follows behind it, and the eye
	/// closes 0.5 s later.
	/// </summary>
	public virtual IEnumerator spawnBoomStam(string type)
	{
		
		
		if(eyeOpen == false)
		{	
			oog.Play("open");
			eyeOpen = true;
		}
		yield return new WaitForSeconds(0.3f);
		
		// Reuses the next pooled trunk; with bid wrapping, an older trunk still in play is moved
		// here.
		boomStammen[bid].SetActive(true);
		
		boomStammen[bid].GetComponent<Transform>().position = boomStamSpawn.position;
		lastObject_pos = boomStamSpawn.position.z;
		boomstam_spit.Play();
		shakeManager.Shake(0.1f,0.1f);
		int type_boom = 0;
		
		// Picks clip "val1" to "val3". "moving" maps randomMoveSpawnPos 0 to 3, 2 to 2 and 1 to 1;
		// any other type picks 2 or 3 at random.
		if(type == "single")
		{
			type_boom = 1;
		}
		else if(type == "moving")
		{
			if(randomMoveSpawnPos == 0)
				type_boom = 3;
			else if(randomMoveSpawnPos == 2)
				type_boom = 2;
			else
				type_boom = 1;
		}
		else
		{
			type_boom = UnityEngine.Random.Range(2,4);
		}
		
		
		// Resets speed and time so a reused trunk replays the clip from the start.
		boomStammen[bid].GetComponent<Animation>()["val" + type_boom].speed = 1;
		boomStammen[bid].GetComponent<Animation>()["val" + type_boom].time = 0;
		boomStammen[bid].GetComponent<Animation>().Play("val" + type_boom);
	
		gameController.ggc.sc.playSound(28);
		// The crate is placed relative to the trunk's z, which was just stored in lastObject_pos.
		StartCoroutine(spawnCrate(lastObject_pos));
		
		bid++;
		if(bid >= boomStammen.Length)
			bid = 0;
		
		// Scheduled by name, so closeEye also cancels any other pending close before running.
		Invoke("closeEye",0.5f);
	}
	
	public virtual void closeEye()
	{
		CancelInvoke("closeEye");
		oog.Play("close");
		eyeOpen = false;
	}
	
	/// <summary>
	/// Spawns a random pickup at spawn point nmb. If that pickup is already active, nothing spawns
	/// and there is no retry.
	/// </summary>
	public virtual void spawnPickup(int nmb)
	{
		int item_nmb = UnityEngine.Random.Range(0,pickups.Length);
		if(pickups[item_nmb].activeSelf == false)
		{		
			float xpos;
			float zpos;
			
			
			pickups[item_nmb].SetActive(true);
			shakeManager.Shake(0.2f,0.2f);
			
			 Vector3 NewPos3 = ((Transform)pickups[item_nmb].GetComponent("Transform")).position;
			 NewPos3.z = zpos = obj_spawnpoints[nmb].position.z;
			((Transform)pickups[item_nmb].GetComponent("Transform")).position = NewPos3;
			
			 Vector3 NewPos4 = ((Transform)pickups[item_nmb].GetComponent("Transform")).position;
			 NewPos4.x = xpos = obj_spawnpoints[nmb].position.x;
			((Transform)pickups[item_nmb].GetComponent("Transform")).position = NewPos4;
			gameController.ggc.pc.spawnObject(obj_spawnpoints[nmb].position);
			gameController.ggc.sc.playSound(28);
			cleanObjects();
		}
			
	}
	
	/// <summary>
	/// Spike attack step: it sets a step that stops obstacle and door callbacks, closes the door
	/// and jumps. It then advances after 2.35 s, while shootSpikes runs in parallel.
	/// </summary>
	public virtual IEnumerator setupSpikeShoot(int type)
	{
		
		
		CancelInvoke("tryNewDoor");
		if(bossActive == true)
		{
			// Setting this before closeDoor means closeDoor's own tryNewDoor call finds a non-door
			// step and does not reopen a door.
			currentStep = "spike_shoot";
			closeDoor();
			shakeManager.Shake(0.4f,0.2f);
			gameController.ggc.sc.playSound(28);
			boss_anim.Play("jump", -1,0);
			
			smokeParticle.Play();
			if(type == 1)
				StartCoroutine(shootSpikes("single"));
			else
				StartCoroutine(shootSpikes("double"));
				
			// 2.1 s covers shootSpikes' 1 s warning and the spikes' flight before the landing
			// effects play.
			yield return new WaitForSeconds(2.1f);
			smokeParticle.Play();
			shakeManager.Shake(0.4f,0.2f);
			gameController.ggc.sc.playSound(29);
			
			yield return new WaitForSeconds(0.25f);
			fase_step++;
			nextStep();
		}
	}
	
	/// <summary>
	/// Shows warning markers over the chosen spike spawn points, then fires pooled spikes there 1 s
	/// later through enemyLaserController.spawnSpike.
	/// </summary>
	public virtual IEnumerator shootSpikes(string type)
	{
		if(type == "single")
		{
			int spawnPoint = UnityEngine.Random.Range(0,3);
			 Vector3 newPos = warnings[2].transform.position;
			 newPos.x = spike_spawnpoints[spawnPoint].position.x;
			warnings[2].transform.position = newPos;
			warnings[2].GetComponent<Animator>().Play("show");
			
			yield return new WaitForSeconds(1);
			spitParticles[spawnPoint].Play();
			
			spikeObjects[0].SetActive(true);
			
			spikeObjects[0].transform.position = spike_spawnpoints[spawnPoint].position;
			((enemyLaserController)spikeObjects[0].GetComponent("enemyLaserController")).spawnSpike(spike_spawnpoints[spawnPoint]);
			
			shakeManager.Shake(0.2f,0.1f);
			gameController.ggc.sc.playSound(21);
		}
		else if(type == "double")
		{
			// Double shots leave one spawn point free: a roll of 0 fires at 0 and 2, a roll of 1
			// at 1 and 2, and a roll of 2 at 0 and 1.
			int doubleSpawnPoint = UnityEngine.Random.Range(0,3);
			int sp1 = 0;
			int	sp2 = 2;
			
			if(doubleSpawnPoint == 1)
			{
				sp1 = 1;
				sp2 = 2;
			}
			else if(doubleSpawnPoint == 2)
			{
				sp1 = 0;
				sp2 = 1;
			}
			
			 // Warnings 2 and 3 mark the two spike points; spike objects 1 and 2 are used for this
			 // pattern, and 0 for single.
			 Vector3 newPos = warnings[2].transform.position;
			 newPos.x = spike_spawnpoints[sp1].position.x;
			warnings[2].transform.position = newPos;
			warnings[2].GetComponent<Animator>().Play("show");
			
			 Vector3 newPos2 = warnings[3].transform.position;
			 newPos2.x = spike_spawnpoints[sp2].position.x;
			warnings[3].transform.position = newPos2;
			warnings[3].GetComponent<Animator>().Play("show");
			
			yield return new WaitForSeconds(1);
			shakeManager.Shake(0.3f,0.1f);
			
			spitParticles[sp1].Play();
			spikeObjects[1].SetActive(true);
			spikeObjects[1].transform.position = spike_spawnpoints[sp1].position;
			((enemyLaserController)spikeObjects[1].GetComponent("enemyLaserController")).spawnSpike(spike_spawnpoints[sp1]);
			
			gameController.ggc.sc.playSound(21);
			spitParticles[sp2].Play();
			gameController.ggc.sc.playSound(21);
			spikeObjects[2].SetActive(true);
			spikeObjects[2].transform.position = spike_spawnpoints[sp2].position;
			((enemyLaserController)spikeObjects[2].GetComponent("enemyLaserController")).spawnSpike(spike_spawnpoints[sp2]);
		}
		
		// Runs after the yield, so it clears stale objects only once the spikes are out.
		cleanObjects();
	}
	
	/// <summary>
	/// Saw step: it sets currentStep to "zaag" so that obstacles and doors keep running alongside,
	/// plays a saw animation for the side, and advances after 3.5 s in total.
	/// </summary>
	public virtual IEnumerator spawnKettingZaag(string type)
	{
		shakeManager.Shake(0.2f,0.1f);
		currentStep = "zaag";
		
		// "random" becomes center, left or right with equal chance; an unknown type plays no saw
		// animation but still advances.
		if(type == "random")
		{
			int ra = UnityEngine.Random.Range(0,3);
			if(ra == 0)
				type = "center";
			else if(ra == 1)
				type = "left";
			else
				type = "right";
		}
		
		if(type == "center")
			ketting_zaag_anim.Play("zaag_midden");
		else if(type == "left")
			ketting_zaag_anim.Play("zaag_left");
		else if(type == "right")
			ketting_zaag_anim.Play("zaag_right");
		
		// The warning appears 0.5 s in and the hit effects 1 s in; the last 2.5 s leaves the saw
		// sweep time before the next step.
		yield return new WaitForSeconds(0.5f);
		warnings[4].GetComponent<Animator>().Play("show");
		yield return new WaitForSeconds(0.5f);
		shakeManager.Shake(0.4f,0.2f);
		gameController.ggc.sc.playSound(27);
		yield return new WaitForSeconds(2.5f);
		// Advancing here also triggers nextStep's CancelInvoke, while any obstacle coroutine still
		// running reschedules its own spawn timer.
		fase_step++;
		nextStep();
	}
	
	
	/// <summary>
	/// Stronk step: it rotates, waits 1.5 s, shows warnings and then fires one or two pooled spikes
	/// from stronk spawn points. It advances after 4.25 s in total.
	/// </summary>
	public virtual IEnumerator spawnStronk(int amount)
	{
		// currentStep "stronk" keeps obstacles and door cycling active during this step.
		ketting_zaag_anim.CrossFade("rotate");
		currentStep = "stronk";
		yield return new WaitForSeconds(1.5f);
		
		if(amount == 1)
		{
			int spawnPoint = UnityEngine.Random.Range(0,3);
			 Vector3 newPos = warnings[0].transform.position;
			 newPos.x = stronk_spawnpoints[spawnPoint].position.x;
			warnings[0].transform.position = newPos;
			warnings[0].GetComponent<Animator>().Play("show");
			yield return new WaitForSeconds(0.75f);
			stronkSpitParticles[spawnPoint].Play();
			gameController.ggc.sc.playSound(27);
			spikeObjects[3].transform.position = stronk_spawnpoints[spawnPoint].position;
			((enemyLaserController)spikeObjects[3].GetComponent("enemyLaserController")).spawnSpike(stronk_spawnpoints[spawnPoint]);
			spikeObjects[3].SetActive(true);
		}
		else
		{
			shakeManager.Shake(0.3f,0.1f);
			int doubleSpawnPoint = UnityEngine.Random.Range(0,3);
			int sp1 = 0;
			int	sp2 = 2;
			
			// The pair depends on the roll: 0 fires at 1 and 2, 1 at 2 and 0, and 2 at 0 and 1, so
			// one spawn point always stays free. Any amount other than 1 uses this branch.
			if(doubleSpawnPoint == 0)
			{
				sp1 = 1;
				sp2 = 2;
			}
			else if(doubleSpawnPoint == 2)
			{
				sp1 = 0;
				sp2 = 1;
			}
			else
			{
				sp1 = 2;
				sp2 = 0;
			}
			stronkSpitParticles[sp1].Play();
			
			
			 Vector3 newPos = warnings[0].transform.position;
			 newPos.x = stronk_spawnpoints[sp1].position.x;
			warnings[0].transform.position = newPos;
			warnings[0].GetComponent<Animator>().Play("show");
			
			 Vector3 newPos2 = warnings[1].transform.position;
			 newPos2.x = stronk_spawnpoints[sp2].position.x;
			warnings[1].transform.position = newPos2;
			warnings[1].GetComponent<Animator>().Play("show");
			
			yield return new WaitForSeconds(0.75f);
			spikeObjects[4].SetActive(true);
			spikeObjects[4].transform.position = stronk_spawnpoints[sp1].position;
			((enemyLaserController)spikeObjects[4].GetComponent("enemyLaserController")).spawnSpike(stronk_spawnpoints[sp1]);
			gameController.ggc.sc.playSound(27);
			stronkSpitParticles[sp2].Play();
			spikeObjects[5].SetActive(true);
			spikeObjects[5].transform.position = stronk_spawnpoints[sp2].position;
			((enemyLaserController)spikeObjects[5].GetComponent("enemyLaserController")).spawnSpike(stronk_spawnpoints[sp2]);
		}
		// Two 1 s waits let the spikes travel and the saw return to center before the step
		// advances.
		yield return new WaitForSeconds(1);
		
		
		ketting_zaag_anim.Play("rotate_center");
		yield return new WaitForSeconds(1);
		fase_step++;
		nextStep();
	}
	
	
	/// <summary>
	/// Spawns the star tied to a phase threshold at spawn point nmb: 750 uses star 0, 500 star 1
	/// and 250 star 2. Any other health value falls back to star 0.
	/// </summary>
	public virtual void spawnStar(int health, int nmb)
	{
		int starid=0;
		
		if(health == 750)
			starid = 0;
		else if(health == 500)
			starid = 1;
		else if(health == 250)
			starid = 2;
	
		
		Stars[starid].SetActive(true);
		boss_anim.Play("spawn", -1,0);
		shakeManager.Shake(0.2f,0.2f);
		
		float zpos;
		float xpos;
		
		 Vector3 newPos = ((Transform)Stars[starid].GetComponent("Transform")).position;
		 newPos.z = zpos = obj_spawnpoints[nmb].position.z;
		((Transform)Stars[starid].GetComponent("Transform")).position = newPos;
		
		 Vector3 newPos2 = ((Transform)Stars[starid].GetComponent("Transform")).position;
		 newPos2.x = xpos = obj_spawnpoints[nmb].position.x;
		((Transform)Stars[starid].GetComponent("Transform")).position = newPos2;
		
		gameController.ggc.pc.spawnObject(((Transform)Stars[starid].GetComponent("Transform")).position);
		gameController.ggc.sc.playSound(28);
		cleanObjects();
	}
	
	/// <summary>
	/// Places a random inactive crate behind zpos at the spawn point given by randomMoveSpawnPos,
	/// then advances that index and the move spacing.
	/// </summary>
	public virtual IEnumerator spawnCrate(float zpos)
	{
		int item_nmb = UnityEngine.Random.Range(0,crate_pickups.Length);
		// If the chosen crate is already out, it tries again next frame with a new random pick and
		// the same zpos.
		if(crate_pickups[item_nmb].activeSelf == false)
		{	
			yield return new WaitForSeconds(0.25f);
			boss_anim.Play("spawn", -1,0);
			shakeManager.Shake(0.1f,0.1f);
			
			float xpos;
			float xpos2;
			float zpos2;
			
			crate_pickups[item_nmb].SetActive(true);
			zpos2 = 8;
			
			int nmb = randomMoveSpawnPos;
			
			// Index 1 places the crate at spawn point 0, 8 units back; indices 0 and 2 keep their
			// spawn point and use 7.
			if(nmb == 1)
			{
				nmb = 0;
				zpos2 = 8;
			}
			else
				zpos2 = 7;
				
			
			 Vector3 NewPos5 = ((Transform)crate_pickups[item_nmb].GetComponent("Transform")).position;
			 // Example: zpos 140 with randomMoveSpawnPos 2 puts the crate at z 133 over spawn
			 // point 2.
			 NewPos5.z = zpos2 = zpos-zpos2;
			((Transform)crate_pickups[item_nmb].GetComponent("Transform")).position = NewPos5;
			
			 Vector3 NewPos6 = ((Transform)crate_pickups[item_nmb].GetComponent("Transform")).position;
			 NewPos6.x = xpos = obj_spawnpoints[nmb].position.x;
			((Transform)crate_pickups[item_nmb].GetComponent("Transform")).position = NewPos6;
			gameController.ggc.pc.spawnObject(((Transform)crate_pickups[item_nmb].GetComponent("Transform")).position);
			gameController.ggc.sc.playSound(28);
			
			// Cycles 0, 1, 2, 0 so the next trunk and crate use the next spawn pattern.
			randomMoveSpawnPos++;
			if(randomMoveSpawnPos>2)
				randomMoveSpawnPos = 0;
			
			// lastObject_pos takes the move's reference z rather than the crate's own z, and each
			// crate pushes that reference 8 units further.
			lastObject_pos = newObjDistance;
			newObjDistance = newObjDistance+8;
			
			cleanObjects();
		}
		else
		{
			yield return null;
			tryNewCrate(zpos);
		}
	}
	
	public virtual void tryNewCrate(float zpos)
	{
		StartCoroutine(spawnCrate(zpos));
	}
	
	
	/// <summary>
	/// Deactivates pooled objects whose z is more than cleanDistance behind the player. Example:
	/// player at 100 and object at 96 gives 4 &gt; 3, so the object is hidden.
	/// </summary>
	public virtual void cleanObjects()
	{
		 float dis;
		
		 		
		for(int i=0;i<pickups.Length;i++)
		{
		
			dis = player_object.position.z-((Transform)pickups[i].GetComponent("Transform")).position.z;
			if(dis > cleanDistance)
				pickups[i].SetActive(false);
		}
		
		for(int i=0;i<crate_pickups.Length;i++)
			if(crate_pickups[i].activeSelf)
			{
				dis = player_object.position.z-((Transform)crate_pickups[i].GetComponent("Transform")).position.z;
				
				if(dis > cleanDistance)
					crate_pickups[i].SetActive(false);
			}
		for(int i=0;i<obstacles.Length;i++)
			if(obstacles[i].activeSelf)
			{
				dis = player_object.position.z-((Transform)obstacles[i].GetComponent("Transform")).position.z;
				if(dis > cleanDistance)
					obstacles[i].SetActive(false);
			}
		
		for(int i=0;i<moveObstacles.Length;i++)
			if(moveObstacles[i].activeSelf)
			{
				dis = player_object.position.z-((Transform)moveObstacles[i].GetComponent("Transform")).position.z;
				if(dis > cleanDistance)
					moveObstacles[i].SetActive(false);
			}
			
		for(int i=0;i<spikeObjects.Length;i++)
		{
		
			dis = player_object.position.z-((Transform)spikeObjects[i].GetComponent("Transform")).position.z;
			if(dis > cleanDistance)
				spikeObjects[i].SetActive(false);
		}
		
		for(int i=0;i<Stars.Length;i++)
		{
			dis = player_object.position.z-((Transform)Stars[i].GetComponent("Transform")).position.z;
			if(dis > cleanDistance)
				Stars[i].SetActive(false);
		}
		
		for(int i=0;i<boomStammen.Length;i++)
		{
			dis = player_object.position.z-((Transform)boomStammen[i].GetComponent("Transform")).position.z;
			if(dis > cleanDistance)
				boomStammen[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides every pooled object regardless of position; used on reset, resume and hide.
	/// </summary>
	public virtual void resetObjects()
	{
		for(int i=0;i<pickups.Length;i++)
			pickups[i].SetActive(false);	
		
		for(int i=0;i<crate_pickups.Length;i++)
			crate_pickups[i].SetActive(false);
			
		for(int i=0;i<obstacles.Length;i++)
			obstacles[i].SetActive(false);
			
		for(int i=0;i<moveObstacles.Length;i++)
			moveObstacles[i].SetActive(false);
			
		for(int i=0;i<Stars.Length;i++)
			Stars[i].SetActive(false);
			
		for(int i=0;i<spikeObjects.Length;i++)
			spikeObjects[i].SetActive(false);
			
		for(int i=0;i<boomStammen.Length;i++)
			boomStammen[i].SetActive(false);
	}
	
	/// <summary>
	/// Eases distance from its current value to a target over the given seconds. "back" also drops
	/// trunks at the one-quarter, half and three-quarter points, then arms the move-forward
	/// trigger.
	/// </summary>
	public virtual IEnumerator moveBoss(string type, float seconds)
	{
		float newDistance = 20;
		float tempDistance = distance;
		
		CancelInvoke("tryNewDoor");
		currentStep = "moving";
		closeDoor();
		
		// Resetting these lets the milestone check fire at 10, 20 and 30 again on this move.
		lastDistance = 0;
		objectDistance = 40;
		newObjDistance = transform.position.z;
		
		// forward and reset go to 20, sneeze to 25; anything else, including "back", goes to 40
		// and picks a random starting spawn point for the trunk and crate pattern.
		if(type == "forward" || type == "reset")
			newDistance = 20;
		else if(type == "sneeze")
			newDistance = 25;
		else
		{
			randomMoveSpawnPos = UnityEngine.Random.Range(0,3);
			newDistance = 40;
		}
			
		
		float t = 0;
		
		// t uses unscaled time, so the move takes the same real time whatever the time scale.
		while (t <= 1.0f) {
			t += Time.unscaledDeltaTime/ seconds;
			distance = Mathf.Lerp(tempDistance, newDistance, Mathf.SmoothStep(0f, 1f, t));
			
			// A linear 0 to 40 counter, while distance follows the SmoothStep curve. With seconds
			// 1.5, the 10 mark falls near 0.375 s.
			objectDistance = (int)Mathf.Round(Mathf.Lerp(0, 40, t)); 
			
			if(type == "back")
			{
				// Each milestone spawns once: lastDistance blocks repeats across the frames where
				// the rounded value stays at 10, 20 or 30.
				if(objectDistance == 10 || objectDistance == 20 || objectDistance == 30)
				{
					if(lastDistance != objectDistance)
					{
						lastDistance = objectDistance;
						StartCoroutine(spawnBoomStam("moving"));
					}
				}
			}
			
			// An extra frame per pass during pushback, so t grows once per two frames and the move
			// slows in real time.
			if(t >= 1 || gameController.ggc.char_obj.pushback)
				yield return null;
				
			yield return null;
		}
		
		// "back" does not call nextStep; it puts moveForward_obj 15 units behind the boss and
		// enables its trigger. "forward" advances the step directly.
		if(type == "back")
		{
		 	Vector3 NewPos = moveForward_obj.position;
			NewPos.z = transform.position.z-15;
			moveForward_obj.position = NewPos;
			
			moveForward_obj_trigger.enabled = true;
		}
		else if(type == "forward")
		{
			fase_step++;
			nextStep();
		}
	}
	
	/// <summary>
	/// Opens a random target door different from the current one. It first closes the open door and
	/// waits 0.5 s, then reschedules itself after doorTimer.
	/// </summary>
	public virtual IEnumerator spawnNewTargetDoor()
	{
		int ran = UnityEngine.Random.Range(0,targetDoors.Length);
		
		// Before the boss passes z 30 no door opens, and another attempt is scheduled after
		// doorTimer.
		if(transform.position.z > 30)
		{
			// Rolling the current door restarts through tryNewDoor at once, which rolls again in
			// the same frame.
			if(ran != activeDoor)
			{
				// firstDoor and doors_closed both skip the close, so no wait occurs on the first
				// door or after a reset.
				if(doors_closed == false && targetDoors[activeDoor].active == true && firstDoor == false)
				{
					
					targetDoors[activeDoor].closeDoor();
					yield return new WaitForSeconds(0.5f);
				}
				
				targetDoors[ran].spawnTarget();
				
				gameController.ggc.sc.playSound(32);
				doors_closed = false;
				activeDoor = ran;
				firstDoor = false;
				// Keeps doors rotating every doorTimer seconds while tryNewDoor's step check
				// allows it.
				Invoke("tryNewDoor", doorTimer);
			}
			else
				tryNewDoor();
		}
		else
			Invoke("tryNewDoor", doorTimer);
		
	}
	
	/// <summary>
	/// Closes the open door, if any, and marks doors closed before calling tryNewDoor. tryNewDoor
	/// only opens another door in the three door steps.
	/// </summary>
	public virtual void closeDoor()
	{
		CancelInvoke("tryNewDoor");
		if(doors_closed == false && targetDoors[activeDoor].active == true)
		{
			targetDoors[activeDoor].closeDoor();
			targetDoors[activeDoor].active = true;
			doors_closed = true;
			tryNewDoor();
		}
	}
	
	
	/// <summary>
	/// Restarts the door cycle only while the boss is active and in a door step; other steps let
	/// the cycle lapse.
	/// </summary>
	public virtual void tryNewDoor()
	{
		if(bossActive == true)
		{
			if(currentStep == "spikes" || currentStep == "zaag" || currentStep == "stronk")
			{
				
				CancelInvoke("tryNewDoor");
				StartCoroutine(spawnNewTargetDoor());
			}
		}
	}
	
	/// <summary>
	/// Stops spawning, clears objects, hides the boss model 0.125 s later and tells parent to show
	/// the finish 0.25 s after that.
	/// </summary>
	public virtual IEnumerator hideBoss()
	{
		bossActive = false;
		resetObjects();
		yield return new WaitForSeconds(0.125f);
		bossObject.SetActive(false);
		yield return new WaitForSeconds(0.25f);
		parent.showFinish();
	}
	
	/// <summary>
	/// Stops every coroutine and cancels the named invokes; bossActive and fight_active are left
	/// unchanged.
	/// </summary>
	public virtual void killBoss()
	{
		StopAllCoroutines();
		
		CancelInvoke("retryGuns");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Unlike killBoss, it clears bossActive so that tryNewDoor and the spawn callbacks do nothing
	/// until resumeBoss sets it again.
	/// </summary>
	public virtual void pauseBoss()
	{
		CancelInvoke("retryGuns");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		
		bossActive = false;
		
		// Doors are closed only in door steps; in the other steps the step code has already closed
		// them.
		StopAllCoroutines();
		if(currentStep == "spikes" || currentStep == "zaag" || currentStep == "stronk")
			closeDoor();
			
	}
	
	/// <summary>
	/// Restarts the current phase after a pause, following a 3.5 s grace period in which objects
	/// are cleared and distance is reset to 20.
	/// </summary>
	public virtual IEnumerator resumeBoss()
	{
		resetObjects();
		lastObject_pos = 0;
		distance = 20;
		
		// Phase 3 resumes at step 3 instead of 0, skipping its first run of five obstacles, the
		// move back and the spike shot.
		if(boss_fase != 3)
			fase_step = 0;
		else
			fase_step = 3;

		firstDoor = true;
		
		moveForward_obj_trigger.enabled = false;
		yield return new WaitForSeconds(3.5f);
		bossActive = true;
		
		doors_closed = true;
		// With doors_closed true, the out-of-range index is never used to read targetDoors, and no
		// spawn point 0 to 2 matches it for obstacle avoidance.
		activeDoor = 5;
		nextStep();
	}
	
	/// <summary>
	/// Handles one hit: it removes 50 health, updates the UI, changes phase at thresholds, finishes
	/// the fight at 0 and otherwise drops a reward.
	/// </summary>
	public virtual IEnumerator damageBoss()
	{
		// Captured before any phase change so the reward spawns at the lane of the door that was
		// hit.
		int stopFase = activeDoor;
	
		// Threshold checks use exact equality, which works because health starts at 1250 and
		// always drops in steps of 50.
		health = health - 50;
		healthbar.fillAmount = (health / 1250);
		shakeManager.Shake(0.3f,0.2f);
		bossHit_anim.Play("hit", -1,0);
		bossUI.Play("popBoss", -1,0);
		
		// Plays "hit1" or "hit2", since Range(1,3) excludes 3; this is skipped during spike_shoot
		// and zaag so that their animations are not interrupted.
		if(currentStep != "spike_shoot" && currentStep != "zaag")
			boss_anim.Play("hit" + UnityEngine.Random.Range(1,3), -1,0);
		
		
				
		
		// Every 250 health: the new phase is set, killBoss clears the old step's coroutines and
		// timers, and nextStep starts step 0 of the new phase. It also awards 750 score and turns
		// on that phase's particles.
		if(health == 1000)
		{
			boss_fase = 2;
			fase_step = 0;
			killBoss();
			
			nextStep();
			
			faseParticles[0].SetActive(true);
			explosions[0].Play();
			gameController.ggc.increaseScore(750, explosions[0].transform,"score");
			
			shakeManager.Shake(0.3f,0.2f);
			gameController.ggc.sc.playSound(30);
		}
		else if(health == 750)
		{
			boss_fase = 3;
			fase_step = 0;
			killBoss();
			
		
			nextStep();
			shakeManager.Shake(0.3f,0.2f);
			gameController.ggc.sc.playSound(30);
			faseParticles[1].SetActive(true);
			gameController.ggc.increaseScore(750, explosions[1].transform,"score");
			explosions[1].Play();
		}
		else if(health == 500)
		{
			boss_fase = 4;
			fase_step = 0;
			killBoss();
			
			
			nextStep();
			faseParticles[2].SetActive(true);
			explosions[2].Play();
			gameController.ggc.increaseScore(750, explosions[2].transform,"score");
			shakeManager.Shake(0.3f,0.2f);
			gameController.ggc.sc.playSound(30);
		}
		else if(health == 250)
		{
			boss_fase = 5;
			fase_step = 0;
			killBoss();
			
			nextStep();
			faseParticles[3].SetActive(true);
			explosions[3].Play();
			gameController.ggc.increaseScore(750, explosions[3].transform,"score");
			gameController.ggc.sc.playSound(30);
			shakeManager.Shake(0.3f,0.2f);
		}
		else
			gameController.ggc.sc.playSound(31);
		 
		
		
		// At 0 health the explosions play 0.1 s apart, each awarding 750.
		if(health <= 0)
		{
			killBoss();
			
			for(int i=0;i<explosions.Length;i++)
			{
				explosions[i].Play();
				gameController.ggc.increaseScore(750, explosions[i].transform,"score");
				shakeManager.Shake(0.3f,0.2f);
				
				// The last explosion also awards 1500, then 0.2 s later updates stats, takes the
				// screenshot and hides the boss.
				if(i >= explosions.Length-1)
				{
					gameController.ggc.increaseScore(1500, explosions[i].transform,"score");
					yield return new WaitForSeconds(0.2f);
					
					gameController.ggc.char_obj.setUIStats();
					StartCoroutine(gameController.ggc.char_obj.takeScreenShot("boss"));
					
					shakeManager.Shake(0.5f,0.5f);
					StartCoroutine(hideBoss());
				}
				
				yield return new WaitForSeconds(0.1f);
				
			}
		}
		else
		{
			// Phase thresholds drop the matching star; other hits drop a random pickup at the
			// captured door lane.
			if(health == 750 || health == 500 || health == 250)
				spawnStar((int)health,stopFase);
			else
				spawnPickup(stopFase);
			// A new target door opens 0.3 s later, but only in door steps; in the others the door
			// cycle stays stopped.
			if(currentStep == "spikes" || currentStep == "zaag" || currentStep == "stronk")
			{
				yield return new WaitForSeconds(0.3f);
				tryNewDoor();
			}
		}
	}
}
