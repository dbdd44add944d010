/*
 * Reacts to the app losing and regaining focus on Android and iOS by pausing or resuming Everyplay
 * recording, optionally pausing the game, and disabling the UI hit area through SendMessage on ui.
 * It also forwards named counters to GameAnalytics as design events. allowPause, toggled by
 * enablePause and disablePause, decides whether an Android refocus pauses the game.
 */
using UnityEngine;

using SA.Common.Data;
using SA.Common.Models;
using SA.Common.Pattern;



using UnityEngine.UI;


using UnityEngine.SceneManagement;

public class NativeEvents : MonoBehaviour {

	public GameObject ui;

	public bool allowPause = false;


	void  Start () {
		Singleton<AndroidApp>.Instance.OnActivityResult += OnActivityResult;
	}

	private void OnActivityResult(AndroidActivityResult result) {
	}



	/// <summary>
	/// On refocus, the Google Play reconnect is attempted only when a recording was paused, and a
	/// stored canceled flag blocks it. disableHitarea is sent on both focus loss and gain.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
	

		if(hasFocus == false) {
			if(Everyplay.IsRecording() ) {
				Everyplay.PauseRecording();
			}

		}else {
			if(Everyplay.IsPaused()){
				Everyplay.ResumeRecording();

				if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED && PlayerPrefs.GetString("cb_user_signin_canceled") != "canceled")
					Singleton<GooglePlayConnection>.Instance.Connect();


				
			}
			if(allowPause) {
				ui.SendMessage("pauseGame");
				
			}
		}

		ui.SendMessage("disableHitarea");

	}

	public void enablePause() {
		allowPause = true;
	}
	public void disablePause() {
		allowPause = false;
	}

	//ios use this
	void OnApplicationDidBecomeActive () {
		IOSNativeUtility.SetApplicationBagesNumber(0);
		ui.SendMessage("checkFreeGift");
		if(Everyplay.IsPaused()) {
			Everyplay.ResumeRecording();

		
			
		}
		// Unlike OnApplicationFocus, this pauses the game whatever allowPause holds.
		ui.SendMessage("pauseGame");
		ui.SendMessage("disableHitarea");
		
	}

	void OnApplicationWillResignActive () {
		if(Everyplay.IsRecording()) {
			Everyplay.PauseRecording();
		}
		ui.SendMessage("disableHitarea");
	}





	public void trackEvent(string tracking_event) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(tracking_event);
	}

	public void trackMissions(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Mission Completed", nmb);
	}

	public void trackCrates(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Crates Destroyed", nmb);
	}

	public void trackEnemies(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Enemies Destroyed", nmb);
	}

	public void trackTargets(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Targets Destroyed", nmb);
	}

	public void trackCoins(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Coins Collected", nmb);
	}

	public void trackAccuracy(int nmb) {
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Accuracy", nmb);
	}

	public void trackDistance(int nmb) {
		// The event name is sent as written, trailing colon and space included.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Meters run: ", nmb);
	}



}
