using System.Collections.Generic;

namespace CalriRio
{
	/// <summary>
	/// The list WorldManager keeps its unlocked worlds in; it is used as a plain List&lt;T&gt;.
	/// </summary>
	public class ObservedList<T> : List<T>
	{
	}
}
