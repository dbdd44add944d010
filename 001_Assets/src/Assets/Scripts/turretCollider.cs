/*
 * Passes damage taken by this collider to its parent turretController.
 */
using System;
using UnityEngine;

[Serializable]
public class turretCollider : MonoBehaviour
{
	public turretController parent;
		
	public void hitTurret(int damage)
	{
		parent.hitTurret(damage);
	}
}
