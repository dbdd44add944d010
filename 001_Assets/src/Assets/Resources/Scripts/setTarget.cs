/*
 * Moves this object 50 units forward in z, then asks the endless controller to spawn the next
 * level.
 */
using UnityEngine;

public class setTarget : MonoBehaviour {
	public Transform endTarget;
	public endlessController elc;

	public virtual void finishLevel() {
		var newZ = transform.position.z + 50;
		var pos = transform.position;
		pos.z = newZ;
		transform.position = pos;
		elc.spawnNextLevel ();
	}
}
