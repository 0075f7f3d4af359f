using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Sign-in to Google Play Games / Game Center. Neither service exists on this platform, so the
	/// player is never signed in.
	/// </summary>
	public static class PlayGameCenterManager
	{
		/// <summary>
		/// The leaderboards the game has on Play Games / Game Center.
		/// </summary>
		public enum Leaderboard
		{
			BestMapCompleted
		}

		public static bool isAuthenticated { get { return false; } }

		/// <summary>
		/// isManual is set when the player asked for it (a button), not at launch.
		/// </summary>
		public static void TryAuthentication(bool isManual)
		{
			Debug.LogFormat("PlayGameCenterManager:TryAuthentication({0}) - Not signed in: no Play Games / Game Center service here.", isManual);
		}
	}
}
