/*
 * A boss door that takes damage. spawnTarget opens it at full health. hitTarget subtracts damage
 * at most once per 0.1 seconds and fades in a hit overlay as health drops. When health reaches
 * zero, it closes the door, starts the owning boss's damage coroutine and adds score. boss_nmb
 * picks which of the three boss references is told. closeDoor and resetDoor shut the door without
 * dealing damage.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class bossTarget : MonoBehaviour
{
	public bool active;
	public int boss_nmb = 1;
	public hangarBoss parent;
	public forestBossController parent2;
	public hhBoss parent3;
	public float health = 100f;
	public float max_health = 100f;
	public Animation anim;
	public MeshRenderer hitMat;
	public int speed = 1;
	public bool timed_out;

	public virtual void spawnTarget()
	{
		health = max_health;
		var hitColor = hitMat.material.color;
		hitColor.a = 0;
		hitMat.material.color = hitColor;
		// Boss 2 doors animate at double speed; nothing here sets speed back to 1.
		if (boss_nmb == 2) speed = 2;
		anim["open"].speed = speed;
		anim["open"].time = 0;
		anim.Play("open");
		active = true;
	}

	public virtual void hitTarget(int damage)
	{
		// timed_out stays set until resetTimeOut clears it, so a burst of hits within 0.1 seconds
		// counts once.
		if ((active == true) && !timed_out)
		{
			health -= damage;
			timed_out = true;
			anim["hit"].speed = speed;
			anim["hit"].time = 0;
			anim.Play("hit");
			shakeManager.Shake(0.15f, 0.15f);
			if (health > 0)
			{
				var hitColor = hitMat.material.color;
				// Alpha equals the fraction of health lost: with max_health 100 and health 25,
				// alpha is 0.75.
				hitColor.a = 1 - health / max_health;
				if (hitColor.a >= 1) hitColor.a = 1;
				else if (hitColor.a <= 0) hitColor.a = 0;
				hitMat.material.color = hitColor;
			}
			else if (health <= 0)
			{
				// Clearing active first makes any later hits on this door do nothing.
				active = false;
				anim["close"].speed = speed;
				anim["close"].time = 0;
				anim.Play("close");
				if (boss_nmb == 1)
				{
					parent.doors_closed = true;
					gameController.ggc.pc.spawnExplosion(parent.particleSpawnPoints[parent.activeDoor].position);
					StartCoroutine(parent.damageBoss());
				}
				else if (boss_nmb == 2)
				{
					parent2.doors_closed = true;
					gameController.ggc.pc.spawnExplosion(parent2.particleSpawnPoints[parent2.activeDoor].position);
					StartCoroutine(parent2.damageBoss());
				}
				else if (boss_nmb == 3)
				{
					parent3.doors_closed = true;
					gameController.ggc.pc.spawnExplosion(parent3.particleSpawnPoints[parent3.activeDoor].position);
					StartCoroutine(parent3.damageBoss());
				}
				gameController.ggc.increaseScore(150, this.transform, "score");
			}
			StartCoroutine(resetTimeOut());
		}
	}

	public virtual IEnumerator resetTimeOut()
	{
		yield return new WaitForSeconds(0.1f);
		timed_out = false;
	}

	public virtual void closeDoor()
	{
		active = false;
		health = 0;
		anim["close"].speed = speed;
		anim["close"].time = 0;
		anim.Play("close");
	}

	public virtual void resetDoor()
	{
		if (active == true) closeDoor();
		else
		{
			// Speed 0 at time 0 holds the door on the first frame of "open" without playing it.
			anim["open"].speed = 0;
			anim["open"].time = 0;
			anim.Play("open");
		}
		// Both branches leave the door inactive at full health, ready for spawnTarget.
		active = false;
		health = max_health;
	}
}
