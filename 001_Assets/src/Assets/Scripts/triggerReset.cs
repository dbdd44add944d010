/*
 * When an object tagged Player enters, resets each listed object through resetTrigger if it has a
 * triggerCollider, and otherwise by deactivating and reactivating it so that its OnEnable runs
 * again.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerReset : MonoBehaviour
{
	public GameObject[] triggers;
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
			resetObjects();
	}
	
	public void resetObjects()
	{
		var i = 0;
		
		for(i = 0; i<triggers.Length; i++)
		{
			if( (triggers[i].GetComponent(typeof(triggerCollider)) as triggerCollider) != null)
				(triggers[i].GetComponent(typeof(triggerCollider)) as triggerCollider).resetTrigger();
			else
			{
				triggers[i].SetActive(false);
				triggers[i].SetActive(true);
			}
		}
	}
}
