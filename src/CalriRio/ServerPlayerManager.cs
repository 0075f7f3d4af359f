using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// The player's account on the game server: an id the server gives on first use and the name
	/// shown on the leaderboards, both kept in PlayerPrefs.
	/// </summary>
	public static class ServerPlayerManager
	{
		private const string PREF_PLAYER_ID = "ServerPlayerId";
		private const string PREF_PLAYER_NAME = "ServerPlayerName";

		/// <summary>
		/// Raised with the new name once the server has taken it.
		/// </summary>
		public static event UnityAction<string> nameChangeEvent;

		/// <summary>
		/// 0 until the server has registered the player.
		/// </summary>
		public static int playerId { get { return PlayerPrefs.GetInt(PREF_PLAYER_ID, 0); } }

		public static string playerName { get { return PlayerPrefs.GetString(PREF_PLAYER_NAME, string.Empty); } }

		public static bool hasPlayerName { get { return !string.IsNullOrEmpty(playerName); } }

		/// <summary>
		/// Registers the player on the server when it has no id yet, then calls onComplete.
		/// </summary>
		public static void CheckRegistered(UnityAction onComplete, UnityAction<string> onFail)
		{
			if (playerId > 0)
			{
				onComplete();
				return;
			}

			ServerManager.Post("players/[gameId]", new Dictionary<string, string> { { "name", playerName } }, (Hashtable result) =>
			{
				PlayerPrefs.SetInt(PREF_PLAYER_ID, System.Convert.ToInt32(result["id"]));
				PlayerPrefs.Save();
				onComplete();
			}, onFail);
		}

		public static void ChangePlayerName(string name)
		{
			CheckRegistered(() =>
			{
				ServerManager.Post("players/[gameId]/[playerId]", new Dictionary<string, string> { { "name", name } }, (Hashtable result) =>
				{
					string newName = result["name"] as string;
					PlayerPrefs.SetString(PREF_PLAYER_NAME, newName);
					PlayerPrefs.Save();
					if (nameChangeEvent != null) { nameChangeEvent(newName); }
				}, OnChangePlayerNameFailed);
			}, OnChangePlayerNameFailed);
		}

		private static void OnChangePlayerNameFailed(string error)
		{
			Debug.LogWarningFormat("ServerPlayerManager:ChangePlayerName - Failed: error={0}", error);
		}
	}
}
