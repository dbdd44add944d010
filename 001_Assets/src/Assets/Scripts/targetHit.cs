/*
 * Swaps a target to its hit model, has the parent targetTrigger release its pickup, and hides the
 * hit model 0.2 s later.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class targetHit : MonoBehaviour
{
	public GameObject[] objects;
	public Animation anim;
	
	public targetTrigger parent;
	
	public BoxCollider col;
	
	public void resetObject()
	{
		col.enabled = true;
		
		anim.Play("default");
		
		objects[0].SetActive(true);
		objects[1].SetActive(false);
	}
	
	public IEnumerator hideTarget()
	{
		// Started on this component, so the release stops early if this object is disabled.
		StartCoroutine(parent.releasePickup());

		col.enabled = false;
		
		objects[1].SetActive(true);
		objects[0].SetActive(false);
		
		anim.Play("hit");
		
		yield return new WaitForSeconds(0.2f);
		
		objects[1].SetActive(false);
	}
}
