/*
 * Recycles a fixed set of background segments along z during a boss level and pushes the finish
 * marker ahead with them. resetBackGrounds runs on every enable: it lays the segments out 50 units
 * apart from a start point that depends on the world, and it places the finish. After that, each
 * spawnNextBackGround call moves one segment, picked in turn by background_index, to the far end.
 * showFinish sets completed, which stops any further moving.
 */
using System;
using UnityEngine;

[Serializable]
public class bossLevelController : MonoBehaviour
{
	public GameObject[] backgrounds;
	public BoxCollider[] background_triggers;
	public float background_z;
	public int background_index;
	public int cooldown;
	public Transform finishLevel;
	public int last_bg;
	public int currentWorld = 1;
	public bool completed;

	public virtual void spawnNextBackGround(int id)
	{
		if (!completed)
		{
			// The first call after a reset only raises cooldown and moves nothing; every later
			// call moves one segment.
			if (cooldown > 0)
			{
				// background_z tracks the farthest segment's z, so adding 50 places the recycled
				// segment just past it.
				background_z += 50;
				backgrounds[background_index].SetActive(false);
				// Toggling the object off and on re-runs its components' disable and enable
				// handlers.
				backgrounds[background_index].SetActive(true);
				var bgPos = (backgrounds[background_index].GetComponent(typeof(Transform)) as Transform).position;
				bgPos.z = background_z;
				(backgrounds[background_index].GetComponent(typeof(Transform)) as Transform).position = bgPos;
				background_triggers[background_index].enabled = true;
				var finishPos = finishLevel.position;
				finishPos.z = finishLevel.position.z + 50;
				finishLevel.position = finishPos;
				last_bg = id;
				background_index++;
				if (background_index >= backgrounds.Length) background_index = 0;
			}
			else cooldown++;
		}
	}

	public virtual void resetBackGrounds()
	{
		completed = false;

		int i;
		if (currentWorld == 3)
		{
			background_z = 35.55f;
			var finishPos = finishLevel.position;
			finishPos.z = 271.288f;
			finishLevel.position = finishPos;
		}
		else
		{
			background_z = 36.15f;
			var finishPos = finishLevel.position;
			finishPos.z = 222.1f;
			finishLevel.position = finishPos;
		}
		for (i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(true);
			var bgPos = (backgrounds[i].GetComponent(typeof(Transform)) as Transform).position;
			bgPos.z = background_z;
			(backgrounds[i].GetComponent(typeof(Transform)) as Transform).position = bgPos;
			background_z += 50;
		}
		// The loop ends one step past the last segment, so this leaves background_z at the
		// farthest one. With three segments in world 1 they sit at 36.15, 86.15 and 136.15, and
		// the loop ends at 186.15, which drops back to 136.15.
		background_z -= 50;
		background_index = 0;
		cooldown = 0;
	}

	public virtual void showFinish()
	{
		completed = true;
		gameController.ggc.completeBoss(0);
	}

	public virtual void OnEnable()
	{
		resetBackGrounds();
	}
}
