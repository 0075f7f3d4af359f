using System.Collections.Generic;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// A list that tells when items are added or removed through it. Calls made through a
	/// List&lt;T&gt; reference reach the plain list and raise nothing.
	/// </summary>
	public class ObservedList<T> : List<T>
	{
		public event UnityAction changedEvent;

		public new void Add(T item)
		{
			base.Add(item);
			OnChanged();
		}

		public new bool Remove(T item)
		{
			bool removed = base.Remove(item);
			if (removed)
			{
				OnChanged();
			}
			return removed;
		}

		public new void Clear()
		{
			base.Clear();
			OnChanged();
		}

		private void OnChanged()
		{
			if (changedEvent != null)
			{
				changedEvent();
			}
		}
	}
}
