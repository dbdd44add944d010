/*
 * Forwards damage from this collider object to its parent spinInfo.
 */
using UnityEngine;

public class spinHit : MonoBehaviour {
	public spinInfo parent;

	public virtual void hitSpin (int damage) {
		parent.hitSpin (damage);
	}
}
