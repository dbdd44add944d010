/*
 * Turning the trigger off on collect blocks a second pickup while "collect" cross-fades; OnEnable
 * re-arms it and plays "idle".
 */
using UnityEngine;

[System.Serializable]
public class energyInfo : MonoBehaviour
{
	public float value = 0.1f;
	public Animation energyAnim;
	public Collider trigger;
	
	public void collectEnergy()
	{
		trigger.enabled = false;
		energyAnim.CrossFade("collect");
	}
	
	public void OnEnable()
	{
		trigger.enabled = true;
		energyAnim.Play("idle");
	}
}
