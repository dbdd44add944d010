/*
 * Restarts the "roll" clip from zero on demand; enabling returns it to "idle".
 */
using UnityEngine;

[System.Serializable]
public class steenRol : MonoBehaviour
{
	public Animation anim;
	
	public void laatSteenRollen()
	{
		anim["roll"].time = 0;
		anim.Play("roll");
	}
	
	public void OnEnable()
	{
		anim.Play("idle");
	}
}
