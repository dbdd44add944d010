using UnityEngine;

using UnityEngine.PostProcessing;


public class mobileHelper : MonoBehaviour
{
	public PostProcessingBehaviour pp;

	public void togglePP(string enabled) {

	}


}
