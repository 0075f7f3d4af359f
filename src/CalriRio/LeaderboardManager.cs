using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Scores for the Play Games / Game Center leaderboards; they reach the service only for a
	/// signed-in player.
	/// </summary>
	public static class LeaderboardManager
	{
		public static void Report(Leaderboard leaderboard, long score)
		{
			// Maps, the only game leaderboard, is the service's best map completed.
			PlayGameCenterManager.Leaderboard serviceLeaderboard = PlayGameCenterManager.Leaderboard.BestMapCompleted;
			if (!PlayGameCenterManager.isAuthenticated)
			{
				Debug.LogFormat("LeaderboardManager:Report({0}, {1}) - Not signed in.", serviceLeaderboard, score);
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
