/*
 * Clears pending local notifications when the app starts and, once the user has granted
 * permission, schedules a free-gift notification. The PlayerPrefs flag cbs_set_notification is set
 * to "yes" by a successful permission request and gates scheduling in setNotification.
 */
using UnityEngine;
using SA.Common.Time;

using SA.Common.Util;


public class Notifications : MonoBehaviour {

	// Use this for initialization
	void Start () {

		SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
		SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
		
	}
	
	/// <summary>
	/// Runs once the launch notification id is loaded, whatever the id is, and cancels all local
	/// notifications.
	/// </summary>
	void OnNotificationIdLoaded (int notificationid) {
		SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
		
	}

	public void askNotifcationPermission() {
		IOSNativeUtility.SetApplicationBagesNumber(0);
		SA.IOSNative.UserNotifications.NotificationCenter.CancelAllNotifications();
		SA.IOSNative.UserNotifications.NotificationCenter.RequestPermissions((result)=> {
			
			if(result.IsSucceeded) {
				PlayerPrefs.SetString("cbs_set_notification", "yes");
				setNotification();
			} 
			return;
		});
	}


	public void setNotification() {

		if(PlayerPrefs.GetString("cbs_set_notification") == "yes") {
			// Cancelling first keeps repeated calls from stacking gift notifications.
			SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
			
			AndroidNotificationBuilder notificationBuilder = new AndroidNotificationBuilder(IdFactory.NextId, "Free gift ready!", "Your free gift is ready to be opened!", 21600);
			SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(notificationBuilder);
			
			
			Debug.Log("notification set!");
		}
		
		
	}
	
}
