using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

//##########################
//## CHARACTER CONTROLLER ##
//##########################
//This controls the player character by handling movement, jetpack, shooting, energy, touch controls, collisions etc
[System.Serializable]
public class charController : MonoBehaviour {
public Transform cameraObject;		//Camera object - we need this because we zoom in and out depending on player speed
public float camera_distance = 5; //default distance that camera needs to be away from player
public Transform playerObject;		//To move characters forwards we move "playerObject" (which holds the collider), then adjust "playerStrafeObject" for left / right movement
public Transform playerStrafeObject;	//To move character left / right we move "playerStrafeObject" instead of "playerObject" seperately from the forwards/backwards movement
public float ss_timer = 0.1f;			//How long do we wait after passing the end of level before we take the screenshot? Needed to get around problem of audio and other objects interfering
public float ss_complete_timer = 0.18f;			//How long do we wait after passing the end of level before we take the screenshot on LEVEL COMPLETION? Needed to get around problem of audio and other objects interfering


public float steerDamping = 3.0f;		//When player moves left or right, the "lookTarget" object moves and the player follows it (which is why he wiggles around). The "steerDamping" variable adjusts how quickly the players returns to the original position
public float strafeSpeed = 0.01f;		//"strafeSpeed" is the core variable that determines how quickly we want to move left and right
public float maxStrafeSpeed = 0.1f;	//"maxStrafeSpeed" is used for more precise control via a controller, so that the player doesn't swipe at maxStrafeSpeed and suddenly swerve to one side
public float limitX = 5;		//"limitX" limits how far player can move left or right
public Transform lookTarget; 			//This is the object the player looks at when moving left or right
public Transform moveTarget; 			//This is the object that the player moves towards (start / end). If the object is perfectly in line with the player object, the player stands still
public Transform startTarget; 			//When resetting or restarting, the moveTarget is set to the object that is to be found at the end of the track on the "start" position
public Transform startEndlessTarget; 	//When resetting or restarting, the moveTarget is set to the object that is to be found in the endless track on the "start" position
public bool resetLook;				//On the mobile version we move the finger left right to move the character. When the player stops touching the screen, we have to tell the script to reset the position of "lookTarget" - we check"resetLook" in FixedUpdate()
public bool isGrounded = true; 		//Determines whether the jetpack should start





public float slideSpeed = 5; 			//How hard we push the player forward when sliding
public float movementSpeed = 1; 		//Actual movement speed, it then gets added to "turboSpeed"









public float turboSpeed = 0; 			//If we pick up a turbo, this is added onto "movementSpeed"
public float thrust;					//Current upward thrust of the jetpack

public float gas = 0.01f; 				//How fast should the jetpack reach its maximum speed
public float jetpack_height = 0; 		//How high can the player lift
public float jetpack_limit = 4; 		//No matter how high the player lifts, this should be the maximum
public bool jetpack; 				//Is the jetpack active?
public bool jetpack_ready = true; 	//Can we activate the jetpack? We ALWAYS check for this!
public float jetpack_speed = 0.05f; 	//How fast should the jetpack be?
public float jpCost = 50; 				//The cost of using jetpack per time frame

public Transform charJetPack;			//The object that holds the jetpack effects	
public Animator char_anim;				//The character animator, handles all character animations like running, jumping etc
public Animator char_hit_anim;			//A more specific animator for when the player gets hit. We have to use two animators since Custom Mecanim is limited to only one animation at a time
public Rigidbody char_jump;			//The rigidbody that moves the playerObject. We ALWAYS use rigidbody.MovePosition() to interpolate movement from one point in the world to the next



public bool pushback;				//Is player being pushed back?
public Animator energyAnim;			//Character animations for the energy bar. Also contains state indicators used for game events
public float energy = 1; 			//Energy ranges from 0-1, with 1 being 100% and 0 being 0%
public float energy_drain = 0.01f;		//How drain does the energy drain by default?
public Image energybar; 				//The energybar sprite
public float health = 1; 			//Health is handled through EnergyAnim states. If the player collides with something and enters the "hit" state, health is reduced
public Image healthbar;				//Health bar sprite
//##########################
//###### INPUT VARIABLES ###
public bool gameActive; 			//If gameActive is true, the player is playing the level. For instance energy will drain slowly and objects will be detected
public bool touchLeft; 			//On mobile we simultaneously swipe left and right. The player may only move to the most recent side
public bool touchRight;
public bool shooting; 				//Is player currently shooting? Note, the missiles are objects contained in a list. When "shooting" is true, the script moves to the next missile and sends it on its way until "LastMissile" is reached
public GameObject[] lasers; 			//The laser object pool
public int lid; 						//Laser ID. Each time we press shoot, a new laser is taken from the pool and fired (and it cycles)
//##########################
public tutController tut; 			//The tutorial phone
public gameController gc;				//Handles saving and loading of game data as well as all UI animations

public ParticleSystem impact_particle;		//Impact explosion when an enemy touches the player
public ParticleSystem land_particle;			//Smoke puff spawns when we land on the ground


public bool flawless = true;						//Did we go through the level without getting hit?
public Animator vignette; 							//Red screen effect, activated for instance when player gets hit
public Image[] btns;							//All the buttons we use to control the player
public Sprite[] btnSprites;					//Contains the normal and pressed sprites for the buttons

public float armor = 0;								//Not fully implemented yet. Works but noting uses armor yet
public float damage = 0.2f;							//How much damage should we deal when the player collides with something?
public RaycastHit hit;							//We use a raycast to shoot down at the floor to determine the distance, useful for when the player activates jetpack
public float distanceToGround;					//Shows us the distance between the player and the floor. Usefull when activating jetpack
public float controller_sensitivity = 0.1f; 	//Allows for more precise control when using a gamepad

public bool sliding;
public ParticleSystem spark_particles;		//Can only be activated when sliding. Gives us the spark trail effect
public float slideCost = 0.075f;
public int shoot_int; 						//This is used to by special weapons to determine which object should be accessed next
public Transform[] shoot_launch;				//There's multiple ways in which we shoot lasers (one two three four at a time) and each tranform holds an object that determines where the laser should spawn and fly towards
public int shoot_type = 1; 					//Determines which laser type is used. Each type has a different animation and laser velocity. For instance laser shooting one by one, or three at a time etc
public Animator[] blaster_muzzles; 			//When does the muzzle flash go off? Depends on the weapon type
public ParticleSystem[] canonParticles;		//Each cannon has its own unique particle flash when firing
public float shoot_timeout; 					//How long before we can shoot again?
public float base_shoot_timeout = 1; 			//What is the base timeout? How we will modify it depends on shoot_type

public ParticleSystem mg_particle;			//Each shot from our machinegun has a flash
public Animation mg_anim;						//Machinegun rotates around a barrel
public Animation left_arm;					//Rocket launchers have two barrels that fire alternately
public Animation right_arm;					//Same as left_arm, just a different barrel
//##############################################
public int jp_length; 						//Jetpack particle length (How many particle effects do we want to run at the same time)
public ParticleSystem[] jetpack_particles; 	//Holds all the jetpack particles that should run when we press the jetpack button
public float controller_axis;					//Used on mobile and controller to determine how far to left or right the joystick is.
public bool allowMove = true;				//We drive and strafe at the same time, but we can disable driving. I had the idea to use a swipe up and down to make the player slow down or speed up
public Transform midpoint;					//We use this to check on what side of the character the collision happens. We use this to determine if we should push back or forth when spiked tyre is coliding with the player
public Animator joyStick_obj;					//On mobile, joyStick_Obj contains an animator which includes a spawn and hide animation to show the joystick when player presses the screen
public Transform joyStick_pos;				//The transform of the base joystick container
public float startPos;						//On mobile, store the starting x position to determine how far left or right the joystick should move
public float moveSensitivity = 1; 			//This goes from 0-1, how quickly the character moves left or right when touching the screen
public float maxTurboSpeed = 10; 				//Our current movement speed is added onto the turbo speed. The following variable shows us the maximum movement speed. You can disable it via code for levels that are a bit too easy
public bool game_finished;					//Are we done with the level? Meaning we passed the end trigger
public bool charPaused;					//When it comes time to stat the robot, he connects to the base via a wifi connection
public Transform tempTarget;					//When in pause mode, we temporarily set moveTarget to the base, so once we resume this is where we should go back to
public bool controls_blocked;				//Temporarily blocks all controls, used for instance when the player starts the level or when pausing via the wifi object and returning to the level
public Transform moving_platform;				//If we are grounded, but we want to move over a platform, this is where we store that object and we add it to MovePosition
public bool platform;						//Are we moving over a platform?
public Transform load_target;					//We move the player to two different locations in world - the release area and the main menu. This contains the position of the main menu
public GameObject mh;						//Contains mobileHandler script
public GameObject crashCam;					//In charUI (UI canvas) we use a separate 3D camera to show the player destroyed and spinning around and another one that just shows the player off in all its glory upon completing a level
public Texture2D media_image;					//Takes an image of the player spinning around after being destroyed
public RenderTexture charDeath;				//Holds the camera rendertexture for the dead robot
public RenderTexture uiRobot;					//Contains the render captured by the camera that shows the player destroyed and spinning around
public RenderTexture uiCrate;					//Contains the render captured by the camera that shows the player off in all its glory upon completing a level
public Text type_label;						//We change this value depending on what state the game is in - finshed, boss, play, failed etc
public GameObject score_obj;					//Contains score text value
public Text score_label;						//Displays score
public GameObject crash_logo_obj;				//The crash logo in endless
public GameObject score_logo_obj;				//The crate logo throughout the rest of the game
public GameObject crashUI;					//UI objects for when the player crashes
public RectTransform[] label_sizes;			//We change the size of the text container depending on how many letters the are in the text
//##############################################
public ParticleSystem chargeParticle;			//we want to flash the battery icon when colliding since the energy is still charging
public Vector3 safeZone;						//Use the safeZone as a return position
//Speed trail
public TrailRenderer speedTrail;
//##############################################

public void Start () {
// Every pooled laser starts inactive; shootLaser activates them one at a time.
for(int i=0; i < lasers.Length; i++){
	lasers[i].SetActive(false);
}
}

public void Update () {
// Below half time scale nothing here runs: no input, no energy drain, and no shoot cooldown.
if(Time.timeScale <= 0.5f) return;

// Counts down 9 units per second, so a timeout of 1 allows a shot about every 0.11 s. It is forced
// to exactly 0 because shootLaser fires only when shoot_timeout == 0.
if(shoot_timeout > 0) shoot_timeout -= 9 * Time.deltaTime; else shoot_timeout = 0;

if(gameActive == true){
if(shooting == true) shootLaser();
if(Input.GetKeyDown(KeyCode.X)) shootLaser();
if(Input.GetKeyUp(KeyCode.X)) stopShooting();

if(Input.GetKeyUp(KeyCode.UpArrow)) cancelJet();
if(Input.GetKey(KeyCode.UpArrow)) startJump();

if(Input.GetKeyUp(KeyCode.DownArrow)) startSlide();
if(Input.GetKeyUp(KeyCode.RightArrow)) moveRight(false);
if(Input.GetKeyUp(KeyCode.LeftArrow)) moveLeft(false);

if(!charPaused && !platform){
// Drain is scaled by 60 * deltaTime, so energy_drain is the loss per frame at 60 fps. The default
// 0.01 removes 0.6 energy per second.
energy -= energy_drain * 60 * Time.deltaTime;
energybar.fillAmount = energy;
if(Time.timeScale >= 1){
if(energy > 0 && gc.currentLevel > 1) energyAnim.SetFloat( "energy", energy );}
// killGame runs stopChar before its first yield, clearing gameActive, so the next frame does not
// start it again. Tutorial world levels instead get 1 energy back.
if(energy <= 0 && !game_finished) StartCoroutine(killGame());
}

}
}

//Called when player presses slide button or key
public void startSlide(){
if(pushback == false && isGrounded == true && sliding == false && gameActive == true)
{
if(charPaused == true || platform == true)resumeChar("slide");
if(turboSpeed > 0)StartCoroutine(disableSpeedTrail());
gc.sc.playSound(9);
btns[1].sprite = btnSprites[1];
jetpack_ready = false;
sliding = true;
char_anim.CrossFade("slide",0.1f);
adjustEnergy(-slideCost);
resetLook = true;
spark_particles.Play();
// VelocityChange ignores mass. The push is slideSpeed along the facing direction plus slideSpeed
// on world z.
char_jump.AddForce(slideSpeed*playerObject.forward + new Vector3(0, 0, slideSpeed),ForceMode.VelocityChange);

energyAnim.SetFloat( "energy", energy );
// The slide ends in two steps: controls and sparks return after 0.5 s, running resumes after
// another 0.5 s.
StartCoroutine(resetSliding());
}

}

//When sliding we need to wait for player to get out of sliding state
public IEnumerator resetSliding(){
yield return new WaitForSeconds(0.5f);
btns[1].sprite = btnSprites[0];
jetpack_ready = true;
spark_particles.Stop();
yield return new WaitForSeconds(0.5f);
if(gameActive == true){StartCoroutine(gc.sc.playRun());energyAnim.SetFloat( "energy", energy );}
else {if(energy > 0)char_anim.CrossFade("cheer", 0.2f);gc.sc.stopRun();}
// Velocity is zeroed only when no pushback or turbo is running, so those keep their own motion.
if(pushback == false && turboSpeed <= 0)
char_jump.velocity = new Vector3(0,0,0);

sliding = false;

if(turboSpeed > 0 && gameActive == true) StartCoroutine(enableSpeedTrail());
}

//Deactivate jetpack
public void cancelJet(){
if(jetpack==true){
btns[0].sprite = btnSprites[0];
// Only the first jp_length particles are used, so jp_length must not exceed
// jetpack_particles.Length.
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}StartCoroutine(gc.sc.stopJetPack());
char_anim.CrossFade("land", 0.2f);
jetpack = false;
char_jump.useGravity = true;
}
}

