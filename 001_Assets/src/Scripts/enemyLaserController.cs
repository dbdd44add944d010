/*
 * Pooled enemy projectile that moves toward a fixed target point each frame while moveBullet is
 * set. When it reaches the point or collides with something, it plays the hit particle at its own
 * position and deactivates itself. spawnLaser fires it from one transform at another transform's
 * current position. spawnSpike sends it 60 units along negative z.
 */
using UnityEngine;

[System.Serializable]
public class enemyLaserController : MonoBehaviour
{
public Vector3 target;
	public float speed = 4;
	public bool moveBullet;
	public GameObject hitParticle;
	public string type = "default";

	public virtual void Update()
	{
		if(moveBullet){		
			float step = speed * Time.deltaTime; // calculate distance to move
			transform.position = Vector3.MoveTowards(transform.position, target, step);
			
			if(type == "default")((Transform)GetComponent(typeof(Transform))).LookAt(target);
			// The exact comparison works because MoveTowards returns the target itself once it is
			// within one step.
			if(transform.position == target)
			{
				((Transform)hitParticle.GetComponent(typeof(Transform))).position = transform.position;
				((ParticleSystem)hitParticle.GetComponent(typeof(ParticleSystem))).Play();
				destroyBullet();	
			}			
		}	
			
	}

	public virtual void spawnLaser(Transform spawnPoint, Transform target_pos)
	{
		gameObject.SetActive(true);
		((Transform)GetComponent(typeof(Transform))).LookAt(target_pos);
		((Transform)GetComponent(typeof(Transform))).position = spawnPoint.position;
		target = target_pos.position;
		moveBullet = true;
		gameController.ggc.sc.playSound(0);
	}
	
	public virtual void spawnSpike(Transform spawnPoint)
	{
		gameObject.SetActive(true);
		Vector3 target_pos = spawnPoint.position;
		target_pos.z -= 60;
		// Spike type skips the per-frame LookAt, so the spike keeps the orientation it already
		// had.
		type = "spike";		
		((Transform)GetComponent(typeof(Transform))).position = spawnPoint.position;
		target = target_pos;
		moveBullet = true;		
	}	

	public virtual void destroyBullet()
	{
		moveBullet = false;
		gameObject.SetActive(false);
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		((Transform)hitParticle.GetComponent(typeof(Transform))).position = transform.position;
		((ParticleSystem)hitParticle.GetComponent(typeof(ParticleSystem))).Play();
		destroyBullet();
	}
}
