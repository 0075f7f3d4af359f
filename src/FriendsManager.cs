/*
 * Static relay that passes the friends UI toggle to its listeners, and skips the call when no one
 * is subscribed.
 */
using UnityEngine.Events;
using CalriRio;

public static class FriendsManager
{
	public static event UnityAction<bool> uiToggleEvent;

    public static void Toggle(bool isShown = true)
    {
		if (uiToggleEvent != null)
		{
			uiToggleEvent(isShown);
		}
    }
}
