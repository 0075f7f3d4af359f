using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// Reads and writes the game save by key. A key that is a field of ServerGameSave sets that
	/// field and its PlayerPrefs backup; any other key is kept in PlayerPrefs only. A key never
	/// set reads as the default given.
	/// </summary>
	public static class GameSaveManager
	{
		public static event UnityAction gameSaveUpdatedEvent;

		public static int GetInt(string key, int defaultValue = 0)
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return defaultValue;
			}

			FieldInfo field = GetField(key);
			return field == null ? PlayerPrefs.GetInt(key, defaultValue) : (int)field.GetValue(ServerGameSave.instance);
		}

		public static void SetInt(string key, int value, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync)
		{
			FieldInfo field = GetField(key);
			if (field != null)
			{
				field.SetValue(ServerGameSave.instance, value);
			}
			PlayerPrefs.SetInt(key, value);
			Sync(syncBehaviour);
		}

		/// <summary>
		/// A copy of the saved dictionary, empty when nothing is saved, without the entries whose key
		/// is below minKey or whose value is below minValue.
		/// </summary>
		public static Dictionary<int, int> GetIntDictionary(string key, int minKey = 0, int minValue = 0)
		{
			FieldInfo field = GetField(key);
			Dictionary<int, int> saved = field == null ? PlayerPrefsX.GetIntDictionary(key) : field.GetValue(ServerGameSave.instance) as Dictionary<int, int>;

			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			if (saved != null)
			{
				foreach (KeyValuePair<int, int> pair in saved)
				{
					if (pair.Key >= minKey && pair.Value >= minValue)
					{
						dictionary.Add(pair.Key, pair.Value);
					}
				}
			}
			return dictionary;
		}

		public static void SetIntDictionary(string key, Dictionary<int, int> dictionary, SyncBehaviour syncBehaviour = SyncBehaviour.AutoSync)
		{
			FieldInfo field = GetField(key);
			if (field != null)
			{
				field.SetValue(ServerGameSave.instance, new Dictionary<int, int>(dictionary));
			}
			PlayerPrefsX.SetIntDictionary(key, dictionary);
			Sync(syncBehaviour);
		}

		/// <summary>
		/// Play Game Center saves are not reachable here, so the save kept on the device is loaded
		/// again, and every listener reloads from it.
		/// </summary>
		public static void LoadPlayGameCenterGameSave()
		{
			ServerGameSave.Reload();
			if (gameSaveUpdatedEvent != null)
			{
				gameSaveUpdatedEvent();
			}
		}

		private static FieldInfo GetField(string key)
		{
			FieldInfo field = typeof(ServerGameSave).GetField(key, BindingFlags.Instance | BindingFlags.Public);
			return field != null && (field.FieldType == typeof(int) || field.FieldType == typeof(Dictionary<int, int>)) ? field : null;
		}

		private static void Sync(SyncBehaviour syncBehaviour)
		{
			switch (syncBehaviour)
			{
				case SyncBehaviour.ForceSync:
					PlayerPrefs.Save();
					break;

				case SyncBehaviour.AutoSync:
					TimeManager.CallOnNextFrame(PlayerPrefs.Save);
					break;
			}
		}
	}
}
