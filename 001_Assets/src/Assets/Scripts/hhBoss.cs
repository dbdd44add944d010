/*
 * Runs a scripted boss fight that stays a set distance ahead of the player along z and cycles
 * through attack patterns. boss_fase picks one of six scripts in nextStep, and fase_step indexes
 * into it. Most steps start a coroutine or an obstacle wave; when that finishes it increments
 * fase_step and calls nextStep again, so each phase loops until damageBoss moves health to a new
 * threshold. Props come from pools of pre-built GameObjects: they are activated and placed at lane
 * spawn points, then disabled once they fall behind the player. The string currentStep is shared
 * state: while it is "moving", obstacle and door spawning only reschedule themselves. resetBoss
 * must run first, because it fetches player_object, healthbar and bossUI from gameController.ggc.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class hhBoss : MonoBehaviour {
	/// <summary>
	/// Phase number, 1 to 6. nextStep uses it to choose a script, and damageBoss raises it each
	/// time health reaches a multiple of 250 below 1500.
	/// </summary>
	public int boss_fase=1;
	
	/// <summary>
	/// Position inside the current phase script. The last index of every phase sets it back to 0,
	/// so the script repeats.
	/// </summary>
	public int fase_step=0;
	/// <summary>
	/// Seconds between scheduled spawnNewObstacle calls. resetBoss sets it to 1.5.
	/// </summary>
	public float spawnTimer=5;
	public bool fight_active=false;
	public bool bossActive=false;
	public Transform player_object;
	/// <summary>
	/// How far ahead of the player, in z, FixedUpdate keeps the boss. moveBoss eases it to 40 for a
	/// back move and to 20 for forward or reset.
	/// </summary>
	public float distance=20;
	public Vector3 target_pos;
	public float smoothTime = 0.3F;
	private Vector3 velocity = Vector3.zero;
	/// <summary>
	/// How far behind the player, in z, a pooled object must be before cleanObjects disables it.
	/// </summary>
	public float cleanDistance=3;
	
	/// <summary>
	/// A 0..40 counter that follows moveBoss's progress. lastDistance stops one counter value from
	/// spawning twice across several frames.
	/// </summary>
	public int objectDistance = 0;
	public int lastDistance =0;
	/// <summary>
	/// z where the next crate or spin is placed during a back move. It starts at the boss's z and
	/// grows by 7 after a crate and by 5 after a spin.
	/// </summary>
	public float newObjDistance=0;
	
	/// <summary>
	/// z of the most recently placed object. FixedUpdate uses it to keep the boss clear of that
	/// object, and spawnObstacle uses it to keep new obstacles spaced apart.
	/// </summary>
	public float lastObject_pos=0;
	public GameObject[] crate_pickups;
	public GameObject[] obstacles;
	public GameObject[] moveObstacles;
	
	/// <summary>
	/// Indexed with Random.Range(0,3), and also with door indices from activeDoor, so it needs at
	/// least three entries and one for every door index.
	/// </summary>
	public Transform[] obj_spawnpoints;
	
	public Transform[] particleSpawnPoints;
	
	/// <summary>
	/// Counts obstacles placed in the current wave. Reaching max_obstacles while currentStep is
	/// "obstacles" advances the phase script.
	/// </summary>
	public int obstacles_spawned=0;
	public int max_obstacles=0;
	
	public Animation boss_anim;
	public Animator bossHit_anim;
	
	public Transform moveForward_obj;
	public BoxCollider moveForward_obj_trigger;
	
	public GameObject kogel;
	public ParticleSystem kogel_particle;
	
	/// <summary>
	/// Stays true until the first door of a run opens, so spawnNewTargetDoor does not try to close
	/// a previous door that never existed.
	/// </summary>
	public bool firstDoor =true;
	/// <summary>
	/// Either "obstacles" or "moving" once the fight has started. "moving" pauses spawnNewObstacle
	/// and tryNewDoor.
	/// </summary>
	public string currentStep="spikes";
	public bossTarget[] targetDoors;
	/// <summary>
	/// Index of the door that currently shows a target. Obstacles never spawn in this lane, and
	/// hits drop rewards at its spawn point.
	/// </summary>
	public int activeDoor=0;
	public float doorTimer=5;
	
	/// <summary>
	/// Drops by 50 per hit. The phase thresholds are checked with ==, so health has to stay on
	/// multiples of 50 counted down from the 1500 that resetBoss sets. The healthbar fills to
	/// health/1500.
	/// </summary>
	public float health=1250;
	public Image healthbar;
	public GameObject[] faseParticles;
	public ParticleSystem[] explosions;
	
	public GameObject bossObject;
	
	public int randomMoveSpawnPos;
	public Transform tempTransform;
	public bossLevelController parent;
	
	public Animator bossUI;
	
	public GameObject[] standBeelden;
	
	public GameObject[] spinnen;
	/// <summary>
	/// Round-robin index into spinnen. It wraps to 0 after the last entry.
	/// </summary>
	public int sid=0;
	
	public Animation ridder_anim;
	
	public GameObject[] warnings;
	
	/// <summary>
	/// True when no door is open. spawnNewTargetDoor and closeDoor check it before they close the
	/// active door.
	/// </summary>
	public bool doors_closed=false;

	public Transform shield;

	/// <summary>
	/// The previously active door. It is passed to moveShield, so the shield's new position depends
	/// on the door that just closed, not the new one.
	/// </summary>
	public int lastDoor=0;
	/// <summary>
	/// Restarts the fight from phase 1, step 0, but only if this GameObject is active. It takes
	/// references from gameController.ggc, restores health and counters, clears the pools and
	/// pending timers, then calls nextStep, which opens an obstacle wave of 5.
	/// </summary>
	public virtual void resetBoss (){
		if(gameObject.activeSelf){
			print("reset boss?");
			player_object = gameController.ggc.char_obj.playerStrafeObject;
			fight_active=true;
			gameController.ggc.ui.boss3 = this;
			distance=20;
			health=1500;
			bossActive=true;
			firstDoor=true;
			activeDoor=0;
			healthbar = gameController.ggc.healthbar;
			bossUI = (Animator)gameController.ggc.ui.bossUI.GetComponent(typeof(Animator));
			
			// Speed 0 holds the idle clip on its first frame.
			ridder_anim["idle"].time =0;
			ridder_anim["idle"].speed =0;
			ridder_anim.Play("idle");
			
			healthbar.fillAmount = health/1500;
			bossUI.Play("defaultBoss", -1, 0);
			
			obstacles_spawned=0;
			max_obstacles=5;
			lastObject_pos=0;
			boss_fase=1;
			fase_step=0;
			spawnTimer=1.5f;
			
			// Snaps the boss to 20 ahead of the player now, so SmoothDamp in FixedUpdate does not
			// glide in from wherever the boss was left.
			Vector3 temp_pos =transform.position;
			temp_pos.z=player_object.position.z+20;
			transform.position =temp_pos;
			
			resetObjects();
			
			Vector3 temp_pos2 =shield.localPosition;
			temp_pos2.x=0;
			shield.localPosition =temp_pos2;
			moveShieldAllowed=false;
			
			bossObject.SetActive(true);
			faseParticles[0].SetActive(false);
			faseParticles[1].SetActive(false);
			faseParticles[2].SetActive(false);
			faseParticles[3].SetActive(false);
			faseParticles[4].SetActive(false);
			
			// Clears any coroutines and Invoke chains from an earlier run before new ones are
			// started. Otherwise two spawn or door loops would run at once.
			StopAllCoroutines();
			CancelInvoke("retryGuns");
			CancelInvoke("spawnCrate");
			CancelInvoke("spawnLaserObstacle");
			CancelInvoke("spawnNewObstacle");
			CancelInvoke("spawnPickup");
			CancelInvoke("tryNewDoor");
			
			// With doors marked closed, the first spawnNewTargetDoor skips closing a door.
			doors_closed=true;
			// The forward trigger is only enabled after a back move has placed it.
			moveForward_obj_trigger.enabled=false;
			nextStep();
		}
	}
	/// <summary>
	/// Each physics step, eases the boss toward the player's z plus distance. If that target lies
	/// within 5 of the last placed object, the target is pushed 6 further. For example, player z
	/// 100 and distance 20 give 120; with lastObject_pos 117, 115 &lt;= 117, so the target becomes
	/// 126. Movement stops while the player is pushed back.
	/// </summary>
	public virtual void FixedUpdate (){
		if(fight_active){
			target_pos = transform.position;
			target_pos.z = player_object.position.z+distance;
			if(target_pos.z-5 <= lastObject_pos){
				target_pos.z = target_pos.z+6;
			}
			if(!gameController.ggc.char_obj.pushback){
				transform.position = Vector3.SmoothDamp(transform.position, target_pos, ref velocity, smoothTime);
			}
		}
	}
	/// <summary>
	/// Eases distance from its current value to 20 ("forward" or "reset") or 40 (any other type)
	/// over the given seconds, using unscaled time with SmoothStep. It sets currentStep to
	/// "moving", which holds obstacle and door spawning, and closes the open door. On a "back"
	/// move, objectDistance runs 0..40 as t goes 0..1. Spins spawn at 5, 17 and 29, and crates at
	/// 12, 24 and 36, each stepping further out from the boss's starting z.
	/// </summary>
	public virtual System.Collections.IEnumerator moveBoss (string type, float seconds) {
		float newDistance=20;
		float tempDistance = distance;
		
		CancelInvoke("tryNewDoor");
		
		currentStep="moving";
		closeDoor();
		
		moveShieldAllowed=false;
		StartCoroutine(moveShield(1));
		lastDistance =0;
		objectDistance=40;
		
		boss_anim.CrossFade("spawn");
		shakeManager.Shake(0.3f, 0.2f);
		
		newObjDistance=transform.position.z;
		
		if(type=="forward" || type=="reset"){
			newDistance=20;
		}else{
			// Picks the lane for the first crate or spin of this back move.
			randomMoveSpawnPos = Random.Range(0,3);
			newDistance=40;
		}
		float t = 0;
		while(t <=1.0){
			t += Time.unscaledDeltaTime/seconds ;
			distance = Mathf.Lerp(tempDistance ,newDistance,Mathf.SmoothStep(0.0f,1.0f,t));
			objectDistance=(int)Mathf.Round(Mathf.Lerp(0,40,t));
			
			if(type=="back"){
				if(objectDistance==5 || objectDistance==17 || objectDistance==29){
					if(lastDistance != objectDistance){
						lastDistance = objectDistance;
						spawnSpin();
					}
				}else if(objectDistance==12 || objectDistance==24 || objectDistance==36 ){
					if(lastDistance != objectDistance){
						lastDistance = objectDistance;
						StartCoroutine(spawnCrate());
					}
				}
			}
			
			
			// On the last pass, or while the player is pushed back, one extra frame passes before
			// the loop checks again.
			if(t >=1 || gameController.ggc.char_obj.pushback){
				yield return null;	
			}
			yield return null;	
		}
		// A back move ends by placing the forward trigger 15 behind the boss and enabling it. This
		// branch does not advance fase_step. Only a "forward" move advances the script from here.
		if(type=="back"){
			Vector3 temp_pos =moveForward_obj.position;
			temp_pos.z=transform.position.z-15f;
			moveForward_obj.position =temp_pos;
			moveForward_obj_trigger.enabled=true;
		}else if(type=="forward"){
			fase_step+=1;
			nextStep();
		}
	}
	/// <summary>
	/// Dispatch table for the phase scripts. Each step either opens an obstacle wave with
	/// startObstacleSpawn(n) or starts a coroutine that later increments fase_step and calls back
	/// here. The final index of each phase resets to 0 and recurses at once. Nothing happens when
	/// bossActive is false or the phase and step match no branch. Any pending door timer is
	/// cancelled first, because the new step restarts doors itself.
	/// </summary>
	public virtual void nextStep (){
		CancelInvoke("tryNewDoor");
		if(bossActive){
			if(boss_fase==1){
				if(fase_step==0){
					startObstacleSpawn(5);
				}else if(fase_step==1){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==2){
					fase_step=0;
					nextStep();
				}
			}else if(boss_fase==2){
				if(fase_step==0){
					startObstacleSpawn(3);
				}else if(fase_step==1){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==2){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==3){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==4){
					startObstacleSpawn(1);
				}else if(fase_step==5){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==6){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==7){
					fase_step=0;
					nextStep();
				}
			}else if(boss_fase==3){
				if(fase_step==0){
					startObstacleSpawn(3);
				}else if(fase_step==1){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==2){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==3){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==4){
					startObstacleSpawn(1);
				}else if(fase_step==5){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==6){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==7){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==8){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==9){
					fase_step=0;
					nextStep();
				}
			}else if(boss_fase==4){
				if(fase_step==0){
					startObstacleSpawn(3);
				}else if(fase_step==1){
					StartCoroutine(spikeAttack());
				}else if(fase_step==2){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==3){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==4){
					startObstacleSpawn(1);
				}else if(fase_step==5){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==6){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==7){
					StartCoroutine(spikeAttack());
				}else if(fase_step==8){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==9){
					startObstacleSpawn(1);
				}else if(fase_step==10){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==11){
					StartCoroutine(spikeAttack());
				}else if(fase_step==12){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==13){
					fase_step=0;
					nextStep();
				}
			}else if(boss_fase==5){
				if(fase_step==0){
					startObstacleSpawn(3);
				}else if(fase_step==1){
					StartCoroutine(swordAttack("sword_swing"));
				}else if(fase_step==2){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==3){
					startObstacleSpawn(1);
				}else if(fase_step==4){
					StartCoroutine(spikeAttack());
				}else if(fase_step==5){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==6){
					startObstacleSpawn(1);
				}else if(fase_step==7){
					StartCoroutine(spikeAttack());
				}else if(fase_step==8){
					StartCoroutine(fireCanon("shoot_left"));
				}else if(fase_step==9){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==10){
					StartCoroutine(fireCanon("shoot_right"));
				}else if(fase_step==11){
					StartCoroutine(spikeAttack());
				}else if(fase_step==12){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==13){
					startObstacleSpawn(1);
				}else if(fase_step==14){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==15){
					startObstacleSpawn(1);
				}else if(fase_step==16){
					StartCoroutine(swordAttack("sword_swing"));
				}else if(fase_step==17){
					fase_step=0;
					nextStep();
				}
			}else if(boss_fase==6){
				if(fase_step==0){
					startObstacleSpawn(3);
				}else if(fase_step==1){
					StartCoroutine(swordAttack("sword_swing"));
				}else if(fase_step==2){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==3){
					startObstacleSpawn(1);
				}else if(fase_step==4){
					StartCoroutine(fireCanon("shoot_left"));
				}else if(fase_step==5){
					StartCoroutine(fireCanon("shoot_center"));
				}else if(fase_step==6){
					StartCoroutine(fireCanon("shoot_right"));
				}else if(fase_step==7){
					StartCoroutine(moveBoss("back", 2.5f));
				}else if(fase_step==8){
					startObstacleSpawn(1);
				}else if(fase_step==9){
					StartCoroutine(spikeAttack());
				}else if(fase_step==10){
					StartCoroutine(swordAttack("sword_swing"));
				}else if(fase_step==11){
					StartCoroutine(spikeAttack());
				}else if(fase_step==12){
					StartCoroutine(swordAttack("sword_slash"));
				}else if(fase_step==13){
					StartCoroutine(spikeAttack());
				}else if(fase_step==14){
					StartCoroutine(swordAttack("sword_slash_left"));
				}else if(fase_step==15){
					fase_step=0;
					nextStep();
				}
			}
		}
	}
	/// <summary>
	/// Opens an obstacle wave capped at max. It also spawns a target door right away and schedules
	/// the first obstacle after spawnTimer.
	/// </summary>
	public virtual void startObstacleSpawn (int max){
		obstacles_spawned=0;
		max_obstacles=max;
		currentStep="obstacles";
		StartCoroutine(spawnNewTargetDoor());
		Invoke("spawnNewObstacle", spawnTimer);
	}
	/// <summary>
	/// Tries to place one random pooled obstacle in a random lane. While the player is pushed back,
	/// while the boss is still within z 30, or while the lane is under 4 past lastObject_pos, it
	/// just reschedules after spawnTimer. If the chosen obstacle is already active, or the lane
	/// holds the active door, it waits one frame and tries again without a timer. The candidate
	/// pool widens with the phase: phase 2 uses Random.Range(0,10), that is indices 0 to 9, phases
	/// 3 and 4 use the first 20, and phase 5 and later use all of them.
	/// </summary>
	public virtual System.Collections.IEnumerator spawnObstacle () {
		int randSpawnPos = Random.Range(0,3);
		
		
		if(!gameController.ggc.char_obj.pushback){
		
			if(transform.position.z>30){
				int max_obj=0;
				if(boss_fase < 3){
					max_obj = 10;
				}else if(boss_fase < 5){
					max_obj = 20;
				}else{
					max_obj =obstacles.Length;	
				}
				
				int randObject =Random.Range(0,max_obj);
				
				if((obj_spawnpoints[randSpawnPos].position.z-lastObject_pos)>=4){
					if(!obstacles[randObject].activeSelf && randSpawnPos!= activeDoor){
						boss_anim["spawn"].time =0;
						boss_anim["spawn"].speed =1;
						boss_anim.CrossFade("spawn");
						shakeManager.Shake(0.1f, 0.1f);
						
						// Only x and z are copied from the spawn point, so the obstacle keeps its
						// own height.
						Vector3 temp_pos =((Transform)obstacles[randObject].GetComponent(typeof(Transform))).position;
						temp_pos.z=obj_spawnpoints[randSpawnPos].position.z;
						((Transform)obstacles[randObject].GetComponent(typeof(Transform))).position =temp_pos;
						
						Vector3 temp_pos2 =((Transform)obstacles[randObject].GetComponent(typeof(Transform))).position;
						temp_pos2.x=obj_spawnpoints[randSpawnPos].position.x;
						((Transform)obstacles[randObject].GetComponent(typeof(Transform))).position =temp_pos2;
						
						obstacles[randObject].SetActive(true);
						lastObject_pos=obj_spawnpoints[randSpawnPos].position.z;
						
						// gameController.ggc.pc.spawnObject is called with the spawn point's
						// position.
						gameController.ggc.pc.spawnObject(obj_spawnpoints[randSpawnPos].position);
						gameController.ggc.sc.playSound(28);
						
						cleanObjects();
						
						obstacles_spawned+=1;
						// Once the wave is full, it waits half a second and advances the script.
						// If the new step is not a move, currentStep stays as it was, so spawning
						// carries on with a cap of 10, and reaching that cap advances fase_step
						// the same way again.
						if(obstacles_spawned >= max_obstacles && currentStep=="obstacles"){
							
							yield return new WaitForSeconds(0.5f);
							
							fase_step+=1;
							nextStep();
							
							if(currentStep!="moving"){
								obstacles_spawned=0;
								max_obstacles=10;
							
								Invoke("spawnNewObstacle", spawnTimer);
								
							}
						}else{
							Invoke("spawnNewObstacle", spawnTimer);	
						}
						
					}else{
						// Waits a frame before retrying, so the retry runs as a new coroutine
						// instead of recursing in the same frame.
						yield return null;
						tryNewObstacle("default");
					}
				}else{
					Invoke("spawnNewObstacle", spawnTimer);	
				}
			}else{
				Invoke("spawnNewObstacle", spawnTimer);	
			}
		}else{
			Invoke("spawnNewObstacle", spawnTimer);	
		}
	}
	/// <summary>
	/// Only the "default" type does anything, and only while the boss is active.
	/// </summary>
	public virtual void tryNewObstacle (string type){
		if(bossActive){
			if(type=="default"){
				StartCoroutine(spawnObstacle());
			}
		}
	}
	/// <summary>
	/// Target of every Invoke in the obstacle chain. Cancelling first keeps a single pending call.
	/// While moving, it keeps polling every spawnTimer until the move ends.
	/// </summary>
	public virtual void spawnNewObstacle (){
		if(bossActive){
			CancelInvoke("spawnNewObstacle");
			if(currentStep != "moving"){
				StartCoroutine(spawnObstacle());
			}else{
				Invoke("spawnNewObstacle", spawnTimer);
			}
		}
	}
	/// <summary>
	/// After a short wait, activates one random idle crate at newObjDistance in lane
	/// randomMoveSpawnPos, then picks a new lane and moves newObjDistance 7 further. If the picked
	/// crate is already active, it picks again on the next frame.
	/// </summary>
	public virtual System.Collections.IEnumerator spawnCrate () {
		int rand_crate = Random.Range(0,(crate_pickups.Length));
		
		if(!crate_pickups[rand_crate].activeSelf){
			yield return new WaitForSeconds(0.25f);
			boss_anim["spawn"].time =0;
			boss_anim["spawn"].speed =1;
			boss_anim.CrossFade("spawn");
			shakeManager.Shake(0.1f, 0.1f);
			
			crate_pickups[rand_crate].SetActive(true);
			Vector3 temp_pos =((Transform)crate_pickups[rand_crate].GetComponent(typeof(Transform))).position;
			temp_pos.z=newObjDistance;
			((Transform)crate_pickups[rand_crate].GetComponent(typeof(Transform))).position =temp_pos;
			
			Vector3 temp_pos2 =((Transform)crate_pickups[rand_crate].GetComponent(typeof(Transform))).position;
			temp_pos2.x=obj_spawnpoints[randomMoveSpawnPos].position.x;
			((Transform)crate_pickups[rand_crate].GetComponent(typeof(Transform))).position =temp_pos2;
			
			
			gameController.ggc.pc.spawnObject(((Transform)crate_pickups[rand_crate].GetComponent(typeof(Transform))).position);
			gameController.ggc.sc.playSound(28);
			randomMoveSpawnPos=Random.Range(0,3);
			
			
			lastObject_pos =newObjDistance;
			newObjDistance+=7f;
			cleanObjects();
		}else{
			yield return null;
			tryNewCrate();	
		}
	}
	public virtual void tryNewCrate (){
		StartCoroutine(spawnCrate());
	}
	/// <summary>
	/// Reuses spinnen in order without checking whether the entry is active, so with N spins the
	/// N+1th spawn pulls the first one forward again. Spins are spaced 5 apart in z.
	/// </summary>
	public virtual void spawnSpin (){
		spinnen[sid].SetActive(true);
		Vector3 temp_pos =((Transform)spinnen[sid].GetComponent(typeof(Transform))).position;
		temp_pos.z=newObjDistance;
		((Transform)spinnen[sid].GetComponent(typeof(Transform))).position =temp_pos;
		
		
		Vector3 temp_pos2 =((Transform)spinnen[sid].GetComponent(typeof(Transform))).position;
		temp_pos2.x=obj_spawnpoints[randomMoveSpawnPos].position.x;
		((Transform)spinnen[sid].GetComponent(typeof(Transform))).position =temp_pos2;
		
		lastObject_pos =newObjDistance;
		newObjDistance+=5f;
		
		shakeManager.Shake(0.1f, 0.1f);
		gameController.ggc.sc.playSound(28);
		sid+=1;
		if(sid >= spinnen.Length){
			sid=0;	
		}
	}
	/// <summary>
	/// Cannon attack lasting 2.75 seconds. It shows warnings[0], waits 1 second, plays the
	/// direction clip, enables kogel 0.5 seconds later for 1.25 seconds, then advances the script.
	/// Only "shoot_left" and "shoot_right" have an intro clip; "shoot_center" goes straight to the
	/// warning.
	/// </summary>
	public virtual System.Collections.IEnumerator fireCanon (string direction) {
		if(direction=="shoot_right"){
			ridder_anim["shoot_right_intro"].time =0;
			ridder_anim["shoot_right_intro"].speed =1;
			ridder_anim.CrossFade("shoot_right_intro");
		}else if(direction=="shoot_left"){
			ridder_anim["shoot_left_intro"].time =0;
			ridder_anim["shoot_left_intro"].speed =1;
			ridder_anim.CrossFade("shoot_left_intro");
		}
		
		((Animator)warnings[0].GetComponent(typeof(Animator))).Play("showBig", -1, 0);
		yield return new WaitForSeconds(1);
		ridder_anim[direction].time =0;
		ridder_anim[direction].speed =1;
		ridder_anim.CrossFade(direction);
		
		yield return new WaitForSeconds(0.5f);
		
		kogel.SetActive(true);
		kogel_particle.Play();
		shakeManager.Shake(0.2f, 0.2f);
		
		yield return new WaitForSeconds(1.25f);
		
		kogel.SetActive(false);
		
		fase_step+=1;
		nextStep();
	}
	
	
	/// <summary>
	/// Sword attack. "sword_slash_left" and "sword_swing" first play an intro and wait 0.5 seconds.
	/// Then it shows warnings[1], waits 1.2 seconds and plays the clip. It waits 2.25 seconds for a
	/// swing or 1.25 seconds for any other type, then advances the script.
	/// </summary>
	public virtual System.Collections.IEnumerator swordAttack (string type) {
		if(type=="sword_slash_left"){
			ridder_anim["sword_slash_left_intro"].time =0;
			ridder_anim["sword_slash_left_intro"].speed =1;
			ridder_anim.CrossFade("sword_slash_left_intro");
		yield return new WaitForSeconds(0.5f);
		}else if(type=="sword_swing"){
			ridder_anim["sword_swing_intro"].time =0;
			ridder_anim["sword_swing_intro"].speed =1;
			ridder_anim.CrossFade("sword_swing_intro");
		yield return new WaitForSeconds(0.5f);
		}
		
		
		((Animator)warnings[1].GetComponent(typeof(Animator))).Play("showBig", -1, 0);
		yield return new WaitForSeconds(1.2f);
		shakeManager.Shake(0.2f, 0.2f);
		ridder_anim[type].time =0;
		ridder_anim[type].speed =1;
		ridder_anim.CrossFade(type);
		
		if(type=="sword_swing"){
			yield return new WaitForSeconds(2.25f);
		}else{
			yield return new WaitForSeconds(1.25f);
		}
		
		fase_step+=1;
		nextStep();
	}
	/// <summary>
	/// Shows warnings[2], waits 1.2 seconds, plays the spike clip from its start, and advances the
	/// script after 2 more seconds.
	/// </summary>
	public virtual System.Collections.IEnumerator spikeAttack () {
		((Animator)warnings[2].GetComponent(typeof(Animator))).Play("showBig", -1, 0);
		yield return new WaitForSeconds(1.2f);
		shakeManager.Shake(0.2f, 0.2f);
		ridder_anim["spike"].time =0;
		ridder_anim.Play("spike");
		
		yield return new WaitForSeconds(2);
		
		
		fase_step+=1;
		nextStep();
	}
	/// <summary>
	/// Moves the target to a new random door. Until the boss is past z 30 it only reschedules.
	/// Drawing the current door again calls tryNewDoor, which starts a fresh draw in the same
	/// frame. Otherwise it closes the open door, with a half-second wait, unless this is the first
	/// door, then opens the new one, moves the shield and schedules the next switch after
	/// doorTimer.
	/// </summary>
	public virtual System.Collections.IEnumerator spawnNewTargetDoor () {
		int rand_object = Random.Range(0,targetDoors.Length);
		// Clearing this flag makes any running moveShield stop on its next frame, so only the
		// shield move started here keeps going.
		moveShieldAllowed=false;
		if(transform.position.z>30){
			if(rand_object != activeDoor){
				if(!doors_closed && targetDoors[activeDoor].active && !firstDoor) {
					targetDoors[activeDoor].closeDoor();
					yield return new WaitForSeconds(0.5f);
				}
				targetDoors[rand_object].spawnTarget();
				gameController.ggc.sc.playSound(32);
				
				doors_closed=false;
				lastDoor=activeDoor;
				activeDoor= rand_object;
				StartCoroutine(moveShield(lastDoor));
				firstDoor=false;
				Invoke("tryNewDoor", doorTimer);
			}else{
				tryNewDoor();
			}
		}else{
			Invoke("tryNewDoor", doorTimer);	
		}
		
	}
	/// <summary>
	/// After half a second, slides the shield's local x to 2.5 for 0, 0 for 1, or -2.5 for anything
	/// else. pos is compared as a boxed int, so only an int argument can match 0 or 1. Each frame
	/// it lerps from the shield's current x rather than a fixed start, and it ends when t reaches 1
	/// or another caller clears moveShieldAllowed.
	/// </summary>
	public virtual System.Collections.IEnumerator moveShield (object pos){
		yield return new WaitForSeconds(0.5f);
		float newPos =0;
		if(object.Equals(pos, 0)){
			newPos = 2.5f;
		}else if(object.Equals(pos, 1)){
			newPos = 0;
		}else{
			newPos = -2.5f;
		}
		
		moveShieldAllowed=true;
		float t = 0;
		while(t<=1){
			t += Time.deltaTime/1;
			float pos_x = Mathf.Lerp(shield.localPosition.x,newPos,Mathf.SmoothStep(0.0f,1.0f,t));
			Vector3 temp_pos2 =shield.localPosition;
			temp_pos2.x=pos_x;
			shield.localPosition = temp_pos2;
			
			if(t >=1 || !moveShieldAllowed){
				moveShieldAllowed=false;
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Stop flag for a running moveShield. Setting it to false ends that coroutine on its next
	/// frame.
	/// </summary>
	public bool moveShieldAllowed =true;
	/// <summary>
	/// Closes the active door if one is open and marks doors closed. Its call to tryNewDoor starts
	/// nothing when the boss is moving or inactive, which is the case for both callers, moveBoss
	/// and pauseBoss.
	/// </summary>
	public virtual void closeDoor (){
		CancelInvoke("tryNewDoor");
		if(!doors_closed && targetDoors[activeDoor].active){
			targetDoors[activeDoor].closeDoor();
			targetDoors[activeDoor].active =true;
			doors_closed=true;
			tryNewDoor();
		}
	}
	/// <summary>
	/// Cancels the door timer and returns every door to its reset state.
	/// </summary>
	public virtual void closeDoors (){
		CancelInvoke("tryNewDoor");
		doors_closed=true;
		for(var i=0; i < targetDoors.Length;i++ ){
			targetDoors[i].resetDoor();
		}
	}
	/// <summary>
	/// Target of the door timer. It starts a new door only while the boss is active and not moving.
	/// </summary>
	public virtual void tryNewDoor (){
		CancelInvoke("tryNewDoor");
		if(bossActive){
			if(currentStep != "moving"){
				CancelInvoke("tryNewDoor");
				StartCoroutine(spawnNewTargetDoor());
			}
		}
	}
	
	public GameObject[] Stars;
	/// <summary>
	/// Applies one hit of 50 and updates the healthbar. At 1250, 1000, 750, 500 and 250, the boss
	/// moves to phases 2 to 6: it stops all timers and coroutines, restarts the script at step 0,
	/// and plays that phase's explosion for 750 points. At 0 or below it kills the boss and plays
	/// the death sequence. Other hits only play a sound and drop a reward.
	/// </summary>
	public virtual System.Collections.IEnumerator damageBoss () {
		health-=50;
		healthbar.fillAmount = health/1500;
		
		shakeManager.Shake(0.3f, 0.2f);
		boss_anim.Play("hit"+Random.Range(1,5));
		bossUI.Play("popBoss", -1, 0);
		bossHit_anim.Play("hit", -1, 0);
		
		// The active door is saved before the phase change, because nextStep can start a new door
		// and change activeDoor in this same frame. The reward still lands in the lane that was
		// hit.
		int temp_id = activeDoor;
		
		if(health == 1250){
			boss_fase = 2;
			fase_step=0;
			cancelBoss();
			nextStep();
			
			faseParticles[0].SetActive(true);
			explosions[0].Play();
			gameController.ggc.increaseScore(750,explosions[0].transform, "score");
			shakeManager.Shake(0.3f, 0.2f);
			gameController.ggc.sc.playSound(30);
		}else if(health == 1000){
			
			boss_fase = 3;
			fase_step=0;
			cancelBoss();
			nextStep();
			
			shakeManager.Shake(0.3f, 0.2f);
			gameController.ggc.sc.playSound(30);
			faseParticles[1].SetActive(true);
			gameController.ggc.increaseScore(750,explosions[1].transform, "score");
			explosions[1].Play();
		

		}else if(health == 750){
			boss_fase = 4;
			fase_step=0;
			cancelBoss();
			nextStep();
			
			
			faseParticles[2].SetActive(true);
			explosions[2].Play();
			
			gameController.ggc.increaseScore(750,explosions[2].transform, "score");
			shakeManager.Shake(0.3f, 0.2f);
			gameController.ggc.sc.playSound(30);
		}else if(health == 500){
			boss_fase = 5;
			fase_step=0;
			cancelBoss();
			nextStep();
			
			faseParticles[3].SetActive(true);
			explosions[3].Play();
			
			gameController.ggc.increaseScore(750,explosions[3].transform, "score");
			gameController.ggc.sc.playSound(30);
			
			shakeManager.Shake(0.3f, 0.2f);
		}else if(health == 250){
			boss_fase = 6;
			fase_step=0;
			cancelBoss();
			nextStep();
			
			faseParticles[4].SetActive(true);
			explosions[4].Play();
			gameController.ggc.increaseScore(750,explosions[4].transform, "score");
			gameController.ggc.sc.playSound(30);
			
			shakeManager.Shake(0.3f, 0.2f);
		}else{
			gameController.ggc.sc.playSound(31);
		}
		
		
		// Plays every explosion 0.1 seconds apart for 750 points each. The last one adds 1500
		// more, then after 0.2 seconds updates the player's UI stats, starts the screenshot and
		// hides the boss.
		if(health <=0){
			killBoss();	
			for(var i=0;i <explosions.Length;i++){
				explosions[i].Play();
				gameController.ggc.increaseScore(750,explosions[i].transform, "score");
				shakeManager.Shake(0.3f, 0.2f);
				if(i >= (explosions.Length -1)){
					gameController.ggc.increaseScore(1500,explosions[i].transform, "score");
					yield return new WaitForSeconds(0.2f);
					gameController.ggc.char_obj.setUIStats();
					StartCoroutine(gameController.ggc.char_obj.takeScreenShot("boss"));
					
					shakeManager.Shake(0.5f, 0.5f);
					StartCoroutine(hideBoss ());
				}
				yield return new WaitForSeconds(0.1f);
			}
		}else{
			
			// A hit that lands on 1250, 750 or 250 drops a star; every other hit tries a random
			// pickup.
			if(health == 1250 || health == 750 || health == 250){
				spawnStar((int)health,temp_id);
			}else{
				spawnPickup(temp_id);
			}
			
			// Opens a new door 0.3 seconds after the hit, unless the boss is moving.
			if(currentStep!="moving"){
				yield return new WaitForSeconds(0.3f);
			tryNewDoor();
			}
		}
	}
	
	
	/// <summary>
	/// Places star 0, 1 or 2 for health 1250, 750 or 250 at spawn point nmb. Any other health value
	/// also uses star 0. The star is moved even if it is already active.
	/// </summary>
	public virtual void spawnStar (int health,int nmb){
		
		int health_star =0;
		if(health == 1250){
			health_star=0;	
		}else if(health == 750){
			health_star=1;	
		}else if(health == 250){
			health_star=2;	
		}
		
		
		Stars[health_star].SetActive(true);
		
		boss_anim["spawn"].time =0;
		boss_anim["spawn"].speed =1;
		boss_anim.CrossFade("spawn");
		
		shakeManager.Shake(0.2f, 0.2f);
		
		Vector3 temp_pos2 =((Transform)Stars[health_star].GetComponent(typeof(Transform))).position;
		temp_pos2.z=obj_spawnpoints[nmb].position.z;
		((Transform)Stars[health_star].GetComponent(typeof(Transform))).position =temp_pos2;
		
		Vector3 temp_pos3 =((Transform)Stars[health_star].GetComponent(typeof(Transform))).position;
		temp_pos3.x=obj_spawnpoints[nmb].position.x;
		((Transform)Stars[health_star].GetComponent(typeof(Transform))).position =temp_pos3;
		
		gameController.ggc.pc.spawnObject(((Transform)Stars[health_star].GetComponent(typeof(Transform))).position);
		gameController.ggc.sc.playSound(28);
		
		cleanObjects();
	}
	
	public GameObject[] pickups;
	/// <summary>
	/// Places one random pickup at spawn point nmb. If that pickup is already active, nothing is
	/// dropped for this hit.
	/// </summary>
	public virtual void spawnPickup (int nmb){
		int rand_pickup = Random.Range(0,pickups.Length);
		
		if(!pickups[rand_pickup].activeSelf){
			pickups[rand_pickup].SetActive(true);
			
			boss_anim["spawn"].time =0;
			boss_anim["spawn"].speed =1;
			boss_anim.CrossFade("spawn");
			
			shakeManager.Shake(0.2f, 0.2f);
			Vector3 temp_pos2 =((Transform)pickups[rand_pickup].GetComponent(typeof(Transform))).position;
			temp_pos2.z=obj_spawnpoints[nmb].position.z;
			((Transform)pickups[rand_pickup].GetComponent(typeof(Transform))).position =temp_pos2;
			
			Vector3 temp_pos3 =((Transform)pickups[rand_pickup].GetComponent(typeof(Transform))).position;
			temp_pos3.x=obj_spawnpoints[nmb].position.x;
			((Transform)pickups[rand_pickup].GetComponent(typeof(Transform))).position =temp_pos3;
			
			gameController.ggc.pc.spawnObject(obj_spawnpoints[nmb].position);
			gameController.ggc.sc.playSound(28);
			cleanObjects();
		}
	}
	/// <summary>
	/// Stops the fight, clears the pools, hides the boss model after 0.25 seconds, and calls
	/// parent.showFinish 0.25 seconds after that.
	/// </summary>
	public virtual System.Collections.IEnumerator hideBoss () {
		bossActive=false;
		resetObjects();
		yield return new WaitForSeconds(0.25f);
		bossObject.SetActive(false);
		yield return new WaitForSeconds(0.25f);
		parent.showFinish();
		

	}
	/// <summary>
	/// Stops pending spawns, doors and all coroutines but leaves bossActive set. damageBoss calls
	/// it just before starting the next phase's script.
	/// </summary>
	public virtual void cancelBoss () {
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		
		StopAllCoroutines();
	}
		/// <summary>
		/// Same as cancelBoss, but also clears bossActive, so later Invoke targets return without
		/// doing anything.
		/// </summary>
		public virtual void killBoss () {
		bossActive=false;
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		
		StopAllCoroutines();
	}
	/// <summary>
	/// Freezes the fight and closes the open door unless the boss is moving. bossActive is cleared
	/// first, so the door request inside closeDoor starts nothing.
	/// </summary>
	public virtual void pauseBoss () {
		bossActive=false;
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor");
		StopAllCoroutines();
		
		if(currentStep!="moving"){
			closeDoor();
		}
	}
		/// <summary>
		/// Clears the arena and resets distance and doors, then resumes the current phase after 3.5
		/// seconds. Phase 3 resumes at step 3, a back move; every other phase starts again from
		/// step 0. bossActive stays false during the wait, so any leftover Invoke chains stay idle.
		/// </summary>
		public virtual System.Collections.IEnumerator resumeBoss () {
			CancelInvoke("spawnCrate");
			CancelInvoke("spawnNewObstacle");
			CancelInvoke("spawnPickup");
			CancelInvoke("tryNewDoor");
			resetObjects();
			
			ridder_anim["idle"].time =0;
			ridder_anim["idle"].speed =0;
			ridder_anim.Play("idle");
			
			lastObject_pos=0;
			distance=20;
			
			if(boss_fase!=3){
				fase_step=0;
			}else{
				fase_step=3;
			}
			
			firstDoor=true;
		yield return new WaitForSeconds(3.5f);
		
		bossActive=true;
		doors_closed=true;
		StartCoroutine(moveShield(1));
		activeDoor=0;
		for(var i=0;i < targetDoors.Length;i++ ){
			targetDoors[i].resetDoor();
		}
			nextStep();
	}
	/// <summary>
	/// Disables pooled objects that are more than cleanDistance behind the player. For example,
	/// player z 50 and object z 46 give 4 &gt; 3, so the object is disabled. Crates and both
	/// obstacle pools are checked only when active; pickups, Stars and spinnen are checked either
	/// way.
	/// </summary>
	public virtual void cleanObjects (){
		var dist = 0f;
		
		//PickUps
		for(var i=0; i <pickups.Length;i++ ){
				dist = player_object.position.z - ((Transform)pickups[i].GetComponent(typeof(Transform))).position.z;
				if(dist > cleanDistance){
					pickups[i].SetActive(false);
				}
		}
		//Crates
		for(var i=0; i <crate_pickups.Length;i++ ){
			if(crate_pickups[i].activeSelf){
				dist = player_object.position.z - ((Transform)crate_pickups[i].GetComponent(typeof(Transform))).position.z;
				if(dist > cleanDistance){
					crate_pickups[i].SetActive(false);
				}
			}
		}
		//Obstacles
		for(var i=0; i <obstacles.Length;i++ ){
			
			if(obstacles[i].activeSelf){
				dist = player_object.position.z - ((Transform)obstacles[i].GetComponent(typeof(Transform))).position.z;
				if(dist > cleanDistance){
					obstacles[i].SetActive(false);
				}
			}
		}
		
		for(var i=0; i <moveObstacles.Length;i++ ){
			if(moveObstacles[i].activeSelf){
				dist = player_object.position.z - ((Transform)moveObstacles[i].GetComponent(typeof(Transform))).position.z;
				if(dist > cleanDistance){
					moveObstacles[i].SetActive(false);
				}
			}
		}
		//heartHealth
		for(var i=0; i <Stars.Length;i++ ){
			dist = player_object.position.z - ((Transform)Stars[i].GetComponent(typeof(Transform))).position.z;
			if(dist > cleanDistance){
				Stars[i].SetActive(false);
				
			}
		}
		
		for(var i=0; i <spinnen.Length;i++ ){
			
			dist = player_object.position.z - ((Transform)spinnen[i].GetComponent(typeof(Transform))).position.z;
			if(dist > cleanDistance){
				spinnen[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Deactivates every pooled prop, kogel included, and resets all doors.
	/// </summary>
	public virtual void resetObjects (){
		kogel.SetActive(false);
		
		for(var i=0; i <targetDoors.Length;i++ ){
			targetDoors[i].resetDoor();

		}
		// Switching each entry off and on again makes Unity run OnDisable and OnEnable on its
		// components.
		for(var i=0; i <standBeelden.Length;i++ ){
			standBeelden[i].SetActive(false);
			standBeelden[i].SetActive(true);
		}
		
		//PickUps
		for(var i=0; i <pickups.Length;i++ ){
			pickups[i].SetActive(false);
		}
		//Crates
		for(var i=0; i <crate_pickups.Length;i++ ){
			crate_pickups[i].SetActive(false);
		}
		//Obstacles
		for(var i=0; i <obstacles.Length;i++ ){
			obstacles[i].SetActive(false);
		}
		//moveObstacles
		for(var i=0; i <moveObstacles.Length;i++ ){
			moveObstacles[i].SetActive(false);
		}
		//heartHealth
		for(var i=0; i <Stars.Length;i++ ){
			Stars[i].SetActive(false);
		}
		
		for(var i=0; i <spinnen.Length;i++ ){
			spinnen[i].SetActive(false);
		}
	}
	
	void Main (){
	}
}
