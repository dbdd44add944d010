/*
 * Holds a pickup frozen in place on a swinging rotator. releasePickup, started by the targetHit
 * hit, stops the swing, hides the container and lets the pickup drop straight down, then hides the
 * target 0.5 s later. resetTarget, run on enable, restores the pickup position, its constraints
 * and the target.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class targetTrigger : MonoBehaviour
{
	public Animation targetAnim;
	public Animation rotator;
	public GameObject targetObj;
	
	public Rigidbody rb;
	
	public Transform pickup_obj;
	public Vector3 pickup_pos;
	
	public GameObject containerObj;
	
	public void resetTarget()
	{
		containerObj.SetActive(true);
		targetObj.SetActive(true);
		
		rb.constraints = RigidbodyConstraints.FreezePosition;
		rb.useGravity = false;
		pickup_obj.localPosition = pickup_pos;
		
		(targetObj.GetComponent(typeof(targetHit)) as targetHit).resetObject();
		
		rotator.Play("swing");
	}
	
  	public IEnumerator releasePickup()
	{
		rotator.Stop();
		
		containerObj.SetActive(false);
		
		rb.useGravity = true;
		rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
	
		yield return new WaitForSeconds(0.5f);
		
		targetObj.SetActive(false);
	}
	
	public void OnEnable()
	{
		resetTarget();
	}
}
