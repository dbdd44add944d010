/*
 * Holds a level container reference; its trigger handler does nothing.
 */
using UnityEngine;

public class level_trigger : MonoBehaviour {
	public levelContainer lc;

	public virtual void OnTriggerEnter(Collider other) {

	}
}
