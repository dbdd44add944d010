/*
 * Replays the "fall" clip from its start. It must run as a coroutine, because the shake and sound
 * come delay seconds later; enabling returns it to "idle".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class boomVal : MonoBehaviour
{
	public Animation anim;
	public float delay = 0.5f;
	
	public IEnumerator laatBoomVallen()
	{
		anim["fall"].time = 0;
		anim.Play("fall");
		
		yield return new WaitForSeconds(delay);
		
		shakeManager.Shake(0.2f, 0.2f);
		gameController.ggc.sc.playSound(41);
	}
	
	public void OnEnable()
	{
		anim.Play("idle");
	}
}
