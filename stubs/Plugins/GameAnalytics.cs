// Stand-in for the GameAnalytics Unity SDK: each event is kept in a list and logged.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Undefined = 0,
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public static class GameAnalytics
	{
		// Events sent, e.g. "Progression:Complete:World Mode:1-1:500" or "Design:Coins Collected:12".
		public static readonly List<string> Events = new List<string>();

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Send("Progression:" + progressionStatus + ":" + progression01 + ":" + progression02);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Send("Progression:" + progressionStatus + ":" + progression01 + ":" + progression02 + ":" + score.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewDesignEvent(string eventName)
		{
			Send("Design:" + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Send("Design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Each event only goes into Events and the log, whereas the real SDK queues events for
		/// sending to the GameAnalytics servers.
		/// </summary>
		private static void Send(string ev)
		{
			Events.Add(ev);
			UnityEngine.Debug.Log("GameAnalytics " + ev);
		}
	}
}
