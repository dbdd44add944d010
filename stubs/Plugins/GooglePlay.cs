// Stand-in for Stan's Assets Android Native: Google Play Games services (sign-in, leaderboards,
// achievements). A local service: Connect signs in one local player; scores and unlocked
// achievements are kept in memory, and each submit, unlock and leaderboards screen is logged.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_CONNECTED,
	STATE_DISCONNECTED,
	STATE_CONNECTING
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	CANCELED
}

public enum GPBoardTimeSpan
{
	TODAY,
	WEEK,
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public class GooglePlayConnectionResult
{
	public GooglePlayConnectionResult(GP_ConnectionResultCode code) { this.code = code; }

	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayResult
{
	public GooglePlayResult(bool succeeded) { IsSucceeded = succeeded; }

	public bool IsSucceeded { get; private set; }
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GP_LeaderboardResult(bool succeeded) : base(succeeded) { }
}

// The signed-in player.
public class GooglePlayerTemplate
{
	public GooglePlayerTemplate(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}

	public string playerId { get; private set; }
	public string name { get; private set; }
}

// A player's score on a board and its rank among the scores kept for that board.
public class GPScore
{
	public GPScore(string leaderboardId, string playerId, long longScore, int rank)
	{
		LeaderboardId = leaderboardId;
		PlayerId = playerId;
		LongScore = longScore;
		Rank = rank;
	}

	public string LeaderboardId { get; private set; }
	public string PlayerId { get; private set; }
	public long LongScore { get; private set; }
	public int Rank { get; private set; }
}

// A leaderboard: the best score of each player. Time span and collection are not told apart
// (one local, all-time list).
public class GPLeaderBoard
{
	private readonly Dictionary<string, long> best = new Dictionary<string, long>();

	public GPLeaderBoard(string id) { Id = id; }

	public string Id { get; private set; }

	internal bool HoldsScore { get { return best.Count > 0; } }

	internal void Keep(string playerId, long score)
	{
		long old;
		if (!best.TryGetValue(playerId, out old) || score > old) best[playerId] = score;
	}

	// The player's best score with its rank (1 = highest), or null if the player has no score here.
	public GPScore GetScoreByPlayerId(string playerId, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		long score;
		if (playerId == null || !best.TryGetValue(playerId, out score)) return null;
		int rank = 1;
		foreach (long other in best.Values)
			if (other > score) rank++;
		return new GPScore(Id, playerId, score, rank);
	}
}

// Sign-in to the service.
public class GooglePlayConnection
{
	public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_UNCONFIGURED;

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	// Signs in the local player; State becomes STATE_CONNECTED and ActionConnectionResultReceived
	// fires with a successful result.
	public void Connect()
	{
		if (State == GPConnectionState.STATE_CONNECTED) return;
		State = GPConnectionState.STATE_CONNECTING;
		Singleton<GooglePlayManager>.Instance.SignIn();
		State = GPConnectionState.STATE_CONNECTED;
		Action<GooglePlayConnectionResult> handler = ActionConnectionResultReceived;
		if (handler != null) handler(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
	}
}

// Leaderboards and achievements of the local player.
public class GooglePlayManager
{
	public const string LocalPlayerId = "local_player";

	private readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	// The signed-in player (null before Connect).
	public GooglePlayerTemplate player { get; private set; }

	// The boards answered by the last LoadLeaderBoards.
	public List<GPLeaderBoard> LeaderBoards { get; private set; } = new List<GPLeaderBoard>();

	public readonly List<string> UnlockedAchievements = new List<string>();

	public int LeaderBoardsUIShownCount { get; private set; }

	internal void SignIn()
	{
		if (player == null) player = new GooglePlayerTemplate(LocalPlayerId, "Local Player");
	}

	// Keeps the local player's best score for the board.
	public void SubmitScoreById(string leaderboardId, long score, string scoreTag)
	{
		GPLeaderBoard board;
		if (!boards.TryGetValue(leaderboardId, out board))
		{
			board = new GPLeaderBoard(leaderboardId);
			boards[leaderboardId] = board;
		}
		board.Keep(LocalPlayerId, score);
		UnityEngine.Debug.Log("GooglePlay score " + score + " submitted to " + leaderboardId);
	}

	// Answers through ActionLeaderboardsLoaded with the boards that hold a score.
	public void LoadLeaderBoards()
	{
		List<GPLeaderBoard> loaded = new List<GPLeaderBoard>();
		foreach (GPLeaderBoard board in boards.Values)
			if (board.HoldsScore) loaded.Add(board);
		LeaderBoards = loaded;
		Action<GooglePlayResult> handler = ActionLeaderboardsLoaded;
		if (handler != null) handler(new GooglePlayResult(true));
	}

	// The board with that id if it holds a score, else null.
	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		if (leaderboardId != null && boards.TryGetValue(leaderboardId, out board) && board.HoldsScore) return board;
		return null;
	}

	// Only records that the leaderboards screen was shown.
	public void ShowLeaderBoardsUI()
	{
		LeaderBoardsUIShownCount++;
		UnityEngine.Debug.Log("GooglePlay leaderboards shown");
	}

	// Keeps the id of the unlocked achievement (once).
	public void UnlockAchievementById(string id)
	{
		if (!UnlockedAchievements.Contains(id)) UnlockedAchievements.Add(id);
		UnityEngine.Debug.Log("GooglePlay achievement unlocked: " + id);
	}
}