//Shoot a laser
public void shootLaser(){
btns[2].sprite = btnSprites[1];
// Setting shooting makes Update call shootLaser every frame while held; shoot_timeout alone sets
// the fire rate.
if(shooting == false && gameActive == true)shooting = true;

if(shoot_timeout == 0 && sliding == false && gameActive == true && pushback == false){

shoot_timeout = base_shoot_timeout;
// lid is advanced before use and wraps at the pool size. The first shot after Start uses index 1,
// e.g. with 3 lasers the order is 1, 2, 0, 1.
lid++;
if(lid >= lasers.Length)
lid = 0;

if(shoot_type == 1){
lasers[lid].SetActive(true);
// A reused laser keeps its old trail points, so they are cleared before respawning to avoid a
// streak from its last position.
lasers[lid].GetComponent<TrailRenderer>().Clear();
blaster_muzzles[0].Play("flash",-1,0);
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[0].position);
shakeManager.Shake(0.025f, 0.1f);}

else if(shoot_type == 2){
// shoot_int alternates 0 and 1 to fire the right and left barrels in turn.
if(shoot_int == 0){
right_arm.Play("shoot");lasers[lid].SetActive(true);
lasers[lid].GetComponent<TrailRenderer>().Clear();
blaster_muzzles[0].Play("flash");
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[0].position);

shoot_int = 1;
}

else{
left_arm["shoot"].speed = 2;
left_arm.Play("shoot");
lasers[lid].SetActive(true);
lasers[lid].GetComponent<TrailRenderer>().Clear();
blaster_muzzles[1].Play("flash");
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[1].position);
shoot_int = 0;}

