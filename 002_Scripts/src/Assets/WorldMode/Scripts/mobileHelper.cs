/*
 * Bridges UI-callable actions to a post-processing toggle, Google Play achievements, Everyplay
 * recording, robot purchases and image sharing.
 */
using UnityEngine;

using UnityEngine.PostProcessing;


public class mobileHelper : MonoBehaviour
{
	public PostProcessingBehaviour pp;

	public void togglePP(string enabled) {
		// Enables post-processing for "1" or any casing of "true". Every other string disables it.
		pp.enabled = enabled == "1" || enabled.ToLower() == "true";
	}

	public void submitAchievement(string id) {
		SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
	}

	public void startRecording() {
		Everyplay.StartRecording();
	}

	public void BuyNonConsumable(string product) {
		progressController pg = gameController.ggc.pg;
		// Expects ids like "robot_3", which gives 3. A non-numeric suffix throws before any
		// purchase starts.
		int nmb = int.Parse(product.Substring("robot_".Length));
		AppStore.Purchase(product, (paid, reason) => {
			if(paid) StartCoroutine(pg.robotBought(nmb));
			else pg.showMessagePopup("PURCHASE FAILED", reason);
		});
	}

	public void shareImage(Texture2D image) {
		ShareSheet.ShareImage(image);
	}


}
