/*
 * Drives a flying enemy that fires pooled lasers while active and drops out of the air when its
 * health runs out. Update counts down a timer and starts the shootLasers coroutine, which reuses
 * the lasers array in round-robin order according to gunType. switchUfo and startShooting turn
 * firing on, stopShooting turns it off, and hitUfo calls destroyUfo once health reaches zero. Each
 * OnEnable runs resetUfo, so a reused object starts at full health with gravity off.
 */
using UnityEngine;
using System;
using System.Collections;
[Serializable]
public class ufoController : MonoBehaviour
{
public Transform player_object;
public Transform ufo_base;
public bool lookAtPlayer;
public int health = 100;
public GameObject ufo_Obj;
public string move_type = "move_circle";
public Animator ufo_mover;
public Animator ufo_hit;
public Animation ufoAnim;
public string gunType = "single";
public GameObject[] lasers;
public int lid;
public Animator muzzle;
public float shoot_timeout;
public Transform spawnpoint;
public Transform target;
public Transform[] targets;
public Rigidbody rb;
public Transform pickup_obj;
public Vector3 pickup_pos;
public float fire_rate = 0.01f;
public GameObject shadow;
/// <summary>
/// The timer drops by fire_rate*60 per second, so a fire_rate of 0.01 takes about 1.67 seconds to
/// go from 1 to 0. A step that overshoots below zero is set back to exactly 0, which fires on the
/// next frame and resets the timer to 1.
/// </summary>
public virtual void Update()
{
if ( lookAtPlayer )
{
if ( !( shoot_timeout<=0))
{
shoot_timeout -= fire_rate * 60 * Time.deltaTime;
}
else if ( shoot_timeout==0 )
{
shoot_timeout = 1f;
StartCoroutine(shootLasers());
}
else
{
shoot_timeout = 0;
}
}
}
/// <summary>
/// Health is checked only when the coroutine starts. lid moves forward before each shot and wraps
/// to 0, so after a start with lid at 0 the first laser used is index 1.
/// </summary>
public virtual IEnumerator shootLasers()
{
if ( health>0)
{
if ( gunType == "single" )
{
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
// Each laser's trail is cleared before spawnLaser so no streak is drawn from where that pooled
// laser was last used.
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, target);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
}
if ( gunType == "double" )
{
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, target);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
// The second shot waits 0.1 seconds, so destroyUfo's StopAllCoroutines can still cancel it.
yield return new WaitForSeconds(0.1f);
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, target);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
}
// Fires three lasers in the same frame and needs at least three entries in targets.
if ( gunType == "triple" )
{
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, targets[0]);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, targets[1]);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
lid++;
if ( lid>=lasers.Length)
{
lid = 0;
}
ufoAnim.Play("shoot");
lasers[lid].SetActive(true);
(( TrailRenderer ) lasers[lid].GetComponent(typeof( TrailRenderer) )).Clear();
(( enemyLaserController ) lasers[lid].GetComponent(typeof( enemyLaserController) )).spawnLaser(spawnpoint, targets[2]);
muzzle.Play("flashEnemy");
shakeManager.Shake(0.15f, 0.15f);
}
}
// After firing, shooting stops if the player's game is no longer active.
if ( !gameController.ggc.char_obj.gameActive )
{
stopShooting();
}
yield break;
}
/// <summary>
/// Setting the timeout to 0 makes the next Update fire right away. Calls are ignored while already
/// shooting or with no health left.
/// </summary>
public virtual void startShooting()
{
if ( !( lookAtPlayer ||  !( health>0)))
{
player_object = gameController.ggc.char_obj.playerStrafeObject;
shoot_timeout = 0;
lookAtPlayer = true;
for (int i = 0;
 i<lasers.Length; i++)
{
lasers[i].SetActive(false);
}
}
}
public virtual void stopShooting()
{
lookAtPlayer = false;
for (int i = 0;
 i<lasers.Length; i++)
{
}
}
public virtual void switchUfo( string type )
{
if ( type == "activate" )
{
if ( !lookAtPlayer &&  !( health<=0))
{
startShooting();
}
}
else
{
stopShooting();
}
}
/// <summary>
/// Both branches shake the camera and play "hit". Only the killing blow shakes longer.
/// </summary>
public virtual void hitUfo( int damage )
{
health -= damage;
if ( health<=0)
{
ufo_hit.Play("hit");
shakeManager.Shake(0.15f, 0.05f);
destroyUfo();
}
else
{
shakeManager.Shake(0.1f, 0.05f);
ufo_hit.Play("hit");
}
}
/// <summary>
/// Disabling the mover animator hands the position to the rigidbody. Gravity with X and Z frozen
/// makes the wreck fall straight down.
/// </summary>
public virtual void destroyUfo()
{
ufo_mover.StopPlayback();
ufo_mover.enabled = false;
stopShooting();
StopAllCoroutines();
gameController.ggc.pc.spawnExplosion(ufo_base.position);
ufo_Obj.SetActive(false);
gameController.ggc.sc.playSound(40);
gameController.ggc.increaseScore(250, transform, "score");
shadow.SetActive(false);
rb.useGravity = true;
rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
gameController.ggc.destroyEnemy("ufo");
}
/// <summary>
/// Freezing all positions and turning off gravity undo destroyUfo. The pickup returns to its stored
/// local position.
/// </summary>
public virtual void resetUfo()
{
StopAllCoroutines();
stopShooting();
health = 100;
shadow.SetActive(true);
ufo_Obj.SetActive(true);
rb.constraints = RigidbodyConstraints.FreezePosition;
rb.useGravity = false;
pickup_obj.localPosition = pickup_pos;
ufo_mover.enabled = true;
ufo_mover.Play(move_type);
ufo_hit.Play("idle");
}
public virtual void OnEnable()
{
resetUfo();
}
}