shakeManager.Shake(0.05f, 0.1f);}


else if(shoot_type == 3){
lasers[lid].SetActive(true);
lasers[lid].GetComponent<TrailRenderer>().Clear();
blaster_muzzles[0].Play("flash",-1,0);
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[0].position);
shakeManager.Shake(0.05f, 0.1f);
if(isGrounded == true && sliding == false && gameActive == true && charPaused == false)
char_anim.Play("shoot",-1, 0.0f);}

else if(shoot_type == 4){
// shoot_int cycles 0..3 here, so canonParticles, blaster_muzzles and shoot_launch each need at
// least 4 entries.
canonParticles[shoot_int].Play();

blaster_muzzles[shoot_int].Play("shoot",-1, 0.0f);
lasers[lid].SetActive(true);
lasers[lid].GetComponent<TrailRenderer>().Clear();
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[shoot_int].position);
shoot_int++;
if(shoot_int>=4)shoot_int = 0;
shakeManager.Shake(0.075f, 0.1f);}



else if(shoot_type == 5){
mg_particle.Play();
if(!mg_anim.IsPlaying("shoot"))
mg_anim.CrossFade("shoot");


if(isGrounded == true && sliding == false && gameActive == true && charPaused == false)
char_anim.Play("shoot",-1, 0.0f);

blaster_muzzles[0].Play("shoot",-1, 0.0f);
lasers[lid].SetActive(true);
lasers[lid].GetComponent<TrailRenderer>().Clear();
// shoot_int cycles 0..4 here, so shoot_launch needs at least 5 entries.
lasers[lid].GetComponent<laserController>().spawnLaser(shoot_launch[shoot_int].position);
shoot_int++;
if(shoot_int>=5)shoot_int = 0;
shakeManager.Shake(0.035f, 0.1f);}

}

}

//Stop shooting
public void stopShooting(){
btns[2].sprite = btnSprites[0];
shooting = false;
if(shoot_type == 5){mg_particle.Stop();mg_anim.CrossFade("stop");}
}

//Activate jetpack
public void startJump(){
if(pushback == false && jetpack==false && jetpack_ready == true && gameActive == true){
if(charPaused == true || platform == true)resumeChar("jet");
btns[0].sprite = btnSprites[1];

// Starting in midair resets thrust and height so the climb ramps up again from zero.
if(isGrounded == false){
thrust = 0;
jetpack_height = 0;
}
if(jetpack_height < 0)jetpack_height = 0;
for(int i=0; i<jp_length;i++){jetpack_particles[i].Play();}
char_anim.CrossFade("jump", 0.1f);
gc.sc.stopRun();
jetpack = true;
// Gravity is off while the jetpack lifts charJetPack directly.
char_jump.useGravity = false;
isGrounded = false;
StartCoroutine(gc.sc.startJetPack());

}
}

//Land robot when jetpack is done
public void landRobot(){
if(isGrounded == false){
jetpack_height = 0;
gc.sc.playSound(8);
isGrounded = true;
btns[0].sprite = btnSprites[0];
energyAnim.SetFloat( "energy", energy );
}
}

//Move robot to the right
public void moveRight(bool active){
if(controls_blocked == false){
touchRight = active;

if(active == true)
btns[3].sprite = btnSprites[3]; else btns[3].sprite = btnSprites[2];

if(charPaused == true || platform == true)resumeChar("move");
if(active == false){resetLook = true;}}}

//Move robot to the left
public void moveLeft(bool active){
if(controls_blocked == false){
touchLeft = active;

if(active == true)
btns[4].sprite = btnSprites[3]; else btns[4].sprite = btnSprites[2];

if(charPaused == true || platform == true)resumeChar("move");
if(active == false){resetLook = true;}
}}

