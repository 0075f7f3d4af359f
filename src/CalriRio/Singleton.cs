using UnityEngine;

namespace CalriRio
{
	/// <summary>
	/// A MonoBehaviour of which one instance is kept in s_Instance from Awake until it is destroyed.
	/// A second instance replaces the first as s_Instance.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		public static T s_Instance;

		public static bool s_InstanceExists
		{
			get { return null != s_Instance; }
		}

		public static T Instance
		{
			get { return s_Instance; }
		}

		public static bool exists
		{
			get { return s_InstanceExists; }
		}

		protected virtual void Awake()
		{
			s_Instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
