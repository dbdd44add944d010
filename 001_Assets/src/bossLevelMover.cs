/*
 * A trigger that either starts the chosen boss's forward move or asks the controller for the next
 * background. It then disables its own collider so it fires once until re-enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class bossLevelMover : MonoBehaviour
{
	public int id;
	public bossLevelController parent;
	public int boss_nmb = 1;
	public hangarBoss bm;
	public forestBossController bm2;
	public hhBoss bm3;
	public string type = "default";

	public virtual void nextLevel()
	{
		if (type == "move_back")
		{
			// boss_nmb selects bm, bm2 or bm3; any other value starts nothing.
			if (boss_nmb == 1)
			{
				StartCoroutine(bm.moveBoss("forward", 1.5f));
			}
			else if (boss_nmb == 2)
			{
				StartCoroutine(bm2.moveBoss("forward", 1.5f));
			}
			else if (boss_nmb == 3)
			{
				StartCoroutine(bm3.moveBoss("forward", 1.5f));
			}
		}
		else
		{
			parent.spawnNextBackGround(id);
		}
		(this.GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = false;
	}
}
