/*
 * When the projectile touches an object tagged steenRol, it plays a sound, spawns an explosion,
 * shakes the camera and deactivates itself.
 */
using UnityEngine;

public class kanonsKogel : MonoBehaviour {

	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "steenRol") {
			gameController.ggc.sc.playSound(41);
			gameController.ggc.pc.spawnExplosion(gameObject.transform.position);
			shakeManager.Shake(0.025f, 0.1f);
			gameObject.SetActive(false);
		}
	}
}
