/*
 * Holds the vloerType string for a sector; resetSector is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class sectorController : MonoBehaviour {
	public string vloerType = "default";
	
	public void resetSector () {}
}
