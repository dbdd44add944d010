/*
 * Passes its own type string on to the parent's switchKatapult.
 */
using UnityEngine;

[System.Serializable]
public class kpCollider : MonoBehaviour
{
	public string type = "activate";
	public kpController parent;
	
	public void switchKatapult()
	{
		parent.switchKatapult(type);
	}
}
