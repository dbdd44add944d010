/*
 * Runs a three-lane boss fight that keeps the boss a set z-distance ahead of the player and cycles
 * through a scripted list of steps for each phase. resetBoss sets up state and calls nextStep,
 * which cancels every pending Invoke timer and starts the step chosen by boss_fase and fase_step:
 * obstacle spawning, a sneeze spike attack, gun volleys or a move back. Most steps raise fase_step
 * and call nextStep again when they end; the move back instead places and enables
 * moveForward_obj_trigger. damageBoss removes 50 health per hit, switches phase at 750, 500 and
 * 250, and hides the boss at zero. Pooled objects are reused by SetActive and moved into lanes,
 * and timers run through Invoke by method name, so those strings must match the method names.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class hangarBoss : MonoBehaviour
{

	// Boss Fase
	public int boss_fase = 1;
	/// <summary>
	/// Index into the current phase's step table in nextStep; each table's last index sets it back
	/// to 0.
	/// </summary>
	public int fase_step = 0;
	/// <summary>
	/// Seconds between Invoke("spawnNewObstacle") calls; resetBoss sets it to 1, replacing the
	/// inspector value.
	/// </summary>
	public float spawnTimer = 5;

	// Methods
	public bool fight_active;
	/// <summary>
	/// FixedUpdate chases this transform's z, so resetBoss must assign it before any other method
	/// reads it.
	/// </summary>
	public Transform player_object;
	/// <summary>
	/// Z offset ahead of the player that the boss aims for; moveBoss lerps it to 20, 25 or 40.
	/// </summary>
	public float distance = 20;
	/// <summary>
	/// While true, Update turns both guns toward bt_pos each frame.
	/// </summary>
	public bool lookAtPlayer;

	// BlasterTest
	public Transform bt_pos;

	// Spawnpoints
	public Transform[] obj_spawnpoints;
	public Transform[] particleSpawnPoints;	
	public Transform[] bullet_spawnpoints;
	public Transform[] bullet_targets;

	// Obj
	public GameObject[] bullets;		// Prefab: Laser
	/// <summary>
	/// Ring index into bullets; it advances before each use and wraps to 0 at bullets.Length.
	/// </summary>
	public int lid;						// lasers-ID
	/// <summary>
	/// Alternates 0 and 1 so single shots switch between the left and right spawnpoint.
	/// </summary>
	public int tid;						// target-ID

	// Blasters
	public float shoot_timeout;		// how fast shooting
	public Animator blaster_left;	// blasterAnim
	public Animator blaster_right;	// blasterAnim
	public float fire_rate = 0.01f;	// The amount of shots in one second
	/// <summary>
	/// Counted by shootLasers, two per double shot; setupGuns ends the gun step once it reaches
	/// max_bullets.
	/// </summary>
	public int bullets_shot;		// Amount of bullets shot
	public int max_bullets = 12;		// Max amount of allowed shots
	/// <summary>
	/// Seconds setupGuns tracks the live player before freezing the aim point for a volley.
	/// </summary>
	public float delay = 1.5f;		// seconds

	// Delayed shooting after player is within range
	public bool delayed;
	public Transform gun_left;
	public Transform gun_right;

	// Obj_settings
	public float cleanDistance = 3;
	/// <summary>
	/// Progress counter in moveBoss, rounded from 0 to 40, whose values trigger spawns during a
	/// move back.
	/// </summary>
	public int objectDistance;
	/// <summary>
	/// Last objectDistance that spawned something, so one rounded value held over several frames
	/// spawns only once.
	/// </summary>
	public int lastDistance;
	/// <summary>
	/// Z for the next crate or laser obstacle during a move back; it starts at the boss's z and
	/// grows by 4 per spawn.
	/// </summary>
	public float newObjDistance;
	/// <summary>
	/// Z of the most recently spawned object; FixedUpdate and spawnObstacle use it to keep space
	/// between objects.
	/// </summary>
	public float lastObject_pos;

	// Pickups
	public GameObject[] pickups;

	// Crates
	public GameObject[] crate_pickups;

	// Laser Objects
	public GameObject[] obstacles;
	public GameObject[] moveObstacles;
	public GameObject[] spikeObjects;

	// Steps per phase
	public int obstacles_spawned;
	/// <summary>
	/// Obstacles that must spawn before the spikes step advances; set by startObstacleSpawn.
	/// </summary>
	public int max_obstacles;

	// Objects
	public Animator boss_anim;
	public Animator bossHit_anim;
	public Transform moveForward_obj;
	public BoxCollider moveForward_obj_trigger;
	/// <summary>
	/// True until the first door opens after a reset, so spawnNewTargetDoor does not close a door
	/// that was never opened.
	/// </summary>
	public bool firstDoor = true;

	// BossStep
	public string currentStep = "spikes";

	// Targets
	public bossTarget[] targetDoors;
	/// <summary>
	/// Index of the open target door; damageBoss also uses it as the lane for a star or pickup, and
	/// spawnObstacle skips that lane.
	/// </summary>
	public int activeDoor;
	public float doorTimer = 5;

	// UI
	public float health = 1000;
	public UnityEngine.UI.Image healthbar;
	public GameObject[] faseParticles;

	// Explosions
	public ParticleSystem[] explosions;

	//Boss Object
	public GameObject bossObject;
	/// <summary>
	/// Lane index (0 to 2) for crates and laser obstacles during a move back; spawnCrate advances
	/// it after each crate.
	/// </summary>
	public int randomMoveSpawnPos;
	/// <summary>
	/// Snapshot of the player position that lasers aim at, so a volley hits where the player was,
	/// not where the player moves to.
	/// </summary>
	public Transform tempTransform;
	public bossLevelController parent;
	public Animator bossUI; 

	//Sneeze
	public Vector3 target_pos;
	public float smoothTime = 0.3F;
	/// <summary>
	/// SmoothDamp keeps its running speed here between frames, so this value must persist rather
	/// than be reset per call.
	/// </summary>
	private Vector3 velocity = Vector3.zero;
	public ParticleSystem[] spitParticles;

	//Stars
	public GameObject[] Stars;
	/// <summary>
	/// Checked by the Invoke targets and several coroutines before they start new work; pauseBoss
	/// and hideBoss clear it to stop the loops.
	/// </summary>
	public bool bossActive;

	// Doors
	public bool doors_closed;

	// Exhausts
	public ParticleSystem[] uitlaten;

	//Update
	public virtual void Update()
	{
		// Each gun's target is flattened to the gun's own height, so the gun turns only around the
		// vertical axis; a Slerp factor of 25 * deltaTime is about 0.42 at 60 fps, so the gun
		// closes roughly 42% of the gap each frame.
		if (lookAtPlayer == true){
			// Gun_left
			Vector3 relativePos = bt_pos.position;
			relativePos.y = gun_left.position.y;
			Quaternion rotation = Quaternion.LookRotation(relativePos  - gun_left.position);
			gun_left.rotation = Quaternion.Slerp(gun_left.rotation, rotation, 25 * Time.deltaTime);
			
			// Gun_right
			relativePos = bt_pos.position;
			relativePos.y = gun_right.position.y;
			rotation = Quaternion.LookRotation(relativePos  - gun_right.position);
			gun_right.rotation = Quaternion.Slerp(gun_right.rotation, rotation, 25 * Time.deltaTime); 
		}
	}

	/// <summary>
	/// Restarts the fight from phase 1 step 0: it pulls shared references from gameController.ggc,
	/// resets counters, clears every pool and pending timer, and then calls nextStep, which starts
	/// obstacle spawning with a limit of 8.
	/// </summary>
	public virtual void resetBoss(){
		player_object = gameController.ggc.char_obj.playerStrafeObject;
		fight_active = true;
		healthbar = gameController.ggc.healthbar;
		bossUI = (Animator)gameController.ggc.ui.bossUI.GetComponent(typeof(Animator));
		obstacles_spawned = 0;
		max_obstacles = 5;
		lastObject_pos = 0;
		boss_fase = 1;
		fase_step = 0;
		spawnTimer = 1;
		// Places the boss 20 ahead of the player at once, so SmoothDamp does not slide it over
		// from an old position.
		transform.position = new Vector3(transform.position.x, transform.position.y, player_object.position.z + 20);
		distance = 20;
		health = 1000;	
		bossActive = true;
		gameController.ggc.ui.boss1 = this;
		firstDoor = true;

		// Fases
		healthbar.fillAmount = health / 1000;
		bossUI.Play("defaultBoss", -1, 0);
		moveForward_obj_trigger.enabled = false;
		bossObject.SetActive(true);
		faseParticles[0].SetActive(false);
		faseParticles[1].SetActive(false);
		faseParticles[2].SetActive(false);

		// Clears objects left from an earlier run before new spawns begin.
		resetObjects();

		// Stops timers from an earlier run so that two spawn chains cannot run at once after the
		// restart.
		CancelInvoke("retryGuns");
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke ("tryNewDoor");

		nextStep();
     }

	/*------------------------------------------------------------------------------------------------------------   
	 * Methods
	 * ------------------------------------------------------------------------------------------------------------*/
	public virtual void FixedUpdate(){
		// The target z is player z plus distance, pushed 6 further if it lies within 5 of the last
		// spawned object; for example, player 100, distance 20 and lastObject_pos 117 give 115 <=
		// 117, so the target becomes 126.
		if (fight_active == true){
			target_pos = transform.position;
			target_pos.z = player_object.position.z + distance;
			
			// Change distance so boss is take in which lane they spawn the laser
			if (target_pos.z - 5 <= lastObject_pos)
				target_pos.z += 6;

            // While the player is being pushed back the boss holds its place and does not follow.
            if(!gameController.ggc.char_obj.pushback)
                transform.position = Vector3.SmoothDamp(transform.position, target_pos, ref velocity, smoothTime);

		}
	}

	/// <summary>
	/// Coroutine that moves the boss by changing distance rather than its position; FixedUpdate
	/// does the actual motion. It runs on unscaled time, so time scale does not slow it, and
	/// SmoothStep eases the start and the end.
	/// </summary>
	public virtual IEnumerator moveBoss(string type, float seconds){
		
		// Get boss position;
		float newDistance = 20;
		// The lerp starts from the distance at call time, so a move that interrupts another
		// continues from wherever that one had reached.
		float tempDistance = distance;
		CancelInvoke("tryNewDoor");
		currentStep = "moving";
		// currentStep is set before closeDoor, so the tryNewDoor inside closeDoor does not open a
		// new door during the move.
		closeDoor();
		StartCoroutine (showUitlaat());

		lastDistance = 0;
		objectDistance = 40;
		boss_anim.Play("spawn");
		shakeManager.Shake(0.3f, 0.2f);
		// Objects spawned during a move back start at the boss's current z and then space out by
		// 4.
		newObjDistance = transform.position.z;

		// Set randomMoveSpawnPos
		if (type == "forward" || type == "reset") {
			newDistance = 20;
		} else if (type == "sneeze"){
			newDistance = 25;
		} else {
			// A move back picks one random lane where its laser pillars and crates start.
			randomMoveSpawnPos = Random.Range(0, 3);
			newDistance = 40;
		}

        float t = 0.0f;
		while (t <= 1.0f) {
			// t can pass 1 on the last frame; Lerp clamps, so distance ends exactly at
			// newDistance.
			t += Time.unscaledDeltaTime/seconds;
			distance = Mathf.Lerp(tempDistance,newDistance, Mathf.SmoothStep(0.0f, 1.0f, t));
			// objectDistance climbs 0 to 40 in step with t; with seconds 1.5 it passes each whole
			// number about every 0.0375 s, so several frames can round to one value.
			objectDistance = (int)Mathf.Round(Mathf.Lerp(0, 40, t));
			
			// Laser pillars spawn at 4, 12, 20 and 28 and crates at 8, 16 and 24. Because
			// spawnCrate moves randomMoveSpawnPos on by one lane, each pillar shares a lane with
			// the crate after it; with starting lane 2 the lanes run 2, 2, 0, 0, 1, 1, 2.
			if (type == "back"){
				// Spawn Laser pillars
				if (objectDistance == 4 || objectDistance == 12 || objectDistance == 20 || objectDistance == 28){
					if (lastDistance != objectDistance){
						lastDistance = objectDistance;
						StartCoroutine(spawnLaserObstacle());
					}
				}
				
				// Spawn Crate Pickups
				if (objectDistance == 8 || objectDistance == 16 || objectDistance == 24){
					if (lastDistance != objectDistance){
						lastDistance = objectDistance;
						StartCoroutine(spawnCrate());
					}
				}
			}
			
			// On the last step, or during pushback, the loop waits one extra frame.
			if (t >= 1 || gameController.ggc.char_obj.pushback == true){
				yield return null;
			}
			yield return null;
		}
		
		StartCoroutine (showUitlaat());

		// Move foward object so player will trigger and start next step
		if (type == "back"){
			float newZ = transform.position.z - 10;
			Vector3 temp = moveForward_obj.position;
			temp.z = newZ;
			moveForward_obj.position = temp;
			moveForward_obj_trigger.enabled = true;	
		}
		else if (type == "forward") {
			fase_step += 1;
			nextStep();
		}
	}

	/// <summary>
	/// Plays a timed sneeze: the boss eases to distance 25 over 0.5 s, spikes appear about 1.05 s
	/// later, and after 1 more second moveBoss("forward") returns it to 20 and advances fase_step.
	/// When bossActive is false, nothing runs and the step does not advance.
	/// </summary>
	public virtual IEnumerator sneezeAttack(int type){
		CancelInvoke("tryNewDoor");
		if (bossActive == true){
			currentStep = "sneeze";
			closeDoor();
			StartCoroutine (showUitlaat());
			StartCoroutine(moveBoss("sneeze", 0.5f));
			shakeManager.Shake(0.2f, 0.15f);
			gameController.ggc.sc.playSound(29);
			boss_anim.Play("sneeze", -1, 0);
			yield return new WaitForSeconds(0.9f);
			gameController.ggc.sc.playSound(27);
			shakeManager.Shake(0.4f, 0.2f);
			yield return new WaitForSeconds(0.15f);
			StartCoroutine (showUitlaat());

			// 1 means one spike, 2 means two and any other value means three.
			if (type == 1)
				spawnSpikeTyre("single");
			else if (type == 2)
				spawnSpikeTyre("double");
			else
				spawnSpikeTyre("triple");

			yield return new WaitForSeconds(1);
			StartCoroutine(moveBoss("forward", 0.5f));
		}
	}

	/// <summary>
	/// Places pooled spike objects in lanes: z is the lane spawnpoint z plus 2, y is 0.74 and x is
	/// the lane x, and then resetPushTyre resets the object. Single uses spikeObjects[0], double
	/// uses [1] and [2], and triple uses [3] to [5], so the array needs six entries, with three
	/// spawnpoints and spit particles.
	/// </summary>
	public virtual void spawnSpikeTyre(string type){
		if (type == "single"){
			int rndSpawnPos = Random.Range(0, 3);
			spitParticles[rndSpawnPos].Play();
			// Spawn
			spikeObjects[0].SetActive(true);
			((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[rndSpawnPos].position.z+2);
			((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[rndSpawnPos].position.x, ((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[0].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[0].GetComponent(typeof(spikeTyre))).resetPushTyre();
		} else if (type == "double"){
			// Double leaves one lane free: a draw of 0 fills lanes 0 and 2, a 1 fills 1 and 2, and
			// a 2 fills 0 and 1.
			int rndSpawnPos = Random.Range(0, 3);
			int rndSpawnPos2 = 0;
			int rndSpawnPos3 = 2;
			if (rndSpawnPos == 1){
				rndSpawnPos2 = 1;
				rndSpawnPos3 = 2;
			} else if (rndSpawnPos == 2){
				rndSpawnPos2 = 0;
				rndSpawnPos3 = 1;
			}
			spitParticles[rndSpawnPos2].Play();
			// Spawn
			spikeObjects[1].SetActive(true);
			((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[rndSpawnPos2].position.z+2);
			((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[rndSpawnPos2].position.x, ((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[1].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[1].GetComponent(typeof(spikeTyre))).resetPushTyre();
			spitParticles[rndSpawnPos3].Play();
			// Spawn
			spikeObjects[2].SetActive(true);
			((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[rndSpawnPos3].position.z+2);
			((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[rndSpawnPos3].position.x, ((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[2].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[2].GetComponent(typeof(spikeTyre))).resetPushTyre();
			cleanObjects();
		} else if (type == "triple"){
			spitParticles[0].Play();
			// Spawn 1
			spikeObjects[3].SetActive(true);
			((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[0].position.z+2);
			((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[0].position.x, ((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[3].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[3].GetComponent(typeof(spikeTyre))).resetPushTyre();
			spitParticles[1].Play();
			// Spawn 2
			spikeObjects[4].SetActive(true);
			((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[1].position.z+2);
			((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[1].position.x, ((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[4].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[4].GetComponent(typeof(spikeTyre))).resetPushTyre();
			spitParticles[2].Play();
			// Spawn 3
			spikeObjects[5].SetActive(true);
			((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.x, ((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[2].position.z+2);
			((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position = new Vector3(((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.x, 0.74f, ((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.z);
			((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[2].position.x, ((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.y, ((Transform)spikeObjects[5].GetComponent(typeof(Transform))).position.z);
			((spikeTyre)spikeObjects[5].GetComponent(typeof(spikeTyre))).resetPushTyre();
		}

		// Records lane 0's z as the last object, so FixedUpdate keeps the boss clear of the new
		// spikes.
		lastObject_pos = obj_spawnpoints[0].position.z;
		cleanObjects();
	}

	public virtual void tryNewSpike(string type){
		spawnSpikeTyre(type);
	}

	/// <summary>
	/// Aims at the live player for delay seconds, copies the player's position into tempTransform,
	/// waits 0.5 s, and fires two lasers at that frozen point, three times. The gun step ends once
	/// bullets_shot reaches max_bullets; startGuns(6) ends after one full pass (6 shots), while
	/// startGuns(10) needs two passes (12 shots). If the boss is at z 30 or less, or during
	/// pushback, nothing fires and the pass is retried after 1 s.
	/// </summary>
	public virtual IEnumerator setupGuns(){
		if (bossActive == true){
			// Guns fire only when the boss's z is above 30 and the player is not being pushed
			// back.
			if (transform.position.z > 30 && !gameController.ggc.char_obj.pushback){
				// Shoot to player
				bt_pos = player_object;
				delayed = true;

				// Let boss look to player
				lookAtPlayer = true;

				yield return new WaitForSeconds(delay);
				tempTransform.position = player_object.position;
				bt_pos = tempTransform;
				yield return new WaitForSeconds(0.5f);
				shootLasers(tempTransform, 2);
				bt_pos = player_object;
				yield return new WaitForSeconds(delay);
				tempTransform.position = player_object.position;
				bt_pos = tempTransform;
				yield return new WaitForSeconds(0.5f);
				shootLasers(tempTransform, 2);

				bt_pos = player_object;
				yield return new WaitForSeconds(delay);
				tempTransform.position = player_object.position;
				bt_pos = tempTransform;
				yield return new WaitForSeconds(0.5f);
				shootLasers(tempTransform, 2);
				bt_pos = player_object;
			}
			
			if (bullets_shot >= max_bullets){

				// Loop again
				lookAtPlayer = false;
				// Ends the gun step: it stops the obstacle chain that startGuns began and moves to
				// the next step.
				fase_step += 1;
				CancelInvoke("spawnNewObstacle");
				nextStep();
			}  else 
				Invoke("retryGuns", 1);
		}
	}

	/// <summary>
	/// Cancels any queued retry before starting a new pass, so only one setupGuns loop is pending
	/// at a time.
	/// </summary>
	public virtual void retryGuns(){
		if (bossActive == true) {
			CancelInvoke("retryGuns");
			StartCoroutine(setupGuns());
		}
	}

	/// <summary>
	/// An amount of 1 fires from one side, switching sides through tid; any other amount fires from
	/// both sides using two consecutive pool slots. For example, with 4 bullets and lid 3, a double
	/// shot uses slots 0 and 1.
	/// </summary>
	public virtual void shootLasers(Transform target, int amount){
		if (amount == 1){
			lid++;
			if (lid >= bullets.Length)
				lid = 0;
			
			// Clearing the trail keeps a reused laser from drawing a streak from its old position.
			if (tid == 0){
				bullets[lid].SetActive(true);
				((TrailRenderer)bullets[lid].GetComponent(typeof(TrailRenderer))).Clear();
				((enemyLaserController)bullets[lid].GetComponent(typeof(enemyLaserController))).spawnLaser(bullet_spawnpoints[0], target);
				blaster_left.Play("flashEnemy");
				tid = 1;
			} else {
				bullets[lid].SetActive(true);
				((TrailRenderer)bullets[lid].GetComponent(typeof(TrailRenderer))).Clear();
				((enemyLaserController)bullets[lid].GetComponent(typeof(enemyLaserController))).spawnLaser(bullet_spawnpoints[1], target);
				blaster_right.Play("flashEnemy");
				tid = 0;
			}
			bullets_shot+=1;	
			gameController.ggc.sc.playSound(0);
			shakeManager.Shake(0.05f, 0.05f);
		} else {
			lid++;
			if (lid >= bullets.Length)
				lid = 0;
			
			// Spawn left
			blaster_left.Play("flashEnemy");
			blaster_right.Play("flashEnemy");
			bullets[lid].SetActive(true);
			((TrailRenderer)bullets[lid].GetComponent(typeof(TrailRenderer))).Clear();
			((enemyLaserController)bullets[lid].GetComponent(typeof(enemyLaserController))).spawnLaser(bullet_spawnpoints[0], target);
			gameController.ggc.sc.playSound(0);
			
			// Spawn right
			lid++;
			if (lid >= bullets.Length)
				lid = 0;
			
			bullets[lid].SetActive(true);
			((TrailRenderer)bullets[lid].GetComponent(typeof(TrailRenderer))).Clear();
			((enemyLaserController)bullets[lid].GetComponent(typeof(enemyLaserController))).spawnLaser(bullet_spawnpoints[1], target);
			shakeManager.Shake(0.05f, 0.05f);
			gameController.ggc.sc.playSound(0);
			bullets_shot+=2;
		}
	}

	/// <summary>
	/// Tries to put one obstacle in a random lane; on any failed check it reschedules itself after
	/// spawnTimer or retries on the next frame.
	/// </summary>
	public virtual IEnumerator spawnObstacle(){
		int rndSpawnPos = Random.Range(0, 3);

		// Check if player is within view
		if (!gameController.ggc.char_obj.pushback && transform.position.z > 30) {
			// The pool index range grows by phase: 10, 20 or 30 entries; any other phase uses the
			// whole array, and the guns step caps it at 20. Phase 3 therefore needs at least 30
			// obstacles.
			int max = obstacles.Length;
			if (boss_fase == 1)
				max = 10;
			else if (boss_fase == 2)
				max = 20;
			else if (boss_fase == 3)
				max = 30;
			
			if (currentStep == "guns")
				max = 20;
			
			int rnd = Random.Range(0, max);
			// Stops any queued laser-obstacle spawn, so only the regular obstacle spawns run in
			// this step.
			CancelInvoke("spawnLaserObstacle");

			// Check if there is allready an object in the lane
			if (obj_spawnpoints[rndSpawnPos].position.z - lastObject_pos >= 4) {
				// A pooled obstacle that is already in use, or the lane with the open door, causes
				// a retry on the next frame with a new random pick.
				if (obstacles [rnd].activeSelf == false && rndSpawnPos != activeDoor) {

					// Play spawn anim
					if (boss_anim.GetCurrentAnimatorStateInfo(0).nameHash == -178524345)
						boss_anim.Play("spawn", -1, 0);
					StartCoroutine(showUitlaat());
					shakeManager.Shake(0.1f, 0.1f);
					((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position = new Vector3(((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position.x, ((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[rndSpawnPos].position.z);
					((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[rndSpawnPos].position.x, ((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position.y, ((Transform)obstacles[rnd].GetComponent(typeof(Transform))).position.z);
					obstacles[rnd].SetActive(true);
					lastObject_pos = obj_spawnpoints[rndSpawnPos].position.z;
					gameController.ggc.pc.spawnObject(obj_spawnpoints[rndSpawnPos].position);
					gameController.ggc.sc.playSound(28);
					
					// Only middle-lane obstacles from index 25 up get a random path;
					// Random.Range(0, 4) yields 0 to 3, so one of the first four types is chosen.
					if (rndSpawnPos == 1 && rnd >= 25){
						int rndAnim = Random.Range(0, 4);

						if (rndAnim == 0)
							((animController)obstacles[rnd].GetComponent(typeof(animController))).type = "spawn_big";
						else if (rndAnim == 1)
							((animController)obstacles[rnd].GetComponent(typeof(animController))).type = "spawn_big_loop";
						else if (rndAnim == 2)
							((animController)obstacles[rnd].GetComponent(typeof(animController))).type = "spawn_right";
						else if (rndAnim == 3)
							((animController)obstacles[rnd].GetComponent(typeof(animController))).type = "spawn_left";
						else 
							((animController)obstacles[rnd].GetComponent(typeof(animController))).type = "spawn_small";
						((animController)obstacles[rnd].GetComponent(typeof(animController))).resetAnim();
					}
					
					// Clean Old Objects
					cleanObjects();
					
					// Add spawned objects and check if spikeTyre
					obstacles_spawned+=1;
					// In the spikes step the step advances 0.5 s after the limit is reached; in
					// the guns step obstacles keep spawning until setupGuns cancels the chain.
					if (obstacles_spawned >= max_obstacles && currentStep == "spikes") {
						yield return new WaitForSeconds(0.5f);

						fase_step += 1;
						nextStep();
					} else {
						Invoke("spawnNewObstacle", spawnTimer);
					}
				} else {
					yield return null;
					tryNewObstacle("default");
				}
			} else {
				Invoke("spawnNewObstacle", spawnTimer);
			}
		} else {
			Invoke("spawnNewObstacle", spawnTimer);
		}
	}

	/// <summary>
	/// Spawns a random inactive laser obstacle at newObjDistance in lane randomMoveSpawnPos after
	/// 0.25 s, then moves newObjDistance on by 4 so the next object is spaced out. When the pick is
	/// already active, it tries again with a new random pick on the next frame.
	/// </summary>
	public virtual IEnumerator spawnLaserObstacle(){
		int rnd = Random.Range(0, moveObstacles.Length);

		// Check if there is allready an object in the lane
		if (moveObstacles [rnd].activeSelf == false) {

			// Play spawn anim
			yield return new WaitForSeconds(0.25f);
			boss_anim.Play("spawn", -1, 0);
			StartCoroutine(showUitlaat());
			((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position = new Vector3(((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position.x, ((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position.y, newObjDistance);
			((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[randomMoveSpawnPos].position.x, ((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position.y, ((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position.z);
			moveObstacles[rnd].SetActive(true);
			gameController.ggc.pc.spawnObject(((Transform)moveObstacles[rnd].GetComponent(typeof(Transform))).position);		
			gameController.ggc.sc.playSound(28);
			lastObject_pos = newObjDistance;
			shakeManager.Shake(0.1f, 0.1f);
			newObjDistance+=4;
			
			// Set random path apcle
			if (randomMoveSpawnPos == 1){
				int rndAnim = Random.Range(0, 4);
				if (rndAnim == 0)
					((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_big";
				else if (rndAnim == 1)
					((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_big_loop";
				else if (rndAnim == 2)
					((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_right";
				else if (rndAnim == 3)
					((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_left";
				else 
					((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_small";
				((animController)moveObstacles[rnd].GetComponent(typeof(animController))).resetAnim();
			} else {
				((animController)moveObstacles[rnd].GetComponent(typeof(animController))).type = "spawn_small";
				((animController)moveObstacles[rnd].GetComponent(typeof(animController))).resetAnim();
			}

			// Clean Old Objects
			cleanObjects();
		} else {
			yield return null;
			tryNewObstacle("laser");			
		}
	}

	/// <summary>
	/// "default" starts spawnObstacle; any other string starts spawnLaserObstacle.
	/// </summary>
	public virtual void tryNewObstacle(string type){
		if (bossActive == true)
			if (type == "default"){
				StartCoroutine(spawnObstacle());
			} else {
				StartCoroutine(spawnLaserObstacle());
			}
	}

	/// <summary>
	/// Invoke target for the obstacle chain; it cancels other queued calls so only one chain is
	/// pending.
	/// </summary>
	public virtual void spawnNewObstacle(){
		if (bossActive == true) {
			CancelInvoke("spawnNewObstacle");
			StartCoroutine(spawnObstacle());
		}
	}

	/// <summary>
	/// Cancels all six timer chains first, so nothing from the previous step fires into the new
	/// one, and then starts the step for boss_fase and fase_step. Each table's last index sets
	/// fase_step to 0 and calls this method again. For example, phase 1 runs spikes (8), then a
	/// move back, then index 2 sets it back to spikes.
	/// </summary>
	public virtual void nextStep(){
		CancelInvoke("retryGuns");
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke("tryNewDoor"); // Target doors

		if (boss_fase == 1) {
			if (fase_step == 0){
				// Spike FASE
				startObstacleSpawn(8);
			} else if (fase_step == 1){
				// Move back
				StartCoroutine(moveBoss("back", 1.5f));
			} else if (fase_step == 2){
				// Reset FASE
				fase_step = 0;
				// The recursive call starts step 0 at once.
				nextStep();
			}
		} else if (boss_fase == 2){
			if (fase_step == 0){
				// Spike FASE
				startObstacleSpawn(8);
			} else if (fase_step == 1){
				// Sneeze -> 1 spike
				StartCoroutine(sneezeAttack(1));
			} else if (fase_step == 2){
				// Move back
				StartCoroutine(moveBoss("back", 1.5f));
			} else if (fase_step == 3){
				// Sneeze -> 2 spikes
				StartCoroutine(sneezeAttack(2));
			} else if (fase_step == 4){
				// Reset FASE
				fase_step = 0;
				nextStep();
			}
		} else if (boss_fase == 3){
			if (fase_step == 0){
				// Sneeze -> 2 spikes
				StartCoroutine(sneezeAttack(2));
			} else if (fase_step == 1){
				// Lazer Focus
				startGuns(6);
			} else if (fase_step == 2){
				// Move back
				StartCoroutine(moveBoss("back", 1.5f));
			} else if (fase_step == 3){
				// Spike FASE
				startObstacleSpawn(10);
			} else if (fase_step == 4){
				// Sneeze -> 2 spikes
				StartCoroutine(sneezeAttack(2));
			} else if (fase_step == 5){
				// Lazer Focus
				startGuns(6);
			} else if (fase_step == 6){
				// Move back
				StartCoroutine(moveBoss("back", 1.5f));
			} else if (fase_step == 7){
				// Reset FASE
				fase_step = 0;
				nextStep();
			}
		}else if (boss_fase == 4){
			if (fase_step == 0){
				// Lazer Focus
				startGuns(10);
			} else if (fase_step == 1){
				// Sneeze -> 2 spikes
				StartCoroutine(sneezeAttack(2));
			} else if (fase_step == 2){
				// Spike FASE
				startObstacleSpawn(12);
			} else if (fase_step == 3){
				// Sneeze -> 3 spikes
				StartCoroutine(sneezeAttack(3));
			} else if (fase_step == 4){
				// Lazer Focus
				startGuns(8);
			} else if (fase_step == 5){
				// Move back
				StartCoroutine(moveBoss("back", 1.5f));
			} else if (fase_step == 6){
				// Sneeze -> 3 spikes
				StartCoroutine(sneezeAttack(3));
			} else if (fase_step == 7){
				// Sneeze -> 2 spikes
				StartCoroutine(sneezeAttack(2));
			} else if (fase_step == 8){
				// Spike FASE
				startObstacleSpawn(12);
			} else if (fase_step == 9){
				// Reset FASE
				fase_step = 0;
				nextStep();
			}
		}
	}

	/// <summary>
	/// Starts a gun step that also opens a target door and schedules obstacles, so gunfire and
	/// obstacles overlap; spawnObstacle caps its pool range at 20 while currentStep is "guns".
	/// </summary>
	public virtual void startGuns(int max){
		bullets_shot = 0;
		obstacles_spawned = 0;
		max_bullets = max;
		currentStep = "guns";
		// Marking the doors closed makes spawnNewTargetDoor open a door without first closing the
		// previous one.
		doors_closed = true;
		StartCoroutine(spawnNewTargetDoor());
		shoot_timeout = 1;
		delay = 1.5f;

		Invoke("spawnNewObstacle", spawnTimer);
		delayed = false;
		StartCoroutine(setupGuns());
	}

	/// <summary>
	/// Resets counters and starts the door cycle and the obstacle chain; spawnObstacle advances the
	/// step after max obstacles.
	/// </summary>
	public virtual void startObstacleSpawn(int max){
		bullets_shot = 0;
		obstacles_spawned = 0;
		max_obstacles = max;
		currentStep = "spikes";
		doors_closed = true;
		StartCoroutine(spawnNewTargetDoor());
		Invoke("spawnNewObstacle", spawnTimer);
	}

	/// <summary>
	/// nmb is a lane index; when the random pickup is already active, nothing spawns.
	/// </summary>
	public virtual void spawnPickup(int nmb){
		int rnd = Random.Range(0, pickups.Length);
		if (pickups[rnd].activeSelf == false){
			pickups[rnd].SetActive(true);
			StartCoroutine (showUitlaat());
			shakeManager.Shake(0.2f, 0.2f);
			((Transform)pickups[rnd].GetComponent(typeof(Transform))).position = new Vector3(((Transform)pickups[rnd].GetComponent(typeof(Transform))).position.x, ((Transform)pickups[rnd].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[nmb].position.z);
			((Transform)pickups[rnd].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[nmb].position.x, ((Transform)pickups[rnd].GetComponent(typeof(Transform))).position.y, ((Transform)pickups[rnd].GetComponent(typeof(Transform))).position.z);
			gameController.ggc.pc.spawnObject(obj_spawnpoints[nmb].position);
			gameController.ggc.sc.playSound(28);
			cleanObjects();
		}
	}

	/// <summary>
	/// The health parameter hides the field: 750 picks star 0, 500 picks star 1, 250 picks star 2,
	/// and any other value picks star 0.
	/// </summary>
	public virtual void spawnStar(int health, int nmb){
		int rnd = 0;

		if (health == 750)
			rnd = 0;
		if (health == 500)
			rnd = 1;
		if (health == 250)
			rnd = 2;

		// Play spawn anim
		StartCoroutine (showUitlaat());
		boss_anim.Play("spawn", -1, 0);
		shakeManager.Shake(0.2f, 0.2f);
		((Transform)Stars[rnd].GetComponent(typeof(Transform))).position = new Vector3(((Transform)Stars[rnd].GetComponent(typeof(Transform))).position.x, ((Transform)Stars[rnd].GetComponent(typeof(Transform))).position.y, obj_spawnpoints[nmb].position.z);
		((Transform)Stars[rnd].GetComponent(typeof(Transform))).position = new Vector3(obj_spawnpoints[nmb].position.x, ((Transform)Stars[rnd].GetComponent(typeof(Transform))).position.y, ((Transform)Stars[rnd].GetComponent(typeof(Transform))).position.z);
		Stars[rnd].SetActive(true);
		gameController.ggc.pc.spawnObject(obj_spawnpoints[nmb].position);
		gameController.ggc.sc.playSound(28);
		cleanObjects();
	}

	/// <summary>
	/// Spawns a random inactive crate at newObjDistance in lane randomMoveSpawnPos after 0.25 s,
	/// then moves the lane on by one (0, 1, 2, 0) and the z by 4. An active pick retries on the
	/// next frame.
	/// </summary>
	public virtual IEnumerator spawnCrate(){
		int rnd = Random.Range(0, crate_pickups.Length);
		if (crate_pickups [rnd].activeSelf == false) {
			yield return new WaitForSeconds (0.25f);

			StartCoroutine (showUitlaat());
			boss_anim.Play("spawn", -1, 0);
			shakeManager.Shake(0.1f, 0.1f);
			crate_pickups [rnd].SetActive (true);
			((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position = new Vector3 (((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position.x, ((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position.y, newObjDistance);
			((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position = new Vector3 (obj_spawnpoints [randomMoveSpawnPos].position.x, ((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position.y, ((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position.z);
			gameController.ggc.pc.spawnObject(((Transform)crate_pickups [rnd].GetComponent (typeof(Transform))).position);
			gameController.ggc.sc.playSound(28);
			randomMoveSpawnPos += 1;
			if (randomMoveSpawnPos > 2)
				randomMoveSpawnPos = 0;
			lastObject_pos = newObjDistance;
			newObjDistance += 4;

			cleanObjects ();
		} else {
			yield return null;
			tryNewCrate();
		}
	}

	public virtual void tryNewCrate(){
		StartCoroutine(spawnCrate());
	}

	/// <summary>
	/// dist is player z minus object z, so positive means behind the player; with cleanDistance 3
	/// and a player at z 100, an object at 96 (dist 4) is deactivated and one at 98 stays.
	/// </summary>
	public virtual void cleanObjects(){

		// Clean Pickups
		float dist;
		dist = 0;
		
		for (int i = 0; i < pickups.Length; i++){
			dist = player_object.position.z-((Transform)pickups[i].GetComponent(typeof(Transform))).position.z;
			if (dist > cleanDistance)
				pickups[i].SetActive(false);
		}

		for (int i = 0; i < crate_pickups.Length; i++)
			if (crate_pickups[i].activeSelf){
				dist = player_object.position.z-((Transform)crate_pickups[i].GetComponent(typeof(Transform))).position.z;
				if (dist > cleanDistance)
					crate_pickups[i].SetActive(false);
			}

		// Clean Obstacles
		for (int i = 0; i < obstacles.Length; i++)
			if (obstacles[i].activeSelf){
				dist = player_object.position.z-((Transform)obstacles[i].GetComponent(typeof(Transform))).position.z;
				if (dist > cleanDistance)
					obstacles[i].SetActive(false);
			}

		for (int i = 0; i < moveObstacles.Length; i++)
			if (moveObstacles[i].activeSelf){
				dist = player_object.position.z-((Transform)moveObstacles[i].GetComponent(typeof(Transform))).position.z;
				if (dist > cleanDistance)
					moveObstacles[i].SetActive(false);
			}

		for (int i = 0; i < spikeObjects.Length; i++){
			dist = player_object.position.z-((Transform)spikeObjects[i].GetComponent(typeof(Transform))).position.z;
			if (dist > cleanDistance)
				spikeObjects[i].SetActive(false);
		}

		for (int i = 0; i < Stars.Length; i++){
			dist = player_object.position.z-((Transform)Stars[i].GetComponent(typeof(Transform))).position.z;
			if (dist > cleanDistance)
				Stars[i].SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates every pooled object; hideBoss and resumeBoss call it before anything spawns
	/// again.
	/// </summary>
	public virtual void resetObjects(){
		for (int i = 0; i < pickups.Length; i++)
			pickups[i].SetActive(false);
		
		for (int i = 0; i < crate_pickups.Length; i++)
			crate_pickups[i].SetActive(false);
		
		for (int i = 0; i < obstacles.Length; i++)
			obstacles[i].SetActive(false);
		
		for (int i = 0; i < moveObstacles.Length; i++)
			moveObstacles[i].SetActive(false);

		for (int i = 0; i < Stars.Length; i++)
			Stars[i].SetActive(false);

		for (int i = 0; i < spikeObjects.Length; i++)
			spikeObjects[i].SetActive(false);
	}

	/// <summary>
	/// Applies one hit: 50 damage, bar and hit effects, a phase change at 750, 500 or 250, and,
	/// while health stays above zero, a reward in the lane of the door that was hit and then a new
	/// door.
	/// </summary>
	public virtual IEnumerator damageBoss(){
		// Events
		health-=50;
		healthbar.fillAmount = health/1000;

		shakeManager.Shake(0.3f, 0.2f);
		bossHit_anim.Play("hit", -1, 0);	// Flash BossHit
		bossUI.Play("popBoss", -1, 0);	// Pop HealthBar
		// Hit animations are "hit1" to "hit4", because the integer Random.Range excludes 5; a
		// sneeze keeps its own animation.
		if (currentStep != "sneeze")
			boss_anim.Play("hit" + Random.Range(1,5), -1, 0);	// Do boss Hit

		// Remember the active door
		int tempActiveDoor = activeDoor;

		// Next phase at every quarter of health
		if (health == 750){
			boss_fase = 2;
			fase_step = 0;
			// Here killBoss only cancels timers before nextStep restarts the new phase at step 0.
			killBoss();
			nextStep();
			faseParticles[0].SetActive(true);
			explosions[0].Play();
			shakeManager.Shake(0.3f, 0.2f);
			gameController.ggc.sc.playSound(30);
		} else if (health == 500){
			boss_fase = 3;
			fase_step = 0;
			killBoss();
			nextStep();
			shakeManager.Shake(0.3f, 0.2f);
			faseParticles[1].SetActive(true);
			explosions[1].Play();
			gameController.ggc.sc.playSound(30);
		} else if (health == 250){
			boss_fase = 4;
			fase_step = 0;
			killBoss();
			nextStep();
			faseParticles[2].SetActive(true);
			explosions[2].Play();
			shakeManager.Shake(0.3f, 0.2f);
			gameController.ggc.sc.playSound(30);
		} else {
			gameController.ggc.sc.playSound(31);
		}
		
		
		// KILL BOSS
		if (health <= 0){
			// On death, each explosion plays 0.1 s apart and adds 750 score; the last one adds
			// another 1500 and then hides the boss.
			killBoss();
			
			// KILL EXPLOSIONS
			for (int i = 0; i < explosions.Length; i++){
				explosions[i].Play();	
				gameController.ggc.increaseScore(750, explosions[i].transform, "score");
				gameController.ggc.sc.playSound(11);
				shakeManager.Shake(0.3f, 0.2f);
				if (i >= explosions.Length-1){
					gameController.ggc.increaseScore(1500, explosions[i].transform, "score");
					gameController.ggc.sc.playSound(30);
					yield return new WaitForSeconds(0.2f);					
					gameController.ggc.char_obj.setUIStats();
					StartCoroutine(gameController.ggc.char_obj.takeScreenShot("boss"));
					shakeManager.Shake(0.5f, 0.5f);
					StartCoroutine(hideBoss());
				}
				yield return new WaitForSeconds(0.1f);
			}
		} else {
			// Spawn stars or pickups for health and explosions
			if (health == 750 || health == 500 || health == 250){
				spawnStar((int)health, tempActiveDoor);
			} else {
				spawnPickup(tempActiveDoor);
			}

			// A new door opens only during steps that use doors.
			if (currentStep == "spikes" || currentStep == "guns"){
				yield return new WaitForSeconds(0.3f);
				tryNewDoor();
			}
		}
	}

	/*------------------------------------------------------------------------------------------------------------   
	 * Boss killed
	 * ------------------------------------------------------------------------------------------------------------*/
	public virtual IEnumerator hideBoss(){
		bossActive = false;

		// Reset Objects (SoundEffect Invoken)
		resetObjects();
		yield return new WaitForSeconds(0.125f);
		
		bossObject.SetActive(false);
		yield return new WaitForSeconds(0.25f);

		parent.showFinish();
	}

	/// <summary>
	/// Cancels only the Invoke timers; running coroutines continue.
	/// </summary>
	public virtual void killBoss(){
		CancelInvoke("retryGuns");
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke ("tryNewDoor"); // Target doors
	}

	/*------------------------------------------------------------------------------------------------------------   
	 * Boss when game is paused
	 * ------------------------------------------------------------------------------------------------------------*/
	public virtual void pauseBoss(){
		// Make bossActive false;
		bossActive = false;
		// Stops every coroutine of this component, including moves and gun passes partway through,
		// so resumeBoss must rebuild the step state.
		StopAllCoroutines();
		
		CancelInvoke("retryGuns");
		CancelInvoke("spawnCrate");
		CancelInvoke("spawnLaserObstacle");
		CancelInvoke("spawnNewObstacle");
		CancelInvoke("spawnPickup");
		CancelInvoke ("tryNewDoor");
		
		// Close doors
		if (currentStep == "spikes" || currentStep == "guns"){
			closeDoor();
		}
	}
	
	/// <summary>
	/// Rebuilds the fight after a pause: it clears the pools, sets phase 3 back to step 3 (its
	/// spikes step) and every other phase to step 0, and restarts after 3.5 s of scaled time.
	/// </summary>
	public virtual IEnumerator resumeBoss(){
		// Reset Objects (SoundEffect Invoken)
		resetObjects();
		
		// Reset Fase
		lastObject_pos = 0;
		distance = 20;
		if (boss_fase != 3)
			fase_step = 0;
		else
			fase_step = 3;
		
		// Reset Trigger
		moveForward_obj_trigger.enabled = false;
		yield return new WaitForSeconds(3.5f);
		
		// Resume step;
		bossActive = true;
		doors_closed = true;
		// With doors_closed true, spawnNewTargetDoor opens a door without closing the door at
		// index 5.
		activeDoor = 5;
		nextStep();
	}

	/*------------------------------------------------------------------------------------------------------------   
	 * Methods for targets
	 * ------------------------------------------------------------------------------------------------------------*/
	public virtual IEnumerator spawnNewTargetDoor(){
		int rnd = Random.Range(0, targetDoors.Length);
		
		// Check if player is within view
		if (transform.position.z > 30) {
			// Drawing the already open door retries at once through tryNewDoor, which only
			// proceeds during the spikes or guns steps.
			if (rnd != activeDoor) {
				if (!doors_closed && targetDoors[activeDoor].active == true && firstDoor == false){
					targetDoors[activeDoor].closeDoor();
					yield return new WaitForSeconds(0.5f);
				}
				
				// Open Door
				targetDoors[rnd].spawnTarget();
				gameController.ggc.sc.playSound(32);
				doors_closed = false;
				activeDoor = rnd;
				firstDoor = false;
				Invoke("tryNewDoor", doorTimer);
			} else {
				// Try new door
				tryNewDoor();
			}
		} else {
			// Try new door
			Invoke("tryNewDoor", doorTimer);
		}
	}

	/// <summary>
	/// Closes the open door and marks the doors closed. The tryNewDoor call then opens a new door
	/// only during the spikes or guns steps, so moveBoss and sneezeAttack set currentStep first to
	/// keep doors shut.
	/// </summary>
	public virtual void closeDoor(){
		CancelInvoke("tryNewDoor");
		if (!doors_closed && targetDoors[activeDoor].active == true) {
			targetDoors[activeDoor].closeDoor();
			targetDoors[activeDoor].active = true;
			doors_closed = true;
			tryNewDoor();
		}
	}

	/// <summary>
	/// Cancels the queued switch before starting a new one, so only one door cycle runs at a time.
	/// </summary>
	public virtual void tryNewDoor(){
		if (bossActive == true)
			if (currentStep == "spikes" || currentStep == "guns") {
				CancelInvoke("tryNewDoor");
				StartCoroutine(spawnNewTargetDoor());
			}
	}

	/*------------------------------------------------------------------------------------------------------------   
	 * Misc methods
	 * ------------------------------------------------------------------------------------------------------------*/
	public virtual IEnumerator showUitlaat(){
		int tempID = 0;
		for(int i = 0; i < uitlaten.Length; i++) {
			tempID += 1;
			uitlaten[i].Play();
			
			// Only turn on every 2
			if (tempID == 2){
				yield return new WaitForSeconds(0.25f);
				tempID = 0;
			}
		}
	}
}
