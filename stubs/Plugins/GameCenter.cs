// Stand-in for Stan's Assets IOS Native: Game Center (GameCenterManager, GK_* types, ISN_Logger).
// The game signs in through Google Play here, so Game Center has nothing loaded.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using UnityEngine;

public enum GK_TimeSpan
{
	TODAY,
	WEEK,
	ALL_TIME
}

public enum GK_CollectionType
{
	GLOBAL,
	FRIENDS
}

public class GK_Score
{
	public GK_Score(string leaderboardId, int rank)
	{
		LeaderboardId = leaderboardId;
		Rank = rank;
	}

	public string LeaderboardId { get; private set; }
	public int Rank { get; private set; }
}

public class GK_Leaderboard
{
	// No scores are loaded from Game Center: always null.
	public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		return null;
	}
}

public class GK_LeaderboardSet
{
	public string Title;
	public string Identifier;
	public string GroupIdentifier;
}

public class GK_LeaderboardResult : Result
{
	public GK_LeaderboardResult(GK_Leaderboard leaderboard, bool succeeded) : base(succeeded)
	{
		Leaderboard = leaderboard;
	}

	public GK_Leaderboard Leaderboard { get; private set; }
}

public class ISN_LoadSetLeaderboardsInfoResult : Result
{
	public ISN_LoadSetLeaderboardsInfoResult(bool succeeded) : base(succeeded) { }
}

public static class GameCenterManager
{
#pragma warning disable 0067
	/// <summary>
	/// Never raised here, while IOS Native raises it once leaderboard set info loads.
	/// </summary>
	public static event Action<Result> OnLeaderboardSetsInfoLoaded;
#pragma warning restore 0067

	// No leaderboard sets are loaded.
	public static readonly List<GK_LeaderboardSet> LeaderboardSets = new List<GK_LeaderboardSet>();

	// Nothing is loaded from Game Center: always null.
	public static GK_Leaderboard GetLeaderboard(string id)
	{
		return null;
	}
}

public static class ISN_Logger
{
	public static void Log(string message, LogType logType)
	{
		Debug.Log("ISN: " + message);
	}
}
