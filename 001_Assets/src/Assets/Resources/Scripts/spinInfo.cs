/*
 * An enemy with 125 health. Enabling it restarts its chosen animation at delay and speed and shows
 * its slijm and druppel objects by type. Each hit subtracts damage, plays the hit animation and
 * shakes the camera. At zero health or below, destroySpin scores 350, spawns an explosion and
 * hides the enemy.
 */
using UnityEngine;

public class spinInfo : MonoBehaviour {
	public int health = 125;
	public GameObject spin_obj;
	public GameObject slijm_obj;
	public GameObject druppel_obj;
	public Animator spinHit;
	public Animation animations;
	public float delay;
	public float speed = 1;
	public string type = "swing";
	public Transform exp_pos;

	public virtual void resetAnim() {
		spin_obj.SetActive(true);
		CancelInvoke ("resumeFly");
		animations [type].time = delay;
		animations [type].speed = speed;
		animations.Play (type);
		health = 125;
		// idle shows both extra objects, spit shows only druppel, and any other type shows
		// neither.
		if (type == "idle") {
			slijm_obj.SetActive(true);
			druppel_obj.SetActive(true);
		} else if (type == "spit") {
			slijm_obj.SetActive(false);
			druppel_obj.SetActive(true);
		} else {
			slijm_obj.SetActive(false);
			druppel_obj.SetActive(false);
		}
	}

	public virtual void OnEnable() {
		resetAnim ();
	}

	public virtual void hitSpin (int damage) {
		health-=damage;
		this.spinHit.Play ("hit",-1,0);
		shakeManager.Shake (0.05f,0.05f);
		if (health <= 0) destroySpin ();

	}

	public virtual void destroySpin () {
		shakeManager.Shake (0.2f, 0.2f);
		gameController.ggc.sc.playSound (37);
		gameController.ggc.pc.spawnExplosion (exp_pos.position);
		gameController.ggc.increaseScore (350, exp_pos, "score");
		gameController.ggc.destroyEnemy ("spider");
		spin_obj.SetActive(false);
		druppel_obj.SetActive(false);
	}
}
