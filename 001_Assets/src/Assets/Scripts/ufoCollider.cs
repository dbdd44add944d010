/*
 * Passes hits on this collider on to the parent ufoController.
 */
using System;
using UnityEngine;

[Serializable]
public class ufoCollider : MonoBehaviour {
	public ufoController parent;

	public void hitUfo(int damage) {
		parent.hitUfo(damage);
	}
}