//Supposed to contains ALL movement commands in the entire game. We call rigidbody.MovePosition to apply movements from one point to the next. Speed depends on where the character is placed on the track
public void FixedUpdate () {

if(gameActive == true){
//##################
//Horizontal movement

if(Input.GetKey(KeyCode.RightArrow)) moveRight(true);
if(Input.GetKey(KeyCode.LeftArrow)) moveLeft(true);

if(touchLeft == true && pushback == false)
{if(charPaused == true)resumeChar("move");
Vector3 strafePos = playerStrafeObject.localPosition;
strafePos.x -= strafeSpeed;
playerStrafeObject.localPosition = strafePos;
// The limit test uses lookTarget's world x while the offset is applied in local space. If
// lookTarget was on the other side, it jumps to the strafe position first so the body turns toward
// the new side at once, then leads by twice strafeSpeed.
if(lookTarget.position.x > -limitX){
Vector3 lookPos = lookTarget.localPosition;
if(lookPos.x > playerStrafeObject.localPosition.x)
lookPos.x = playerStrafeObject.localPosition.x;
lookPos.x -= strafeSpeed * 2;
lookTarget.localPosition = lookPos;}
}

if(touchRight == true && pushback == false)
{if(charPaused == true)resumeChar("move");
Vector3 strafePos = playerStrafeObject.localPosition;
strafePos.x += strafeSpeed;
playerStrafeObject.localPosition = strafePos;
// Mirror of the left branch: lookTarget is pulled up to the strafe position if behind it, then
// leads by twice strafeSpeed.
if(lookTarget.position.x < limitX){
Vector3 lookPos = lookTarget.localPosition;
if(lookPos.x < playerStrafeObject.localPosition.x)
lookPos.x = playerStrafeObject.localPosition.x;
lookPos.x += strafeSpeed * 2;
lookTarget.localPosition = lookPos;}
}

// Recentres lookTarget on the character so the Slerp below eases the body back to facing forward.
if(resetLook == true){Vector3 lookPos = lookTarget.localPosition;lookPos.x = playerStrafeObject.localPosition.x;lookTarget.localPosition = lookPos;resetLook = false;}
//##################
Vector3 target = lookTarget.position - playerStrafeObject.position;
// Height is dropped so the rotation is yaw only, with no pitch when jumping.
target.y = 0; 
    Quaternion rotation = Quaternion.LookRotation(target);
       // Turns a fraction deltaTime * steerDamping per step, e.g. 0.02 * 3 = 6% of the remaining
       // angle.
       playerStrafeObject.rotation = Quaternion.Slerp(playerStrafeObject.rotation, rotation, Time.deltaTime * steerDamping);
       //##################  
   if(pushback == false){
//##################



//Jetpack thrust
if(jetpack==true && jetpack_ready == true){
if(charJetPack.position.y < (jetpack_limit - 0.1f)){
	thrust += gas;
	if(thrust >= jetpack_speed)thrust = jetpack_speed;
	Vector3 jetPos = charJetPack.position;
	jetPos.y += thrust;
	charJetPack.position = jetPos;
	// Height grows by the full jetpack_speed even while thrust is still ramping, so the "jp"
	// animation parameter can lead the actual lift.
	jetpack_height += jetpack_speed;
}
else{
	Vector3 jetPos = charJetPack.position;
	jetPos.y = jetpack_limit;
	charJetPack.position = jetPos;
	jetpack_height = jetpack_limit;
}
// Energy cost per fixed step is thrust/jpCost. At full thrust with the defaults that is 0.05/50 =
// 0.001, or 0.05 per second at 50 steps per second.
energy -= (thrust / jpCost);
energybar.fillAmount = energy;
if(Time.timeScale >= 1){
if(energy > 0 && gc.currentLevel > 1) energyAnim.SetFloat( "energy", energy );}
}

//Default behaviour (can't launch higher) AND reset jetpack if lower than 'Player Object'
else{
if(jetpack_height > 0){

// Height falls twice as fast as it rose while the jetpack position drops at 1.5 times speed.
// landRobot fires only once height reaches 0.
jetpack_height -= jetpack_speed * 2;
Vector3 jetPos = charJetPack.position;
jetPos.y -= (jetpack_speed * 1.5f);
charJetPack.position = jetPos;
if(jetpack_height < 0)jetpack_height = 0;}

else{
landRobot();
}
}

if(charPaused == false){
// Movement is along z only, and the normalized direction is +1, -1 or zero. That is why a
// moveTarget level with the player makes him stand still.
Vector3 dir = new Vector3(0.0f, 0.0f, moveTarget.position.z - playerObject.position.z).normalized;
// Speed is movementSpeed + turboSpeed units per second.
char_jump.MovePosition(playerObject.position + dir * (movementSpeed + turboSpeed) * Time.deltaTime);
}


//If on moving platform, make sure we move accordingly. We still need to move but now on spot
if(platform == true){
float x = moving_platform.position.x;
float y = playerObject.position.y;

float z = (moving_platform.position.z);
Vector3 pos = new Vector3(x, y, z);
char_jump.MovePosition(pos);

// Strafe and look targets are set to the platform's x so no steering rotation builds up while
// carried.
Vector3 strafeWorldPos = playerStrafeObject.position;
strafeWorldPos.x = pos.x;
playerStrafeObject.position = strafeWorldPos;
Vector3 lookWorldPos = lookTarget.position;
lookWorldPos.x = pos.x;
lookTarget.position = lookWorldPos;}
}

//Load robot back to jetpack original position OR allow player to stay in the air
else{
// During pushback the jetpack sinks until height drops below zero, then the robot lands.
if(jetpack_height >=0){
jetpack_height -= jetpack_speed * 1.5f;
Vector3 jetPos = charJetPack.position;
jetPos.y -= jetpack_speed;
charJetPack.position = jetPos;
}

else{
landRobot();
}
}
//Customw Mecanim animation parameter. Goes from 0-1 depending on jetpack height
char_anim.SetFloat("jp", jetpack_height ); 

}

//Make sure the camera follows the character along the z axis
Vector3 camPos = cameraObject.position;
// The camera follows z only, camera_distance behind the player.
camPos.z = playerObject.position.z - camera_distance;
cameraObject.position = camPos;
}

//Add or remove energy
public void adjustEnergy(float amount){
energy += amount;
energyAnim.SetFloat( "energy", energy );		
// The pickup sound is chosen by exact float equality, so only values of exactly 0.1 and 0.25 get
// their sounds.
if(amount == 0.1f)gc.sc.playSound(3);	
else if(amount == 0.25f)gc.sc.playSound(4);
if(energy > 1)
energy = 1;
}

//Adjust health and jump to health animation - This uses an animator, if you add any more states then change it to code
public void adjustHealth(float amount, string direction){
energyAnim.Play("popHit");
// Armor is subtracted from each hit. With armor 0, an amount of 1 empties a full bar.
energy -= (amount - armor);
energybar.fillAmount = energy;
energyAnim.SetFloat( "energy", energy );
if(energy > 1)
energy = 1;
gc.pg.resetMissionStatus();
// The hit reaction only plays if the player survives; a death is picked up by Update's energy
// check.
if(energy > 0)StartCoroutine(playerHit(direction));
}

//Push player down
public void pushDown(){
char_jump.useGravity = true;
char_jump.AddForce(new Vector3(0,-7.5f,0),ForceMode.Impulse);
}

public void pushForward(){
CancelInvoke("lowerSpeed");
turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
char_jump.useGravity = true;
isGrounded = true;
char_jump.AddForce(new Vector3(0, 0, 20),ForceMode.Impulse);
jetpack_ready = true;

}

//We push the robot back by applying negative force on z axis
public IEnumerator pushBack(){
CancelInvoke("lowerSpeed");
turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
jetpack_ready = false;
pushback = true;
char_jump.useGravity = true;
isGrounded = true;
char_jump.AddForce(new Vector3(0, 0, -35),ForceMode.Impulse);

yield return new WaitForSeconds(0.6f);

pushback = false;
char_jump.velocity = new Vector3(0,0,0);
jetpack_ready = true;
}
//When the player collides with something and gets hit
public IEnumerator playerHit(string dir){
char_jump.useGravity = true;
gc.sc.playSound(2);
if(jetpack == true)
{if(dir == "back")char_jump.AddForce(new Vector3(0,-15,20),ForceMode.Impulse);
else
char_jump.AddForce(new Vector3(0,-15,-35),ForceMode.Impulse);}

else {
if(dir == "back")char_jump.AddForce(new Vector3(0,0,20),ForceMode.Impulse);
else
char_jump.AddForce(new Vector3(0,0,-35),ForceMode.Impulse);}

flawless = false;
//INITIAL PUSH BACK
if(pushback == false){
gc.damagePos = playerStrafeObject.position.z;
char_hit_anim.Play("hit");
gc.sc.stopRun();

vignette.Play("hit");
CancelInvoke("lowerSpeed");
turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
jetpack_ready = false;
pushback = true;
if(jetpack == true){jetpack = false;StartCoroutine(gc.sc.stopJetPack());}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}
char_jump.useGravity = true;
char_anim.Play("hit");
isGrounded = true;

chargeEnergy();
yield return new WaitForSeconds(0.7f);

pushback = false;
StartCoroutine(gc.sc.playRun());
char_jump.velocity = new Vector3(0,0,0);
jetpack_ready = true;

}
}

