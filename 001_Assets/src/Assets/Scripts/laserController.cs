/*
 * Moves one laser shot from a spawn point to a fixed target over a set time and resolves what it
 * hits. A spawn method must run first to set both endpoints and raise moveLaser. Update then
 * interpolates the shot and calls killLaser when the path ends. Hits score through gc and
 * deactivate the shot, except a shield hit, which restarts it as a reverse shot.
 */
using System;
using UnityEngine;

[Serializable]
public class laserController : MonoBehaviour
{
    /// <summary>
    /// Serialized inspector values replace these defaults; type "default" selects the plain
    /// explosion effect in particleController.laserExplode.
    /// </summary>
    public laserController()
    {
        laserSpeed = 0.5f;
        max_distance = 75;
        y_modifier = 1;
        damage = 25;
        type = "default";
    }

    public float laserSpeed;
    public Transform laserTransform;
    public bool moveLaser;
    public gameController gc;
    public float laserDistance;
    public float max_distance;
    public Transform x_target;
    public Vector3 spawn_pos;
    public Vector3 target_pos;
    public float t;
    public float y_modifier;
    public float damage;
    public string type;
    /// <summary>
    /// True after a shield deflection; it stops OnCollisionEnter from deactivating the shot and is
    /// cleared only by spawnLaser.
    /// </summary>
    public bool reverse;

    public virtual void spawnLaser(Vector3 spawnPos)
    {
        reverse = false;
        gc.shots_fired = gc.shots_fired + 1;
        laserDistance = 0;
        laserTransform.position = spawnPos;
        // target_pos is captured once, at x_target's x and z but at height y_modifier, so later
        // movement of x_target does not steer the shot.
        target_pos = x_target.position;
        target_pos.y = y_modifier;
        spawn_pos = spawnPos;
        t = 0;
        moveLaser = true;
        gameController.ggc.sc.playSound(0);
        // Restores layer 11, since a deflection moves the object to layer 14.
        gameObject.layer = 11;
    }

    public virtual void spawnReverseLaser(Vector3 spawnPos)
    {
        laserDistance = 0;
        laserTransform.position = spawnPos;
        target_pos = x_target.position;
        target_pos.y = y_modifier;
        // Aims 12.5 units toward lower z from the deflection point, keeping x_target's x.
        target_pos.z = spawnPos.z - 12.5f;
        spawn_pos = spawnPos;
        t = 0;
        reverse = true;
        moveLaser = true;
        gameObject.layer = 14;
        gameController.ggc.sc.playSound(0);
    }

    public virtual void Update()
    {
        if (moveLaser)
        {
            if (!(t >= 1))
            {
                // With laserSpeed 0.5 the trip lasts 0.5 seconds: at 60 fps t grows by about 0.033
                // per frame and reaches 1 after roughly 30 frames.
                t += Time.deltaTime / laserSpeed;
                // Lerp clamps t, so the frame that pushes t past 1 places the shot exactly on
                // target_pos, and the next frame's check calls killLaser.
                transform.position = Vector3.Lerp(spawn_pos, target_pos, t);
            }
            else
            {
                killLaser();
            }
            if (!(laserDistance <= max_distance))
            {
                moveLaser = false;
                killLaser();
            }
        }
    }

    public virtual void killLaser()
    {
        // Reaching the end of the path counts as a miss: the type's explosion plays, the combo
        // resets and the object is deactivated.
        moveLaser = false;
        gc.pc.laserExplode(laserTransform.position, type);
        gc.killCombo();
        gameObject.SetActive(false);
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // A target hit also calls shakeManager.Shake and, unlike a miss, leaves the combo intact.
        if (other.gameObject.tag == "target")
        {
            if (other.gameObject.name == "targetTrigger")
            {
                StartCoroutine(other.gameObject.GetComponent<targetHit>().hideTarget());
            }
            else
            {
                other.gameObject.GetComponent<targetCol>().hideTarget();
            }
            moveLaser = false;
            gc.pc.laserExplode(laserTransform.position, type);
            gameController.ggc.sc.playSound(6);
            shakeManager.Shake(0.1f, 0.1f);
            gc.increaseScore((int)damage, transform, "shot");
            gc.shots_hit = gc.shots_hit + 1;
            gameObject.SetActive(false);
        }
    }

    public virtual void OnCollisionEnter(Collision other)
    {
        // Each recognised tag, or tag plus object name for enemies, awards damage as score, passes
        // damage to that object's hit component and counts a hit; the block at the end then stops
        // the shot.
        string otherTag = other.gameObject.tag;
        if (otherTag == "crate")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<crateInfo>().hitCrate((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "vaas")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<vaasInfo>().hitVaas((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "vat")
        {
            gc.increaseScore((int)damage, transform, "shot");
            // hitVat receives the float damage; every other handler gets it truncated to int.
            other.gameObject.GetComponent<vatCollider>().hitVat(damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "enemy" && other.gameObject.name == "spike_tyre")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<tyreHealth>().hitTyre((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "enemy" && other.gameObject.name == "TurretBody")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<turretCollider>().hitTurret((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "bat")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<batHit>().hitBat((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "spin")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<spinHit>().hitSpin((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "enemy" && other.gameObject.name == "flying_pickup")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<ufoCollider>().hitUfo((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "enemy" && other.gameObject.name == "Katapult")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<kpController>().hitKatapult((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "enemy" && other.gameObject.name == "Spookje")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<ghostHit>().hitGhost((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "bossTarget")
        {
            gc.increaseScore((int)damage, transform, "shot");
            other.gameObject.GetComponent<bossTarget>().hitTarget((int)damage);
            gc.shots_hit = gc.shots_hit + 1;
        }
        else if (otherTag == "shield")
        {
            // A shield resets the combo and turns the shot around from its current position;
            // spawnReverseLaser sets reverse, so the block below leaves the shot flying.
            gc.killCombo();
            spawnReverseLaser(transform.position);
            other.gameObject.GetComponent<shieldInfo>().deflectLaser();
        }
        else
        {
            // Any other tag is a miss that resets the combo.
            gc.killCombo();
        }
        // reverse stays true until the next spawnLaser, so a deflected shot also skips this block
        // on later collisions and ends through Update's t check.
        if (!reverse)
        {
            moveLaser = false;
            gc.pc.laserExplode(laserTransform.position, type);
            gameController.ggc.sc.playSound(6);
            gameObject.SetActive(false);
        }
    }
}
