/*
 * A rolling spiked tyre. While push is set, FixedUpdate adds impulses toward negative z and hides
 * the tyre once it passes local z -50. Enabling the object resets health to 125, velocity and
 * position; resetPushTyre does the same and then starts pushing. destroySpike scores and explodes
 * the tyre, and stopSpike sends it back at z speed 10 with a camera shake.
 */
using UnityEngine;

public class spikeTyre : MonoBehaviour {
	public GameObject tyreObj;
	public Rigidbody rb;
	public Transform tyre;
	public Vector3 startPos;
	public float pushPower = 1;
	public bool push;
	public float maxSpeed = -20;
	public string type = "default";

	public virtual void Awake() {
		// Captured once, so resets of a default tyre return it to its scene position; other types
		// restart at local origin.
		startPos = tyre.localPosition;
	}

	public virtual void pushTyre() {
		push = true;
	}

	public virtual void resetPushTyre() {
		push = false;
		
		tyreObj.SetActive(true);
		
		((tyreHealth)tyreObj.GetComponent(typeof(tyreHealth))).health = 125;
		
		rb.velocity = new Vector3(0,0,0);
		
		if (type == "default") 
			tyre.localPosition = startPos; else tyre.localPosition = new Vector3(0,0,0);
		
		push = true;
		
	}
	
	public virtual void OnEnable() {
		resetTyre ();
	}

	public virtual void resetTyre() {
		push = false;
		
		tyreObj.SetActive(true);
		
		((tyreHealth)tyreObj.GetComponent(typeof(tyreHealth))).health = 125;
		
		rb.velocity = new Vector3(0,0,0);
		
		if (type == "default") tyre.localPosition = startPos; else tyre.localPosition = new Vector3(0,0,0);
	}

	public virtual void FixedUpdate() {
		if (push) {
			
			// maxSpeed is negative, so impulses continue until the tyre moves toward negative z
			// faster than 20 units per second by default.
			if (rb.velocity.z > maxSpeed) rb.AddForce(-pushPower * tyre.transform.forward + new Vector3(0, 0, -pushPower), ForceMode.Impulse);
			
			if (tyre.localPosition.z < -50) killTyre(); 
		}
	}
	
	public virtual void destroySpike() {
		gameController.ggc.sc.playSound(40);
		gameController.ggc.destroyEnemy("spike");
		gameController.ggc.increaseScore(250, tyre, "score");
		gameController.ggc.pc.spawnExplosion(tyre.position);
		tyreObj.SetActive(false);
	}

	public virtual void killTyre() {
		tyreObj.SetActive(false);
		push = false;
	}

	public virtual void stopSpike () {
		rb.velocity = new Vector3(0, 0, 10);
		shakeManager.Shake (0.1f,0.1f);
	}
}
