/*
 * Swaps the plank for its broken model with a sound; OnEnable swaps back so each enable starts
 * whole.
 */
using UnityEngine;

[System.Serializable]
public class plankController : MonoBehaviour
{
	public GameObject plank;
	public GameObject plank_broken;
	
	public void breekPlank()
	{
		plank.SetActive(false);
		plank_broken.SetActive(true);
		
		gameController.ggc.sc.playSound(33);
	}
	
	public void OnEnable()
	{
		plank_broken.SetActive(false);
		plank.SetActive(true);
	}
}
