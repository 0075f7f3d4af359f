using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// A table of T read from a text file under Resources: one record a line, columns separated by
	/// commas, in the order T.FeedData reads them. Empty lines and lines starting with # are
	/// skipped. Records are keyed by id; a later row with the same id replaces the earlier one.
	/// </summary>
	public abstract class Database<T> where T : Data, new()
	{
		protected Dictionary<int, T> _dataDict = new Dictionary<int, T>();

		internal Dictionary<int, T> dataDict
		{
			get { return _dataDict; }
		}

		public void Read(string resourcePath)
		{
			TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
			if (textAsset == null)
			{
				Debug.LogErrorFormat("{0}:Read - Cannot find data file Resources/{1}", GetType(), resourcePath);
				return;
			}

			string[] lines = textAsset.text.Split(new char[] { '\n' });
			foreach (string rawLine in lines)
			{
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.StartsWith("#"))
				{
					continue;
				}

				T data = new T();
				if (data.FeedData(line.Split(',')))
				{
					_dataDict[data.id] = data;
				}
			}

			PostDatabaseRead();
		}

		/// <summary>
		/// Called once every row is read, for the subclass to build its own indexes.
		/// </summary>
		protected virtual void PostDatabaseRead()
		{
		}
	}
}
