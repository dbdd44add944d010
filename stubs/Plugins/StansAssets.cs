// Stand-in for Stan's Assets (Android Native / IOS Native) common pieces and local notifications:
// Singleton<T>, IdFactory, Result, AndroidNotificationManager/Builder, AndroidApp,
// NotificationCenter and IOSNativeUtility. They act as a device's notification list in memory.
using System;
using System.Collections.Generic;

namespace SA.Common.Pattern
{
	// One shared instance per type T, made on first use.
	public static class Singleton<T> where T : class, new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null) instance = new T();
				return instance;
			}
		}
	}
}

namespace SA.Common.Models
{
	// The outcome of a plug-in request.
	public class Result
	{
		public Result() : this(true) { }
		public Result(bool succeeded) { IsSucceeded = succeeded; }

		public bool IsSucceeded { get; private set; }
		public bool IsFailed { get { return !IsSucceeded; } }
	}
}

namespace SA.Common.Util
{
	// Hands out increasing ids (notification ids).
	public static class IdFactory
	{
		private static int last;
		public static int NextId { get { return ++last; } }
	}
}

namespace SA.Common.Data
{
	// Placeholder so `using SA.Common.Data;` compiles; the scripts use no type from it.
	internal static class DataNamespacePlaceholder { }
}

namespace SA.Common.Time
{
	// Placeholder so `using SA.Common.Time;` compiles; the scripts use no type from it.
	internal static class TimeNamespacePlaceholder { }
}

namespace SA.IOSNative.UserNotifications
{
	// The iOS notification centre. It works on the same device notification list as
	// AndroidNotificationManager; permission is always granted.
	public static class NotificationCenter
	{
		public static bool PermissionGranted { get; private set; }

		public static void CancelAllNotifications()
		{
			SA.Common.Pattern.Singleton<global::AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
		}

		/// <summary>
		/// Grants permission and calls back at once, with no prompt. On an iOS device the user
		/// answers a system prompt and may refuse.
		/// </summary>
		public static void RequestPermissions(Action<SA.Common.Models.Result> callback)
		{
			PermissionGranted = true;
			if (callback != null) callback(new SA.Common.Models.Result(true));
		}
	}
}

// A local notification to schedule: id, title, message and delay in seconds.
public class AndroidNotificationBuilder
{
	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}

	public int Id { get; private set; }
	public string Title { get; private set; }
	public string Message { get; private set; }
	// Delay before the notification shows, in seconds.
	public int Time { get; private set; }
}

// The notification list of the device (scheduled local notifications).
public class AndroidNotificationManager
{
	public readonly List<AndroidNotificationBuilder> ScheduledNotifications = new List<AndroidNotificationBuilder>();

	// Id of the notification the app was launched from (0: not launched from a notification).
	public int LaunchNotificationId;

	public event Action<int> OnNotificationIdLoaded;

	public void LocadAppLaunchNotificationId()
	{
		Action<int> handler = OnNotificationIdLoaded;
		if (handler != null) handler(LaunchNotificationId);
	}

	/// <summary>
	/// Only records the builder. Nothing is ever shown after Time seconds.
	/// </summary>
	public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		ScheduledNotifications.Add(builder);
	}

	public void CancelAllLocalNotifications()
	{
		ScheduledNotifications.Clear();
	}
}

// iOS utility calls: only the app badge number.
public static class IOSNativeUtility
{
	public static int ApplicationBadgeNumber { get; private set; }

	public static void SetApplicationBagesNumber(int count)
	{
		ApplicationBadgeNumber = count;
	}
}

// The result of an Android activity started by the app.
public class AndroidActivityResult
{
	public int RequestId;
	public int ResultCode;
}

// The Android application. No activity is ever started here, so OnActivityResult never fires.
public class AndroidApp
{
#pragma warning disable 0067
	public event Action<AndroidActivityResult> OnActivityResult;
#pragma warning restore 0067
}
