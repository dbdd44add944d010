/*
 * Shows an intact model until hit, then disables the collider, swaps objects[0] for the hit model
 * objects[1], reports the hit to the game controller and hides both after 0.5 s.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class targetCol : MonoBehaviour
{
	public GameObject[] objects;
	public Animation anim;
	
	public BoxCollider col;
	
	public void resetObject()
	{
		col.enabled = true;
		
		anim.Play("default");
		
		objects[0].SetActive(true);
		objects[1].SetActive(false);
	}
	
	public void hideTarget()
	{
		col.enabled = false;
		
		objects[1].SetActive(true);
		objects[0].SetActive(false);
		
		anim.Play("hit");
		
		StartCoroutine(killObjects());
		
		gameController.ggc.destroyTarget();
	}
	
	public IEnumerator killObjects()
	{
		yield return new WaitForSeconds(0.5f);
		
		objects[1].SetActive(false);
		objects[0].SetActive(false);
	}
}
