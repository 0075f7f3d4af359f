/*
 * Each setter joins the values into one string and writes it with PlayerPrefs.SetString, without
 * calling PlayerPrefs.Save. Each getter reads that string through GetParts and parses the parts.
 * The array, list and bool readers are built on the int list reader, so they share its parsing
 * rules.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// Lists, arrays and int dictionaries kept in PlayerPrefs as one string: ints and bools
	/// (1 or 0) separated by commas, strings by the unit separator character, dictionary entries
	/// as key:value. A missing key reads as empty.
	/// </summary>
	public static class PlayerPrefsX
	{
		/// <summary>
		/// Strings are joined with this character instead of a comma, so commas inside a string
		/// survive being written and read back.
		/// </summary>
		private const char STRING_SEPARATOR = '\u001F';

		public static void SetIntArray(string key, int[] values)
		{
			// For example, {3, 5, 8} is stored as "3,5,8". An empty array is stored as "", which
			// reads back as an empty list.
			PlayerPrefs.SetString(key, string.Join(",", values));
		}

		public static int[] GetIntArray(string key)
		{
			return GetIntList(key).ToArray();
		}

		public static void SetIntList(string key, List<int> values)
		{
			SetIntArray(key, values.ToArray());
		}

		public static List<int> GetIntList(string key)
		{
			List<int> values = new List<int>();
			foreach (string part in GetParts(key, ','))
			{
				// A part that is not an int makes int.Parse throw, so nothing is returned for the
				// key.
				values.Add(int.Parse(part));
			}
			return values;
		}

		public static List<bool> GetBoolList(string key)
		{
			List<bool> values = new List<bool>();
			foreach (int value in GetIntList(key))
			{
				// Any stored value other than 1 reads as false.
				values.Add(value == 1);
			}
			return values;
		}

		public static void SetStringArray(string key, string[] values)
		{
			PlayerPrefs.SetString(key, string.Join(STRING_SEPARATOR.ToString(), values));
		}

		public static string[] GetStringArray(string key)
		{
			return GetParts(key, STRING_SEPARATOR);
		}

		public static List<string> GetStringList(string key)
		{
			return new List<string>(GetStringArray(key));
		}

		public static void SetIntDictionary(string key, Dictionary<int, int> dictionary)
		{
			List<string> entries = new List<string>();
			foreach (KeyValuePair<int, int> pair in dictionary)
			{
				// For example, {2: 7, 5: 1} is stored as "2:7,5:1".
				entries.Add(pair.Key + ":" + pair.Value);
			}
			PlayerPrefs.SetString(key, string.Join(",", entries.ToArray()));
		}

		public static Dictionary<int, int> GetIntDictionary(string key)
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			foreach (string part in GetParts(key, ','))
			{
				string[] pair = part.Split(':');
				// The indexer is used instead of Add, so a repeated key keeps its last value
				// instead of throwing.
				dictionary[int.Parse(pair[0])] = int.Parse(pair[1]);
			}
			return dictionary;
		}

		private static string[] GetParts(string key, char separator)
		{
			string value = PlayerPrefs.GetString(key, string.Empty);
			// Splitting "" would give one empty part, which int.Parse rejects, so an empty value
			// gives no parts.
			return value.Length == 0 ? new string[0] : value.Split(separator);
		}
	}
}