//Here we reset all basic variables when the player presses the restart or next button
public void startGame(){

energy = 1;
StartCoroutine(disableSpeedTrail());
energybar.fillAmount = energy;

energyAnim.SetFloat( "energy", energy );
jetpack_ready = true;
char_jump.useGravity = true;
game_finished = false;
// A "world" game starts toward startTarget; any other type uses startEndlessTarget.
if(gc.gameType == "world") moveTarget = startTarget;
else moveTarget = startEndlessTarget;
gameActive = true;
char_anim.CrossFade("run", 0.1f);
StartCoroutine(gc.sc.playRun());
}

//Just set the variables needed, don't reset moveTarget or gameActive. Moving on from a basic stop to an active state
public void resumeGame(){
energy = 1;
energybar.fillAmount = energy;
energyAnim.SetFloat( "energy", energy );
jetpack_ready = true;
char_jump.useGravity = true;
gameActive = true;
char_anim.CrossFade("run", 0.1f);
StartCoroutine(gc.sc.playRun());
}

public void OnCollisionEnter (Collision other)
{
string tag = other.collider.tag;
string other_name = other.gameObject.name;
// Only the first contact point decides the side: ahead of midpoint counts as "front", behind it as
// "back".
float col_pos = other.contacts[0].point.z;
//Using the collider tag
if(tag == "enemy" || tag == "bat" || tag == "spin" || tag == "bullet"){
	if(pushback == false){ 
	shakeManager.Shake(0.3f, 0.3f);
	impact_particle.Play();	
	if(col_pos > midpoint.position.z){
	
	// These tags and object names always deal a fixed 0.28; everything else deals damage.
	if(tag == "bullet" || other_name == "spike_tyre" || tag == "spin" || other_name == "Mol" || other_name == "Worm_2" || other_name == "Kogel" || other_name == "Spookje" || other_name == "Bot")
	adjustHealth(0.28f,"front");
	else
	adjustHealth(damage,"front");}
	
	else{
	
	if(tag == "bullet" || other_name == "spike_tyre" || tag == "spin" || other_name == "Mol" || other_name == "Worm_2" || other_name == "Kogel" || other_name == "Spookje" || other_name == "Bot")
	adjustHealth(0.28f,"back");
	else
	adjustHealth(damage,"back");}
	
	
	
	//Spiked tyre
	if(other_name == "spike_tyre"){
	shakeManager.Shake(0.3f, 0.3f);
	other.gameObject.GetComponent<tyreHealth>().hitTyre(105);chargeEnergy();}


	
	else if(other_name == "Kogel"){other.gameObject.SetActive(false);if(energy > 0)gameController.ggc.pc.spawnExplosion(other.gameObject.transform.position);}
	
	//Blast through
	else if(other_name == "Steen"){shakeManager.Shake(0.3f, 0.3f);other.gameObject.SetActive(false);impact_particle.Play();
	gameController.ggc.pc.spawnRockExplodeBig(other.gameObject.transform.position);
	}
	
	if(energy <= 0){gc.mh.SendMessage("trackEvent", "Crash : " + other_name);}
	
	}}
	
//If touching crate or vaas
else if(tag == "crate" || tag == "vaas"){if(pushback == false){
	// A crate ahead pushes the player back and one behind pushes him forward.
	if(col_pos > midpoint.position.z) StartCoroutine(pushBack());
	else pushForward();
	shakeManager.Shake(0.2f, 0.2f);}}
	

//If player collides with something of type 'death',auto destroy
else if(tag == "death"){
shakeManager.Shake(0.3f, 0.3f);
pushDown();
impact_particle.Play();
if(other_name == "rol")gameController.ggc.pc.spawnRockExplode(transform.position);
adjustHealth(1,"back");
}		

//If collider tag == "vat"
else if(tag == "vat"){if(pushback == false){
if(col_pos > midpoint.position.z)adjustHealth(damage,"front");

else adjustHealth(damage,"back");

shakeManager.Shake(0.3f, 0.3f);
impact_particle.Play();}}

//If collider tag == "plank"
else if(tag == "plank"){
shakeManager.Shake(0.3f, 0.3f);
pushDown();
other.gameObject.GetComponent<plankController>().breekPlank();}


else if(tag == "enemy_projectile"){other.gameObject.SetActive(false);adjustHealth(0.3f,"front");shakeManager.Shake(0.3f, 0.3f);impact_particle.Play(); }

else if(tag == "ground" ){
if(isGrounded == false){
landRobot();
shakeManager.Shake(0.2f, 0.2f);
land_particle.Play();
StartCoroutine(gc.sc.playRun());
}}

//Moving platform
else if(tag == "moving_platform"){StartCoroutine(moveOverPlatform(other.gameObject.transform));}

}

