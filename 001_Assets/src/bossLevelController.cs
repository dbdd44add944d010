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
			if (cooldown > 0)
			{
				background_z += 50;
				backgrounds[background_index].SetActive(false);
				backgrounds[background_index].SetActive(true);
				var _1 = background_z;
				var _2 = (backgrounds[background_index].GetComponent(typeof(Transform)) as Transform).position;
				_2.z = _1;
				(backgrounds[background_index].GetComponent(typeof(Transform)) as Transform).position = _2;
				background_triggers[background_index].enabled = true;
				var _3 = finishLevel.position.z + 50;
				var _4 = finishLevel.position;
				_4.z = _3;
				finishLevel.position = _4;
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
			var _1 = 271.288f;
			var _2 = finishLevel.position;
			_2.z = _1;
			finishLevel.position = _2;
		}
		else
		{
			background_z = 36.15f;
			var _3 = 222.1f;
			var _4 = finishLevel.position;
			_4.z = _3;
			finishLevel.position = _4;
		}
		for (i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(true);
			var _5 = background_z;
			var _6 = (backgrounds[i].GetComponent(typeof(Transform)) as Transform).position;
			_6.z = _5;
			(backgrounds[i].GetComponent(typeof(Transform)) as Transform).position = _6;
			background_z += 50;
		}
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
