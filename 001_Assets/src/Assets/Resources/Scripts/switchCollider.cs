/*
 * Routes a hit to the switch controller that matches type, passing its number nmb; unknown types
 * are ignored.
 */
using UnityEngine;

public class switchCollider : MonoBehaviour {
	public int nmb;
	public switchInfo controller;
	public tntSwitch controller_tnt;
	public string type = "default";

	public virtual void hitTrigger (){
		if (type == "default") StartCoroutine(controller.hitTrigger(nmb));
		else if (type == "tnt") StartCoroutine(controller_tnt.hitTrigger(nmb));
	}
}
