/*
 * Rewinds the Animation clip named by type to zero and plays it.
 */
using UnityEngine;

[System.Serializable]
public class animController : MonoBehaviour
{
	public Animation anim;
	public string type = "spawn_small";
	
	public void resetAnim()
	{
		anim[type].time = 0;
		anim.Play(type);
	}
}
