using System;
using System.Collections;
using System.Collections.Generic;

namespace CalriRio
{
	/// <summary>
	/// Reads every database once, from the data files under Resources/Data, and answers lookups by
	/// record type. Tables that others read while they are fed come first: resources before
	/// gadgets, cards and consumables before rewards, rewards before worlds.
	/// </summary>
	public static class DatabaseManager
	{
		private static bool _isInitialized;
		private static readonly Dictionary<Type, IDictionary> _tables = new Dictionary<Type, IDictionary>();

		public static void Init()
		{
			if (_isInitialized)
			{
				return;
			}
			_isInitialized = true;

			Read(new ResourceDatabase(), "Data/Resource");
			Read(new CardDatabase(), "Data/Card");
			Read(new EnemyDatabase(), "Data/Enemy");
			Read(new ConsumableDatabase(), "Data/Consumable");
			Read(new ShopDatabase(), "Data/Shop");
			Read(new GadgetDatabase(), "Data/Gadget");
			Read(new BackgroundDatabase(), "Data/Background");
			Read(new RewardDatabase(), "Data/Reward");
			Read(new WorldDatabase(), "Data/World");
			Read(new DungeonDatabase(), "Data/Dungeon");
		}

		private static void Read<T>(Database<T> database, string resourcePath) where T : Data, new()
		{
			database.Read(resourcePath);
			_tables[typeof(T)] = database.dataDict;
		}

		/// <summary>
		/// Null when the table or the id is unknown.
		/// </summary>
		public static T GetData<T>(int id) where T : Data
		{
			return GetData(typeof(T), id) as T;
		}

		public static Data GetData(Type type, int id)
		{
			Init();
			IDictionary table;
			if (!_tables.TryGetValue(type, out table) || !table.Contains(id))
			{
				return null;
			}
			return (Data)table[id];
		}

		/// <summary>
		/// A new list of every record of the table, in file order; empty for an unknown table.
		/// </summary>
		public static List<T> GetDatas<T>() where T : Data
		{
			Init();
			List<T> datas = new List<T>();
			IDictionary table;
			if (_tables.TryGetValue(typeof(T), out table))
			{
				foreach (T data in table.Values)
				{
					datas.Add(data);
				}
			}
			return datas;
		}
	}
}