//Handles all trigger objects: pickups, level events, hazards and level end
public void OnTriggerEnter (Collider other)
{
string tag = other.gameObject.tag;
//Coins
if(tag == "coin"){
coinInfo coin = other.gameObject.GetComponent<coinInfo>();
coin.collectCoin();
gc.increaseScore(coin.value, other.gameObject.transform, "score");
gc.collectCoin(coin.value);
gc.pc.collectObject(other.gameObject.transform.position);
shakeManager.Shake(0.05f, 0.1f);}

//Stars
else if(tag == "star"){
starInfo star = other.gameObject.GetComponent<starInfo>();
star.collectStar();
gc.increaseScore(250, other.gameObject.transform, "score");
gc.collectStar(star.star_nmb);
gc.sc.playSound(5);
gc.pc.collectObject(other.gameObject.transform.position);
shakeManager.Shake(0.1f, 0.1f);}

//Energy pickups
else if(tag == "energy"){if(energy > 0){
energyInfo energy_info = other.gameObject.GetComponent<energyInfo>();
energy_info.collectEnergy();
energyAnim.Play("pop");
adjustEnergy(energy_info.value);
// Only a value of exactly 0.25 is scored as the large pickup; any other value uses the +10% label
// and score.
if(energy_info.value == 0.25f){gc.increaseScore(125, other.gameObject.transform, "+25% Energy");shakeManager.Shake(0.1f, 0.1f);}
else {gc.increaseScore(75, other.gameObject.transform, "+10% Energy");shakeManager.Shake(0.05f, 0.1f);}
gc.pc.collectObject(other.gameObject.transform.position);
gc.collectEnergy(energy_info.value);
chargeEnergy();}}

//Turbo
else if(tag == "turbo"){
increaseSpeed(2.5f);
gc.sc.playSound(13);
// Scored after increaseSpeed, so the first 2.5 pickup gives 8 * 2.5 = 20.
gc.increaseScore((int)(8 * turboSpeed), other.gameObject.transform, "score");
other.gameObject.GetComponent<triggerCollider>().disableTrigger();
shakeManager.Shake(0.1f, 0.1f);}

//Pause point
else if(tag == "pause"){if(energy > 0){
energyAnim.Play("pop");
StartCoroutine(pauseChar(other.gameObject.transform));
gc.sc.playSound(14);
other.gameObject.GetComponent<triggerCollider>().disableTrigger();
shakeManager.Shake(0.1f, 0.1f);}}

//Bomb
else if(tag == "bomb"){
gc.sc.playSound(40);
shakeManager.Shake(0.3f, 0.3f);
adjustHealth(0.38f,"front");
impact_particle.Play();
chargeEnergy();
gc.pc.spawnExplosion(other.gameObject.transform.position);
other.gameObject.GetComponent<triggerCollider>().disableTrigger();}

//Robot part
else if(tag == "robotPart"){
shakeManager.Shake(0.1f, 0.1f);
resetLook = true;
touchRight = false;
touchLeft = false;
// Called with false to reset both steering button sprites as well as the touch flags.
moveRight(false);
moveLeft(false);
other.gameObject.GetComponent<robotPartInfo>().collectPart();}

else if(tag == "setTarget") moveTarget = other.gameObject.GetComponent<setTarget>().endTarget;

else if(tag == "bossMover"){
// A boss mover also becomes the return point after a crash.
safeZone = other.transform.position;
other.gameObject.GetComponent<bossLevelMover>().nextLevel();}

else if(tag == "katapult") other.gameObject.GetComponent<kpCollider>().switchKatapult();

else if(tag == "safeZone") safeZone = other.transform.position;

else if(tag == "pushDown") pushDown();

else if(tag == "water"){
pushDown();
shakeManager.Shake(0.3f, 0.3f);
gc.pc.spawnSplash(playerStrafeObject.position);
adjustHealth(1,"back");}

else if(tag == "death"){
pushDown();
shakeManager.Shake(0.3f, 0.3f);
adjustHealth(1,"back");}

else if(tag == "enterSector"){
moveTarget = other.gameObject.GetComponent<setTarget>().endTarget;
other.gameObject.GetComponent<setTarget>().finishLevel();}

else if(tag == "exitSector") other.gameObject.GetComponent<levelExit>().pasSector();

else if(tag == "tutTarget"){
other.gameObject.SetActive(false);
levelContainer.wlc.tut.hitTutTarget();
gc.increaseScore(25, other.gameObject.transform, "score");}

//Lighting changes
else if(tag == "hangar_light") StartCoroutine(gc.changeLights("hangar", 0.25f));
else if(tag == "forest_light") StartCoroutine(gc.changeLights("forest", 0.25f));
else if(tag == "hhLight") StartCoroutine(gc.changeLights("haunted_house", 0.25f));

else if(tag == "vallende_boom") StartCoroutine(other.gameObject.GetComponent<boomVal>().laatBoomVallen());

else if(tag == "steenRol") other.gameObject.GetComponent<steenRol>().laatSteenRollen();

else if(tag == "target"){
shakeManager.Shake(0.3f, 0.3f);
adjustHealth(damage,"front");
impact_particle.Play();
chargeEnergy();}

else if(tag == "forbidden"){
shakeManager.Shake(0.15f, 0.2f);
StartCoroutine(pushBack());}

//End of tutorial
else if(tag == "tutFinish"){
gc.pc.spawnConfetti(other.gameObject.transform.position);
gc.sc.playSound(26);
StartCoroutine(levelContainer.wlc.tut.finishTut());
// A tutorial finish on a level above 0 is scored like a normal level end.
if(gc.currentLevel > 0){
StartCoroutine(finishGame());
setUIStats();
StartCoroutine(gc.checkBonusScore(energy, flawless, moveTarget.position.z));}
else StartCoroutine(gc.completeTutorialLevel(moveTarget.position.z));}

else if(tag == "tyre_trigger") other.gameObject.GetComponent<spikeTyre>().pushTyre();

else if(tag == "switch"){
shakeManager.Shake(0.1f, 0.1f);
other.gameObject.GetComponent<switchCollider>().hitTrigger();}

else if(tag == "turret_switch") other.gameObject.GetComponent<turretSwitch>().switchTurret();

else if(tag == "ufo_switch") other.gameObject.GetComponent<ufoSwitch>().switchUfo();

//End of level
else if(tag == "Finish" && energy > 0){
StartCoroutine(finishGame());
setUIStats();
shakeManager.Shake(0.2f, 0.2f);
StartCoroutine(gc.checkBonusScore(energy, flawless, moveTarget.position.z));
gc.pc.spawnConfetti(other.gameObject.transform.position);
gc.sc.playSound(26);}
}

//Leave the paused or platform state and start running again
public void resumePause(){
if(charPaused == true || platform == true){
resetLook = true;
touchRight = false;
touchLeft = false;
resumeChar("move");}
}

//Touch joystick pressed: show the joystick where the finger is
public void startDrag(BaseEventData e){
resetLook = true;
touchRight = false;
touchLeft = false;
joyStick_obj.Play("spawn");
if(charPaused == true || platform == true)resumeChar("move");
PointerEventData pointer = (PointerEventData)e;
Vector3 pressPos = pointer.pressPosition;
// Keeps the joystick at least 65 screen units from the left edge.
if(pressPos.x < 65) pressPos.x = 65;
joyStick_obj.GetComponent<Transform>().position = pressPos;
Vector3 stickPos = joyStick_pos.localPosition;
stickPos.x = 0;
joyStick_pos.localPosition = stickPos;
startPos = pointer.pressPosition.x;
}

//Touch joystick dragged: steer left or right, faster the further the stick is moved
public void moveDrag(BaseEventData e){
if(pushback == false && controls_blocked == false){
PointerEventData pointer = (PointerEventData)e;
// Left or right is decided by the finger's side of the first press; no movement counts as right.
if(startPos - pointer.position.x > 0){touchRight = false;touchLeft = true;}
else{touchRight = true;touchLeft = false;}

// The knob follows the finger only inside ±66 local units. The clamp below pins it to ±65, so it
// stays inside the test and keeps following.
if(joyStick_pos.localPosition.x >= -66 && joyStick_pos.localPosition.x <= 66){
Vector3 stickPos = joyStick_pos.position;
stickPos.x = pointer.position.x;
joyStick_pos.position = stickPos;

// Steering speed depends on knob distance. With maxStrafeSpeed 0.1 and sensitivity 1, within 10
// units it is 0.08, within 30 it is 0.09, and beyond that 0.1.
if(joyStick_pos.localPosition.x >= -10 && joyStick_pos.localPosition.x <= 10)
strafeSpeed = maxStrafeSpeed - 0.02f * moveSensitivity;
else if(joyStick_pos.localPosition.x >= -30 && joyStick_pos.localPosition.x <= 30)
strafeSpeed = maxStrafeSpeed - 0.01f * moveSensitivity;
else
strafeSpeed = maxStrafeSpeed * moveSensitivity;

if(joyStick_pos.localPosition.x <= -65){
Vector3 localStick = joyStick_pos.localPosition;
localStick.x = -65;
joyStick_pos.localPosition = localStick;}
if(joyStick_pos.localPosition.x >= 65){
Vector3 localStick = joyStick_pos.localPosition;
localStick.x = 65;
joyStick_pos.localPosition = localStick;}
}
}
}

//Touch joystick released
public void endDrag(){
touchRight = false;
touchLeft = false;
joyStick_obj.Play("hide");
resetLook = true;
}

