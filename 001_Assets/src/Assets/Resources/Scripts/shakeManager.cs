/*
 * Shakes the camera through static state, so any script can call Shake without holding a
 * reference. Start records the camera and its rest pose. Shake sets or raises duration and
 * magnitude and restarts the timing. Update then offsets the camera randomly in x and y each frame
 * and restores the rest pose once the shake runs out.
 */
using UnityEngine;

[System.Serializable]
public class shakeManager : MonoBehaviour {

	public Transform cameraObject;
	
	[System.NonSerialized]
	static public Vector3 originalPosition;
	
	[System.NonSerialized]
	static public Quaternion originRotation;
	
	[System.NonSerialized]
	static public Transform cam;
	
	//says if camera is shaking
	[System.NonSerialized]
	static public bool start_shake;
	//how long shake lasts
	[System.NonSerialized]
	static public float shakeTime;
	//how long sinc camera shake began
	[System.NonSerialized]
	static public float elapsed = 0.0f;
	//x shake
	[System.NonSerialized]
	static public float randomX;
	//y shake
	[System.NonSerialized]
	static public float randomY;
	
	[System.NonSerialized]
	static public float duration;
	
	[System.NonSerialized]
	static public float magnitude;

	public virtual void Start() {
		//Store initial position
		cam = cameraObject;
		originalPosition = cam.localPosition;
		originRotation = cam.localRotation;
	}
	
	
	// Update is called once per frame
	public virtual void Update () {
		//if shaking
		if (start_shake) {

			// shakeTime is the fraction completed, so the shake ends after about duration seconds.
			if (shakeTime <= 1) {

				shakeTime += Time.deltaTime / duration;
				
				elapsed += Time.deltaTime;
				
				var percentComplete = elapsed / duration;
				
				// The damper stays at full strength for three quarters of the shake, then falls
				// linearly to zero; at 87.5 percent, 4*0.875-3 = 0.5 gives a damper of 0.5.
				var damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
				
				// shake left and right
				randomX = Random.Range(-magnitude, magnitude) * damper;
				
				randomY = Random.Range(-magnitude, magnitude) * damper;
				
				cam.localPosition = new Vector3(originalPosition.x + randomX, originalPosition.y + randomY, originalPosition.z);
				
			} else {

				cam.localPosition = originalPosition;
				
				cam.localRotation = originRotation;
				
				start_shake = false;
				
				shakeTime = 0;
				
				elapsed = 0;
				
			}
		}
	}
	public static void Shake(float amount, float dur) {
		cam.localPosition = originalPosition;
		
		shakeTime = 0;
		
		elapsed = 0;
		
		// A running shake keeps the larger duration and magnitude, so a weaker call never shortens
		// or softens it.
		if (start_shake) {
		
			if (duration < dur) duration = dur;
		
			if (magnitude < amount) magnitude = amount;
		
		} else {
		
			magnitude = amount;
		
			duration = dur;
		
			start_shake = true;
		}
	}
}
