/*
 * Tracks which leaderboard and level the game is on, submits scores to Google Play, reports level
 * start, completion and failure to GameAnalytics, and caches the player's leaderboard ranks in
 * PlayerPrefs. Each board has a short id (the lb_ strings, also used for Game Center lookups) and
 * a separate Google Play id (the _an strings), and setLeaderBoard keeps current_leaderboard and
 * current_leaderboard_an paired. Start connects to Google Play. A successful connection records
 * the player and requests leaderboard data, and the load handler copies each board's all-time
 * global rank into PlayerPrefs. The Game Center handlers write friends-scoped ranks under the same
 * keys.
 */
using UnityEngine;
using System;

using SA.Common.Data;
using SA.Common.Models;
using SA.Common.Pattern;



public class Leaderboards : MonoBehaviour {


	/// <summary>
	/// Google Play player whose id OnLeaderBoardsLoaded looks up scores for. It is filled when a
	/// connection succeeds or when the board UI is opened while connected.
	/// </summary>
	public GooglePlayerTemplate player_id;

	/// <summary>
	/// Short id of the active board, set by setLeaderBoard. completeLevel and startLevel map it to
	/// an endless-mode level name.
	/// </summary>
	public  string current_leaderboard = "lb_tut";

	/// <summary>
	/// Short ids, compared against current_leaderboard and against the ids on Game Center score
	/// results, and passed to GameCenterManager.GetLeaderboard.
	/// </summary>
	private string endless_leaderboard = "lb_endless";
	private string endless_hangar_leaderboard = "lb_endless_hangar";
	private string endless_forest_leaderboard = "lb_endless_forest";
	private string endless_hh_leaderboard = "lb_endless_haunted_house";

	private string tutorial_leaderboard = "lb_tut";
	private string hangar_leaderboard = "lb_hangar";
	private string forest_leaderboard = "lb_forest";
	private string haunted_leaderboard = "lb_haunted_house";


	/// <summary>
	/// Google Play id that submitScore posts to. setLeaderBoard replaces it with the _an value
	/// paired with the short id it is given.
	/// </summary>
	public  string current_leaderboard_an = "lb_tut";

	/// <summary>
	/// Google Play ids, each paired with the short id of the same board declared above.
	/// </summary>
	private string endless_leaderboard_an = "ENDLESS_LEADERBOARD_ID";
	private string endless_hangar_leaderboard_an = "ENDLESS_HANGAR_LEADERBOARD_ID";
	private string endless_forest_leaderboard_an = "ENDLESS_FOREST_LEADERBOARD_ID";
	private string endless_hh_leaderboard_an = "ENDLESS_HAUNTED_HOUSE_LEADERBOARD_ID";

	private string tutorial_leaderboard_an = "TUTORIAL_LEADERBOARD_ID";
	private string hangar_leaderboard_an = "HANGAR_LEADERBOARD_ID";
	private string forest_leaderboard_an = "FOREST_LEADERBOARD_ID";
	private string haunted_leaderboard_an = "HAUNTED_HOUSE_LEADERBOARD_ID";



	/// <summary>
	/// Level label sent with World Mode progression events, e.g. "1-1".
	/// </summary>
	public string current_level = "1-1";

	/// <summary>
	/// Any value other than "world" makes startLevel and completeLevel report Endless Mode instead.
	/// </summary>
	public string current_gametype = "world";

	void Start() {
    	// Subscribe before connecting so the result of the Connect call below reaches the handler.
    	GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

		//connect if disconnected, or if not configured yet and
		//the connection wasn't canceled previously
		if (GooglePlayConnection.State == GPConnectionState.STATE_DISCONNECTED ||
			(GooglePlayConnection.State == GPConnectionState.STATE_UNCONFIGURED && PlayerPrefs.GetString("cb_user_signin_canceled") != "canceled")) {
			Singleton<GooglePlayConnection>.Instance.Connect();
	
		}
	}

