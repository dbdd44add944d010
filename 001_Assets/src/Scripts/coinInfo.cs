/*
 * Coin component that turns off its trigger and crossfades to the collect animation when
 * collected, and restores both each time it is enabled.
 */
using UnityEngine;

[System.Serializable]
public class coinInfo : MonoBehaviour
{
	
	public int value = 1;	
	public Animation coinAnim;
	public Collider trigger;

	
	
	public virtual void collectCoin()
	{
		trigger.enabled = false;
		coinAnim.CrossFade("collect");
	}
	
	public virtual void resetCoin()
	{
		trigger.enabled = true;
		coinAnim.Play("idle");
		
	}
	
	public virtual void OnEnable()
	{
		resetCoin();
	}
}
