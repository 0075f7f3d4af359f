using System.Collections;
using UnityEngine;

namespace CalriRio
{
	public static class DebugUtils
	{
		/// <summary>
		/// Logs a value with its content: lists and dictionaries item by item.
		/// </summary>
		public static void Log(object obj)
		{
			if (obj is IDictionary)
			{
				Debug.Log(StringUtils.DictionaryToString((IDictionary)obj));
			}
			else if (obj is IList)
			{
				Debug.Log(StringUtils.ListToString((IList)obj));
			}
			else
			{
				Debug.Log(obj == null ? "null" : obj.ToString());
			}
		}
	}
}
