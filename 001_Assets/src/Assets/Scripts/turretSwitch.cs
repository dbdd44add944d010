/*
 * Routes a switch by its type string: "activate_k" and "stop_k" drive the kanon, and any other
 * value goes to turretController.switchTurret.
 */
using System;
using UnityEngine;

[Serializable]
public class turretSwitch : MonoBehaviour {
	public string type = "activate";
	public turretController parent;
	public kanon parentk;

	public void switchTurret() {
		if(type == "activate_k"){
			parentk.startShooting();
		} else if(type == "stop_k"){
			parentk.stopShooting();
		} else {
			parent.switchTurret(type);
		}
	}
}
