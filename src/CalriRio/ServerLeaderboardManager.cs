using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// The server leaderboard of the Endless world. A leaderboard runs for a set time: its scores
	/// rank the players, reaching a score threshold gives a score reward, and when it ends the
	/// server gives a rank reward, received on the next initialization. Highscores rank players
	/// over all leaderboards.
	/// </summary>
	public static class ServerLeaderboardManager
	{
		private const string PREF_LAST_SEEN_LEADERBOARD_ID = "ServerLeaderboardLastSeenId";

		public static event UnityAction<bool> toggledEvent;
		public static event UnityAction initializedEvent;
		public static event UnityAction newTriggeredEvent;
		public static event UnityAction scoresUpdatedEvent;
		public static event UnityAction highscoresUpdatedEvent;
		public static event UnityAction<int> myScoreUpdateEvent;

		public static bool isInitialized { get; private set; }
		public static bool hasNewLeaderboard { get; private set; }
		/// <summary>
		/// A rank reward of an ended leaderboard was received and not yet shown.
		/// </summary>
		public static bool hasReward { get; private set; }
		public static int myScore { get; private set; }
		public static DateTime currentLeaderboardEndDateTime { get; private set; }

		public static List<ServerLeaderboardScore> scores = new List<ServerLeaderboardScore>();
		public static List<ServerLeaderboardScore> highscores = new List<ServerLeaderboardScore>();
		public static ServerLeaderboardScore playerLeaderboardScore { get; private set; }
		public static ServerLeaderboardScore playerLeaderboardHighScore { get; private set; }
		/// <summary>
		/// Ascending by key: the last rank of each bracket.
		/// </summary>
		public static List<ServerLeaderboardReward> rankRewards = new List<ServerLeaderboardReward>();
		/// <summary>
		/// Ascending by key: the score to reach.
		/// </summary>
		public static List<ServerLeaderboardReward> scoreRewards = new List<ServerLeaderboardReward>();

		private static bool _isInitializing;
		private static int _leaderboardId;
		private static UnityAction _initializedAction;

		/// <summary>
		/// False while not initialized: initialization starts and onInitialized runs once it is done.
		/// </summary>
		public static bool CheckInitialized(UnityAction onInitialized)
		{
			if (isInitialized) { return true; }

			_initializedAction = onInitialized;
			Init();
			return false;
		}

		/// <summary>
		/// Drops what was received and initializes again.
		/// </summary>
		public static void Reset()
		{
			isInitialized = false;
			_isInitializing = false;
			Init();
		}

		public static void Toggle(bool doShow)
		{
			Init();

			if (toggledEvent != null) { toggledEvent(doShow); }

			// Cleared after the screen has read them, so it opens on the rewards the first time.
			if (doShow && isInitialized)
			{
				hasReward = false;
				hasNewLeaderboard = false;
				PlayerPrefs.SetInt(PREF_LAST_SEEN_LEADERBOARD_ID, _leaderboardId);
			}
		}

		/// <summary>
		/// Tells the listeners the player's score of the current leaderboard.
		/// </summary>
		public static void SetMyScore()
		{
			Init();

			if (myScoreUpdateEvent != null) { myScoreUpdateEvent(myScore); }
		}

		private static void SetMyScore(int score)
		{
			// Each threshold crossed by this score gives its reward once.
			foreach (ServerLeaderboardReward slReward in scoreRewards)
			{
				if (isInitialized && myScore < slReward.key && score >= slReward.key)
				{
					ObtainReward(slReward.reward);
				}
			}

			myScore = score;
			SetMyScore();
		}

		private static void Init()
		{
			if (isInitialized || _isInitializing) { return; }

			_isInitializing = true;
			ServerPlayerManager.CheckRegistered(
				() => ServerManager.Get("leaderboard/[gameId]/[playerId]", OnLeaderboardReceived, OnInitFailed),
				OnInitFailed);
		}

		private static void OnInitFailed(string error)
		{
			Debug.LogWarningFormat("ServerLeaderboardManager:Init - Failed: error={0}", error);
			_isInitializing = false;
		}

		private static void OnLeaderboardReceived(Hashtable result)
		{
			_leaderboardId = Convert.ToInt32(result["id"]);
			currentLeaderboardEndDateTime = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(result["end"])).UtcDateTime;
			rankRewards = ParseRewards((ArrayList)result["rankRewards"]);
			scoreRewards = ParseRewards((ArrayList)result["scoreRewards"]);
			SetMyScore(Convert.ToInt32(result["score"]));

			Hashtable reward = result["reward"] as Hashtable;
			if (reward != null)
			{
				Debug.LogFormat("ServerLeaderboardManager - Rank {0} reward of leaderboard {1} received.", reward["rank"], reward["leaderboardId"]);
				ObtainReward(new Reward(ParseItems((ArrayList)reward["items"])));
				hasReward = true;
			}

			isInitialized = true;
			_isInitializing = false;

			if (PlayerPrefs.GetInt(PREF_LAST_SEEN_LEADERBOARD_ID, 0) != _leaderboardId)
			{
				hasNewLeaderboard = true;
				if (newTriggeredEvent != null) { newTriggeredEvent(); }
			}

			GetScores();
			GetHighscores();

			if (initializedEvent != null) { initializedEvent(); }

			if (_initializedAction != null)
			{
				UnityAction action = _initializedAction;
				_initializedAction = null;
				action();
			}
		}

		public static void PostScores(int score, int highscore)
		{
			ServerPlayerManager.CheckRegistered(() =>
			{
				ServerManager.Post("scores/[gameId]/[playerId]",
					new Dictionary<string, string> { { "score", score.ToString() }, { "highscore", highscore.ToString() } },
					(Hashtable result) =>
					{
						SetMyScore(Convert.ToInt32(result["score"]));
						GetScores();
						GetHighscores();
					}, OnRequestFailed);
			}, OnRequestFailed);
		}

		public static void GetScores()
		{
			ServerManager.Get("scores/[gameId]/[playerId]", (Hashtable result) =>
			{
				ServerLeaderboardScore playerScore;
				scores = ParseRanking(result, out playerScore);
				playerLeaderboardScore = playerScore;
				if (scoresUpdatedEvent != null) { scoresUpdatedEvent(); }
			}, OnRequestFailed);
		}

		public static void GetHighscores()
		{
			ServerManager.Get("highscores/[gameId]/[playerId]", (Hashtable result) =>
			{
				ServerLeaderboardScore playerScore;
				highscores = ParseRanking(result, out playerScore);
				playerLeaderboardHighScore = playerScore;
				if (highscoresUpdatedEvent != null) { highscoresUpdatedEvent(); }
			}, OnRequestFailed);
		}

		private static void OnRequestFailed(string error)
		{
			Debug.LogWarningFormat("ServerLeaderboardManager - Request failed: error={0}", error);
		}

		private static void ObtainReward(Reward reward)
		{
			foreach (Item item in reward.items)
			{
				item.Obtain();
			}
		}

		private static List<ServerLeaderboardScore> ParseRanking(Hashtable result, out ServerLeaderboardScore playerScore)
		{
			List<ServerLeaderboardScore> list = new List<ServerLeaderboardScore>();
			foreach (Hashtable row in (ArrayList)result["ranking"])
			{
				list.Add(ParseScore(row));
			}
			playerScore = ParseScore((Hashtable)result["player"]);
			return list;
		}

		private static ServerLeaderboardScore ParseScore(Hashtable row)
		{
			return new ServerLeaderboardScore(Convert.ToInt32(row["playerId"]), Convert.ToInt32(row["rank"]), row["name"] as string, Convert.ToInt32(row["score"]));
		}

		private static List<ServerLeaderboardReward> ParseRewards(ArrayList rewards)
		{
			List<ServerLeaderboardReward> list = new List<ServerLeaderboardReward>();
			foreach (Hashtable reward in rewards)
			{
				list.Add(new ServerLeaderboardReward(Convert.ToInt32(reward["key"]), new Reward(ParseItems((ArrayList)reward["items"]))));
			}
			return list;
		}

		private static Item[] ParseItems(ArrayList items)
		{
			List<Item> list = new List<Item>();
			foreach (Hashtable item in items)
			{
				list.Add(new Item(Convert.ToInt32(item["id"]), (ItemType)Enum.Parse(typeof(ItemType), (string)item["itemType"]), Convert.ToInt32(item["amount"])));
			}
			return list.ToArray();
		}
	}
}
