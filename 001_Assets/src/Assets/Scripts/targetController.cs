/*
 * On enable resets every target and plays the clip named by type, starting delay seconds in and at
 * speed times normal rate.
 */
using System;
using UnityEngine;

[Serializable]
public class targetController : MonoBehaviour
{
	public Animation anim;
	public targetCol[] targets;
	
	public string type = "circle";
	public float speed = 1;
	public float delay;
	
	public void loadAnimation()
	{	
		for(var i = 0; i < targets.Length; i++)
		{
			targets[i].resetObject();
		}
		
		anim[type].time = delay;
		anim[type].speed = speed; 
		anim.Play(type);
	}
	
	public void OnEnable()
	{
		loadAnimation();
	}
}
