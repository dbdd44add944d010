using UnityEngine;

public class shieldInfo : MonoBehaviour {
	public ParticleSystem particles;

	/// <summary>
	/// Plays particles with a 0.1 magnitude shake lasting 0.1 seconds.
	/// </summary>
	public virtual void deflectLaser () {
		particles.Play ();
		shakeManager.Shake (0.1f,0.1f);
	}

}