/// <summary>
/// Entering has no effect while already on a platform; controls stay blocked for 1 s.
/// </summary>
public IEnumerator moveOverPlatform(Transform mp){if(!platform)
{resetLook = true;touchRight = false;touchLeft = false;controls_blocked = true;turboSpeed = 0;char_anim.speed = 1;StartCoroutine(disableSpeedTrail());if(jetpack == true){jetpack = false;StartCoroutine(gc.sc.stopJetPack());}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}char_jump.useGravity = true;char_anim.CrossFade("idle", 0.1f);gc.sc.stopRun();
// Same as pauseChar: the target is kept for resumeChar.
tempTarget = moveTarget;
moving_platform = mp;
platform = true;yield return new WaitForSeconds(1);controls_blocked = false;}}
public IEnumerator pauseChar(Transform pos){
resetLook = true;
touchRight = false;
touchLeft = false;
controls_blocked = true;
turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
btns[3].sprite = btnSprites[2];
btns[4].sprite = btnSprites[2];
if(jetpack == true){
jetpack = false;
StartCoroutine(gc.sc.stopJetPack());
}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}
char_jump.useGravity = true;
char_anim.CrossFade("idle", 0.1f);
gc.sc.stopRun();

gc.increaseScore(50, pos, "score");

// tempTarget keeps the previous target so resumeChar can restore it.
tempTarget = moveTarget;
moveTarget = pos;
// moveTarget already points at the pause point, so running continues toward it for 0.1 s before
// stopping and zeroing velocity.
yield return new WaitForSeconds(0.1f);
charPaused = true;
char_jump.velocity = new Vector3(0,0,0);

yield return new WaitForSeconds(1);
controls_blocked = false;
}

/// <summary>
/// Only "move" restarts the run animation and sound; jetpack and slide callers play their own
/// animation afterwards.
/// </summary>
public void resumeChar(string type)
{
charPaused = false;
controls_blocked = false;
platform = false;
if(type == "move"){char_anim.CrossFade("run", 0.1f);StartCoroutine(gc.sc.playRun());}
moveTarget = tempTarget;
}

public void stopChar()
{	
resetLook = true;
gameActive = false;
if(jetpack == true){
jetpack = false;
StartCoroutine(gc.sc.stopJetPack());
}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}
turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
char_jump.useGravity = true;
jetpack_ready = false;
char_jump.velocity = new Vector3(0,0,0);
}

public void resetChar()
{	
StartCoroutine(removeRenderTexture());
if(gc.gameType == "world") moveTarget = startTarget;
else moveTarget = startEndlessTarget;
charPaused = false;
touchRight = false;
touchLeft = false;
gameActive = false;
if(jetpack == true){jetpack = false;StartCoroutine(gc.sc.stopJetPack());}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}
btns[3].sprite = btnSprites[2];
btns[4].sprite = btnSprites[2];

turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
char_jump.useGravity = true;
jetpack_ready = false;
resetLook = true;
platform = false;
flawless = true;
char_anim.CrossFade("idle", 0.1f);
gc.sc.stopRun();
shooting = false;
energy = 1;
energybar.fillAmount = energy;

energyAnim.SetFloat( "energy", energy );
// The same position is used as safeZone, which killGame compares against to decide whether a
// return is possible.
playerObject.position = new Vector3(0,1.2f,0);
playerStrafeObject.localPosition = new Vector3(0,0,0);
playerStrafeObject.rotation = Quaternion.Euler(0,0,0);
char_jump.velocity = new Vector3(0,0,0);
safeZone = playerObject.position;
Vector3 camPos = cameraObject.position;
camPos.z = playerObject.position.z - camera_distance;
cameraObject.position = camPos;
}

public void setUIStats(){
score_label.text = gc.getFinalScore(energy);

}
public IEnumerator takeScreenShot(string type)
{
crashCam.SetActive(true);crashUI.SetActive(true);
if(type == "fail"){
crashCam.GetComponent<Animator>().Play("showFail",-1, 0.0f);
if(gc.gameType == "world")
{type_label.text = "LEVEL " + (gc.currentWorld + 1) + "-" + gc.ui.levelInfoContainers[gc.currentLevel].level_nmb + "\n<size=100>FAILED!</size>";
crash_logo_obj.SetActive(false);
score_obj.SetActive(false);
score_logo_obj.SetActive(true);}
else {crash_logo_obj.SetActive(false);score_obj.SetActive(false);score_logo_obj.SetActive(true);float lvl_length = gc.meters_run;if(lvl_length < 1000) type_label.text = "I RAN:\n<size=100>" + lvl_length.ToString("n0") + "m!</size>";else type_label.text = "I RAN:\n<size=100>" + (lvl_length / 1000).ToString("F2") + "km!</size>";}}
else if(type == "boss")
{crashCam.GetComponent<Animator>().Play("showBoss",-1, 0.0f);
type_label.text = "LEVEL " + (gc.currentWorld + 1) + "-" + gc.ui.levelInfoContainers[gc.currentLevel].level_nmb + "\n<size=100>COMPLETED!</size>";
crash_logo_obj.SetActive(false);
score_obj.SetActive(false);
score_logo_obj.SetActive(true);}


else{crashCam.GetComponent<Animator>().Play("showComplete",-1, 0.0f);
type_label.text = "LEVEL " + (gc.currentWorld + 1) + "-" + gc.ui.levelInfoContainers[gc.currentLevel].level_nmb + "\n<size=100>COMPLETED!</size>";
crash_logo_obj.SetActive(false);
score_obj.SetActive(false);
score_logo_obj.SetActive(true);}

// Waits a frame so the text labels have their new sizeDelta before the containers are set to 164
// and 94 units plus label width. The pass repeats one frame later.
yield return new WaitForEndOfFrame();
float a = 164 + label_sizes[1].sizeDelta.x;
Vector2 _size = label_sizes[0].sizeDelta;
_size.x = a;
label_sizes[0].sizeDelta = _size;

float b = 94 + label_sizes[3].sizeDelta.x;
Vector2 _size2 = label_sizes[2].sizeDelta;
_size2.x = b;
label_sizes[2].sizeDelta = _size2;

yield return new WaitForEndOfFrame();
a = 164 + label_sizes[1].sizeDelta.x;
_size = label_sizes[0].sizeDelta;
_size.x = a;
label_sizes[0].sizeDelta = _size;

b = 94 + label_sizes[3].sizeDelta.x;
_size2 = label_sizes[2].sizeDelta;
_size2.x = b;
label_sizes[2].sizeDelta = _size2;

	// ReadPixels reads from the active render texture, so charDeath is made active and the
	// previous one restored afterwards.
	RenderTexture currentActiveRT = RenderTexture.active;
    RenderTexture.active = charDeath;
    // The previous capture is destroyed before allocating a new one, so repeated captures don't
    // pile up textures.
    Destroy(media_image);
    media_image = new Texture2D(charDeath.width, charDeath.height);
    media_image.ReadPixels(new Rect(0, 0, media_image.width, media_image.height), 0, 0);
    media_image.Apply();
    RenderTexture.active = currentActiveRT;
    crashCam.SetActive(false);crashUI.SetActive(false);
}

public void shareScreenshot(){
gc.mh.SendMessage("shareImage", media_image);
}

//Release the render textures after a short delay
public IEnumerator removeRenderTexture(){

// Waits 2 s before releasing the render textures.
yield return new WaitForSeconds(2);
charDeath.Release();
uiRobot.Release();
uiCrate.Release();

}

