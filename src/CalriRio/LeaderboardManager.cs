using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Scores for the Play Games / Game Center leaderboards. The best score of each is kept in
	/// PlayerPrefs; it reaches the service only for a signed-in player.
	/// </summary>
	public static class LeaderboardManager
	{
		private const string PREF_LEADERBOARD = "Leaderboard";

		public static void Report(Leaderboard leaderboard, long score)
		{
			// Maps, the only game leaderboard, is the service's best map completed.
			PlayGameCenterManager.Leaderboard serviceLeaderboard = PlayGameCenterManager.Leaderboard.BestMapCompleted;
			string key = PREF_LEADERBOARD + serviceLeaderboard;
			long best;
			if (!long.TryParse(PlayerPrefs.GetString(key, "0"), out best) || score > best)
			{
				PlayerPrefs.SetString(key, score.ToString());
			}

			if (!PlayGameCenterManager.isAuthenticated)
			{
				Debug.LogFormat("LeaderboardManager:Report({0}, {1}) - Kept locally, not signed in.", serviceLeaderboard, score);
			}
		}

		/// <summary>
		/// The service shows its leaderboard screen to a signed-in player, so this signs in first.
		/// </summary>
		public static void ShowPlayGameCenterLeaderboard(PlayGameCenterManager.Leaderboard leaderboard)
		{
			if (!PlayGameCenterManager.isAuthenticated)
			{
				PlayGameCenterManager.TryAuthentication(true);
			}
		}
	}
}
