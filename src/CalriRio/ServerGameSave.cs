using System;
using System.Collections.Generic;

namespace CalriRio
{
	/// <summary>
	/// The player's progress that GameSaveManager keeps: one public field a save key, each backed
	/// up in PlayerPrefs under its own name. The instance is rebuilt from those backups when first
	/// used, through CheckCorrupted.
	/// </summary>
	[Serializable]
	public class ServerGameSave : GameSave
	{
		private static ServerGameSave _instance;

		public static ServerGameSave instance
		{
			get
			{
				if (_instance == null)
				{
					Reload();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Drops the save in memory and reads it again from the PlayerPrefs backups.
		/// </summary>
		public static void Reload()
		{
			_instance = new ServerGameSave();
			_instance.CheckCorrupted();
		}

		public int coins;
		public int gems;
		public int deckSize;
		public int dailyLoginCount;
		public int whaleWorldCurrentMapId;
		public int whaleWorldHighestMapId;

		public Dictionary<int, int> ownedCardsLevelDict = new Dictionary<int, int>();
		public Dictionary<int, int> ownedCardsAmountDict = new Dictionary<int, int>();
		public Dictionary<int, int> ownedGadgetsDict = new Dictionary<int, int>();
		public Dictionary<int, int> ownedConsumableDict = new Dictionary<int, int>();
		public Dictionary<int, int> ownedResourcesDict = new Dictionary<int, int>();
		public Dictionary<int, int> unlockedWorldDict = new Dictionary<int, int>();
		public Dictionary<int, int> mapStarsDict = new Dictionary<int, int>();
	}
}