/// <summary>
/// Clear before Play restarts the flash even if it is still playing.
/// </summary>
public void chargeEnergy(){chargeParticle.Clear();chargeParticle.Play();}
public void resetToSafeZone(){
StartCoroutine(removeRenderTexture());
gc.camAnim.Play("hideDeath");
touchRight = false;
touchLeft = false;
gameActive = false;
if(jetpack == true){jetpack = false;StartCoroutine(gc.sc.stopJetPack());}
for(int i=0; i<jp_length;i++){jetpack_particles[i].Stop();}

char_jump.useGravity = true;
jetpack_ready = false;
resetLook = true;
platform = false;
char_anim.CrossFade("idle", 0.1f);
gc.sc.stopRun();
shooting = false;
energy = 1;
energybar.fillAmount = energy;

energyAnim.SetFloat( "energy", energy );
energyAnim.Play("default");
// Height is forced to 1.2 whatever the trigger's y was.
Vector3 safePos = safeZone; safePos.y = 1.2f; playerObject.position = safePos;
playerStrafeObject.localPosition = new Vector3(0,0,0);
playerStrafeObject.rotation = Quaternion.Euler(0,0,0);
char_jump.velocity = new Vector3(0,0,0);
Vector3 camPos = cameraObject.position;
camPos.z = playerObject.position.z - camera_distance;
cameraObject.position = camPos;
}

//Fade in speed trail
public IEnumerator enableSpeedTrail()
{	if(!sliding)
{float t = 0;
float baseTime = speedTrail.time;
while(t <= 1.0f)
{
// Dividing unscaled time by 0.25 makes the fade take 0.25 s regardless of time scale.
t += Time.unscaledDeltaTime/0.25f;

// Trail length eases from its current value to 0.25.
speedTrail.time = Mathf.Lerp(baseTime,0.25f,Mathf.SmoothStep(0.0f, 1.0f, t));

if(t >= 1)yield return null;
yield return null;
}
speedTrail.enabled = true;}}

//Fade out speed trail
public IEnumerator disableSpeedTrail(){
float t = 0;
float baseTime = speedTrail.time;
while(t <= 1.0f)
{
t += Time.unscaledDeltaTime/0.25f;

// Trail length eases to 0 before the renderer is disabled.
speedTrail.time = Mathf.Lerp(baseTime,0,Mathf.SmoothStep(0.0f, 1.0f, t));

if(t >= 1)yield return null;
yield return null;
}
speedTrail.enabled = false;
}

public void increaseSpeed(float amount)
{
CancelInvoke("lowerSpeed");
turboSpeed += amount;
// turboSpeed stays within 0..maxTurboSpeed. Animation speed rises by amount/15 (2.5 gives +0.167)
// only while under the cap, and a negative amount can lower it but never below 1.
if(turboSpeed < 0) turboSpeed = 0;
if(turboSpeed >= maxTurboSpeed) turboSpeed = maxTurboSpeed;
else char_anim.speed += amount/15;
StartCoroutine(enableSpeedTrail());
if(char_anim.speed < 1)char_anim.speed = 1;
// Turbo decays in steps. A 2.5 pickup waits 2.25 s, then lowerSpeed takes 1.5 off every 0.25 s:
// 2.5, then 1.0, then 0 (clamped), and on the next call animation speed and trail are reset.
if(amount < 0)Invoke("lowerSpeed",0.25f);
else Invoke("lowerSpeed",2.25f);
}

//Lower turbospeed and then reset after a few seconds unless a new turbospeed has been activated
public void lowerSpeed()
{CancelInvoke("lowerSpeed");
if(turboSpeed > 0){increaseSpeed(-1.5f);StartCoroutine(enableSpeedTrail());}
else{turboSpeed = 0;
char_anim.speed = 1;
StartCoroutine(disableSpeedTrail());
}}

public IEnumerator killGame()
{
// Only non-tutorial levels or non-world modes can die; world levels 0 and below get their energy
// restored instead.
if(gc.currentLevel > 0 || gc.gameType != "world")
{
stopChar();
if(gc.gameType != "endless"){
if(gc.currentLevel == 28)gc.ui.boss1.pauseBoss();
else if(gc.currentLevel == 53)gc.ui.boss2.pauseBoss();
else if(gc.currentLevel == 78)gc.ui.boss3.pauseBoss();
}
platform = false;
energyAnim.Play("finish");

gameActive = false;char_jump.useGravity = true;char_jump.AddForce(new Vector3(0, -15, 0),ForceMode.Impulse);char_anim.CrossFade("die", 0.1f);gc.sc.playSound(10);gc.sc.stopRun();chargeEnergy();gc.pc.spawnDeathExplosion(playerStrafeObject.position);vignette.Play("hit");shakeManager.Shake(0.3f, 0.2f);
// Random 0.1 to 0.4 s delay before capturing the crash image.
yield return new WaitForSeconds(Random.Range(0.1f,0.4f));
StartCoroutine(takeScreenShot("fail"));
// resetChar sets safeZone to the start position (0, 1.2, 0), so it still holds that value only if
// no safeZone or bossMover trigger was passed since the reset. In that case the level ends at
// once; otherwise the death camera and energy popup offer a return to the safe zone.
if(safeZone != new Vector3(0,1.2f,0))
{gc.camAnim.Play("showDeath");gc.cam_shown = true;gc.ui.showEnergyPopup();}
else
endGame();



}

else if(gc.currentLevel <= 0)
energy += 1; //Reset energy for tutorial and prevent death
}

//Endless level or failed in world map
public void endGame()
{
// Distance and play time are added to saved progress only if the level wasn't already finished.
if(gc.gameType == "world")
{if(game_finished == false)
{gc.pg.distance_covered = gc.pg.distance_covered + playerStrafeObject.position.z; gc.pg.time_played = gc.pg.time_played + gc.time_played;gc.pg.robots[gc.pg.currentRobot].GetComponent<robotInfo>().time_played = gc.pg.robots[gc.pg.currentRobot].GetComponent<robotInfo>().time_played + gc.time_played;gc.pg.robots[gc.pg.currentRobot].GetComponent<robotInfo>().saveProgress();
gc.finishLevel("FAILED!");}}

else
gc.finishLevel("endless");
}

public IEnumerator finishGame(){
if(gc.gameType == "world")char_anim.CrossFade("cheer", 0.2f);
gc.sc.stopRun();
game_finished = true;
platform = false;
energyAnim.Play("finish");
shakeManager.Shake(0.2f, 0.2f);
char_jump.useGravity = false;
// Boss levels (the same ones paused in killGame) get no completion screenshot.
yield return new WaitForSeconds(ss_complete_timer);
if(gc.currentLevel != 28 && gc.currentLevel != 53 && gc.currentLevel != 78)
StartCoroutine(takeScreenShot("complete"));
yield return new WaitForSeconds(0.25f);

// gameActive stays true for another 0.25 s, so FixedUpdate keeps moving the player past the
// finish, with gravity off.
gameActive = false;
}


public void finishBoss(){
stopChar();
char_anim.CrossFade("cheer", 0.2f);
gc.sc.stopRun();
gc.pc.spawnConfetti(playerObject.position);
right_arm.Play("shoot");
platform = false;
energyAnim.Play("finish");
gameActive = false;
}
}