	/// <summary>
	/// Handles the result of a Connect call made here or in showLeaderBoards. Success overwrites
	/// the canceled flag with "signed_in", stores the player and starts a leaderboard load. A
	/// CANCELED failure stores "canceled", so Start stops auto-connecting while the state is
	/// unconfigured. Other failures are only logged.
	/// </summary>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			PlayerPrefs.SetString("cb_user_signin_canceled", "signed_in");
			player_id = Singleton<GooglePlayManager>.Instance.player;
			GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
			Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
			LoadGameCenterInfo();
		} else {
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
			// The enum's name is compared as text, so only the CANCELED value sets the flag.
			if(result.code.ToString() == "CANCELED"){
				PlayerPrefs.SetString("cb_user_signin_canceled", "canceled");
			}
		}
	}

	/// <summary>
	/// When connected, opens the Google Play leaderboards UI and refreshes cached ranks. Otherwise
	/// it connects without checking the canceled flag, so a tap can sign in after an earlier
	/// cancel. This call does not open the UI once that connection succeeds.
	/// </summary>
	public void showLeaderBoards() {

		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
			player_id = Singleton<GooglePlayManager>.Instance.player;
			Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
			// OnLeaderBoardsLoaded removes itself when it runs, so it is added again before each
			// load request.
			GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
			Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
		} else {
    		Singleton<GooglePlayConnection>.Instance.Connect();
		}

	}

	//submit a score to the leaderbaord
	public void submitScore(int score) {
			// Targets current_leaderboard_an, so setLeaderBoard must run first for the score to
			// reach the matching board.
			Singleton<GooglePlayManager>.Instance.SubmitScoreById(current_leaderboard_an, score, string.Empty);
	}






	/// <summary>
	/// Makes lid the active board and looks up its Google Play id. For example, "lb_forest" gives
	/// FOREST_LEADERBOARD_ID. An unknown lid still becomes current_leaderboard, but
	/// current_leaderboard_an keeps its previous value, so later scores go to the last matched
	/// board.
	/// </summary>
	public void setLeaderBoard(string lid) {

		current_leaderboard = lid;

		if(lid == endless_leaderboard) {
			current_leaderboard_an = endless_leaderboard_an;
		} else if(lid == endless_hangar_leaderboard) {
			current_leaderboard_an = endless_hangar_leaderboard_an;
		} else if(lid == endless_forest_leaderboard) {
			current_leaderboard_an = endless_forest_leaderboard_an;
		} else if(lid == endless_hh_leaderboard) {
			current_leaderboard_an = endless_hh_leaderboard_an;
		} else if(lid == tutorial_leaderboard) {
			current_leaderboard_an = tutorial_leaderboard_an;
		} else if(lid == hangar_leaderboard) {
			current_leaderboard_an = hangar_leaderboard_an;
		} else if(lid == forest_leaderboard) {
			current_leaderboard_an = forest_leaderboard_an;
		} else if(lid == haunted_leaderboard) {
			current_leaderboard_an = haunted_leaderboard_an;
		}

	}


	public void setGameType(string type) {
		current_gametype = type;
	}


	public void setLevel(string lvl) {
		current_level = lvl;
	}


	/// <summary>
	/// Reports a World Mode failure for current_level whatever current_gametype holds.
	/// </summary>
	public void failLevel() {
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail  ,"World Mode", current_level);

	}

	/// <summary>
	/// World games report current_level. Other game types report Endless Mode with a name derived
	/// from current_leaderboard. For example, "lb_endless_hangar" yields "HANGAR", while a
	/// non-endless id such as "lb_forest" leaves the name empty.
	/// </summary>
	public void completeLevel(int score) {

		if(current_gametype == "world") {
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete  ,"World Mode",current_level, score);
		} else {
			string levelname = string.Empty;
			if(current_leaderboard == endless_leaderboard) {
				levelname = "MIX";
			} else if(current_leaderboard == endless_hangar_leaderboard) {
				levelname = "HANGAR";
			} else if(current_leaderboard == endless_forest_leaderboard) {
				levelname = "FOREST";
			} else if(current_leaderboard == endless_hh_leaderboard) {
				levelname = "HAUNTED HOUSE";
			}
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete  ,"Endless Mode",levelname, score);
		}

		
    }

	/// <summary>
	/// Uses the same naming as completeLevel without a score, so start and completion events of one
	/// run match while the game type and board stay unchanged.
	/// </summary>
	public void startLevel() {

		if(current_gametype == "world") {
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start  ,"World Mode",current_level);
		}else {
			string levelname = string.Empty;
			if(current_leaderboard == endless_leaderboard) {
				levelname = "MIX";
			} else if(current_leaderboard == endless_hangar_leaderboard) {
				levelname = "HANGAR";
			} else if(current_leaderboard == endless_forest_leaderboard) {
				levelname = "FOREST";
			} else if(current_leaderboard == endless_hh_leaderboard) {
				levelname = "HAUNTED HOUSE";
			}
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start  ,"Endless Mode",levelname);
		}

    }


	/// <summary>
	/// Game Center callback. It removes itself first, so each subscription handles one result. On
	/// success it logs each leaderboard set. If any sets exist, it then requests all eight boards
	/// by short id, and that count check runs even when the load failed.
	/// </summary>
	void OnLeaderboardSetsInfoLoaded (SA.Common.Models.Result res ) {
		ISN_Logger.Log ("OnLeaderboardSetsInfoLoaded", LogType.Log);
		GameCenterManager.OnLeaderboardSetsInfoLoaded -= OnLeaderboardSetsInfoLoaded;
		
		if(res.IsSucceeded) {
			foreach(GK_LeaderboardSet lbSet in GameCenterManager.LeaderboardSets) {
				ISN_Logger.Log (lbSet.Title, LogType.Log);
				ISN_Logger.Log (lbSet.Identifier, LogType.Log);
				ISN_Logger.Log (lbSet.GroupIdentifier, LogType.Log);
			}
		}
		

		if(GameCenterManager.LeaderboardSets.Count == 0) {
			return;
		}




		GameCenterManager.GetLeaderboard(tutorial_leaderboard);

		GameCenterManager.GetLeaderboard(hangar_leaderboard);
		GameCenterManager.GetLeaderboard(forest_leaderboard);
		GameCenterManager.GetLeaderboard(haunted_leaderboard);

		GameCenterManager.GetLeaderboard(endless_leaderboard);
		GameCenterManager.GetLeaderboard(endless_hangar_leaderboard);
		GameCenterManager.GetLeaderboard(endless_forest_leaderboard);
		GameCenterManager.GetLeaderboard(endless_hh_leaderboard);

	}



	/// <summary>
	/// Requests the same eight boards without looking at res.
	/// </summary>
	void OnLoaderboardsInfoLoaded( ISN_LoadSetLeaderboardsInfoResult res) {

		GameCenterManager.GetLeaderboard(tutorial_leaderboard);

		GameCenterManager.GetLeaderboard(hangar_leaderboard);
		GameCenterManager.GetLeaderboard(forest_leaderboard);
		GameCenterManager.GetLeaderboard(haunted_leaderboard);

		GameCenterManager.GetLeaderboard(endless_leaderboard);
		GameCenterManager.GetLeaderboard(endless_hangar_leaderboard);
		GameCenterManager.GetLeaderboard(endless_forest_leaderboard);
		GameCenterManager.GetLeaderboard(endless_hh_leaderboard);
		
	}




	/// <summary>
	/// On success, reads the current player's all-time friends-scoped score from the returned board
	/// and stores its rank under the PlayerPrefs key for that board's short id. Ids outside the
	/// eight known boards are ignored. The keys match those written by OnLeaderBoardsLoaded, so
	/// whichever service reports last sets the stored value.
	/// </summary>
	void OnScoreSubmitted (GK_LeaderboardResult result ) {
		if(result.IsSucceeded) {
			GK_Score uScore = result.Leaderboard.GetCurrentPlayerScore (GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
			
			
			if(uScore.LeaderboardId.Equals(endless_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_MIX", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(tutorial_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_TUTORIAL", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(hangar_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_HANGAR", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(forest_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_FOREST", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(haunted_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_HAUNTED HOUSE", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_hangar_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_HANGAR", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_forest_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_FOREST", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_hh_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_HAUNTED HOUSE", uScore.Rank);
			}

		}
	}


	/// <summary>
	/// Stores ranks with the same key mapping as OnScoreSubmitted.
	/// </summary>
	void OnLeadrboardInfoLoaded(GK_LeaderboardResult result) {

		if(result.IsSucceeded) {
			GK_Score uScore = result.Leaderboard.GetCurrentPlayerScore (GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
			
			if(uScore.LeaderboardId.Equals(endless_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_MIX", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(tutorial_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_TUTORIAL", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(hangar_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_HANGAR", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(forest_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_FOREST", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(haunted_leaderboard)) {
				PlayerPrefs.SetInt("rdr_worldrank_HAUNTED HOUSE", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_hangar_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_HANGAR", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_forest_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_FOREST", uScore.Rank);
			} else if(uScore.LeaderboardId.Equals(endless_hh_leaderboard)) {
				PlayerPrefs.SetInt("rdr_endless_worldrank_HAUNTED HOUSE", uScore.Rank);
			}
		}
	}



	/// <summary>
	/// Requests Google Play leaderboard data. The result arrives in OnLeaderBoardsLoaded.
	/// </summary>
	private void LoadGameCenterInfo() {
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
	}

	/// <summary>
	/// After a Google Play score result, reloads the boards so the cached ranks can pick up the new
	/// score. The result itself is not inspected.
	/// </summary>
	private void OnScoreSbumitted(GP_LeaderboardResult result) {
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
	}

	/// <summary>
	/// Copies the player's all-time global rank from each loaded Google Play board into
	/// PlayerPrefs. A board that GetLeaderBoard returns as null is skipped, and its stored rank is
	/// left as it was. Reading a rank uses player_id, which is set on connection. A failed load
	/// changes nothing.
	/// </summary>
	private void OnLeaderBoardsLoaded(GooglePlayResult result) {
		// Unsubscribe first so one subscription handles one load result.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		if(result.IsSucceeded) {
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				// Google Play ranks use the same keys as the Game Center handlers. For example,
				// the endless mix board's rank is stored under rdr_endless_worldrank_MIX.
				PlayerPrefs.SetInt("rdr_endless_worldrank_MIX", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_hangar_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_hangar_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_endless_worldrank_HANGAR", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_forest_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_forest_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_endless_worldrank_FOREST", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_hh_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(endless_hh_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_endless_worldrank_HAUNTED HOUSE", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(tutorial_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(tutorial_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_worldrank_TUTORIAL", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(hangar_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(hangar_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_worldrank_HANGAR", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(forest_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(forest_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_worldrank_FOREST", leaderboard_rank);
			}
			if(Singleton <GooglePlayManager>.Instance.GetLeaderBoard(haunted_leaderboard_an) != null) {
				GPLeaderBoard leaderboard = Singleton <GooglePlayManager>.Instance.GetLeaderBoard(haunted_leaderboard_an);
				int leaderboard_rank = leaderboard.GetScoreByPlayerId(
									player_id.playerId, 
									GPBoardTimeSpan.ALL_TIME, 
									GPCollectionType.GLOBAL).Rank;

				PlayerPrefs.SetInt("rdr_worldrank_HAUNTED HOUSE", leaderboard_rank);
			} 
		}
	}


}
