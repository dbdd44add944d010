/*
 * Holds one scene particle object per effect and plays an effect by moving that object to the
 * requested position and calling Play on its ParticleSystem. Each effect has a single instance, so
 * repeated requests reuse it rather than creating objects. laserExplode chooses the effect from a
 * shot's type string, and two types also call shakeManager.Shake.
 */
using System;
using UnityEngine;

[Serializable]
public class particleController : MonoBehaviour
{
    public GameObject p_laser_explode;
    public GameObject p_laser_explode_yellow;
    public GameObject p_laser_explode_green;
    public GameObject p_laser_explode_mg;
    public GameObject p_collect;
    public GameObject explosionFX;
    public GameObject softExplosionFX;
    public GameObject smoke_puff_particle;
    public GameObject confetti;
    public GameObject deathExplosion;
    public GameObject waterSplash;
    public GameObject rockExplode;
    public GameObject rockExplodeBig;
    public GameObject canonSpray;
    public GameObject objectSpawn;

    /// <summary>
    /// Types toy, pig, canon and mg have their own effects; any other string, including
    /// laserController's "default", uses p_laser_explode.
    /// </summary>
    public virtual void laserExplode(Vector3 pos, string type)
    {
        if (type == "toy")
        {
            p_laser_explode_yellow.transform.position = pos;
            p_laser_explode_yellow.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            if (type == "pig")
            {
                p_laser_explode_green.transform.position = pos;
                p_laser_explode_green.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                if (type == "canon")
                {
                    // This is the same canonSpray object that spawnCanonSpray plays, so both calls
                    // share it.
                    canonSpray.transform.position = pos;
                    canonSpray.GetComponent<ParticleSystem>().Play();
                    // Canon passes 0.075 as Shake's first value and mg passes 0.005; both pass 0.1
                    // as the second.
                    shakeManager.Shake(0.075f, 0.1f);
                }
                else
                {
                    if (type == "mg")
                    {
                        p_laser_explode_mg.transform.position = pos;
                        p_laser_explode_mg.GetComponent<ParticleSystem>().Play();
                        shakeManager.Shake(0.005f, 0.1f);
                    }
                    else
                    {
                        p_laser_explode.transform.position = pos;
                        p_laser_explode.GetComponent<ParticleSystem>().Play();
                    }
                }
            }
        }
    }

    public virtual void collectObject(Vector3 pos)
    {
        // Raised one unit so the burst appears above pos.
        pos.y = pos.y + 1;
        p_collect.transform.position = pos;
        p_collect.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnExplosion(Vector3 pos)
    {
        explosionFX.transform.position = pos;
        explosionFX.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnExplosionSoft(Vector3 pos)
    {
        // Only x and z are taken from pos; the effect keeps its current height, which this class
        // never changes.
        Vector3 position = softExplosionFX.transform.position;
        position.x = pos.x;
        softExplosionFX.transform.position = position;
        position = softExplosionFX.transform.position;
        position.z = pos.z;
        softExplosionFX.transform.position = position;
        softExplosionFX.GetComponent<ParticleSystem>().Play();
    }

    public virtual void smokePuff(Vector3 pos)
    {
        smoke_puff_particle.transform.position = pos;
        // Clear removes particles still alive from the last puff before replaying, so only the new
        // burst shows.
        smoke_puff_particle.GetComponent<ParticleSystem>().Clear();
        smoke_puff_particle.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnConfetti(Vector3 pos)
    {
        // Height is fixed at 1.95 whatever pos.y is passed.
        pos.y = 1.95f;
        confetti.transform.position = pos;
        // Cleared first like smokePuff, so a new call replaces leftover confetti.
        confetti.GetComponent<ParticleSystem>().Clear();
        confetti.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnDeathExplosion(Vector3 pos)
    {
        deathExplosion.transform.position = pos;
        deathExplosion.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnSplash(Vector3 pos)
    {
        waterSplash.transform.position = pos;
        waterSplash.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnRockExplode(Vector3 pos)
    {
        rockExplode.transform.position = pos;
        rockExplode.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnRockExplodeBig(Vector3 pos)
    {
        rockExplodeBig.transform.position = pos;
        rockExplodeBig.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnCanonSpray(Vector3 pos)
    {
        canonSpray.transform.position = pos;
        canonSpray.GetComponent<ParticleSystem>().Play();
    }

    public virtual void spawnObject(Vector3 pos)
    {
        objectSpawn.transform.position = pos;
        objectSpawn.GetComponent<ParticleSystem>().Play();
    }
}
