/*
 * Shows a new-requests badge that follows the Facebook request state, and opens the friends UI
 * when clicked.
 */
using UnityEngine;

public class UIFriendButton : MonoBehaviour
{
	[SerializeField]
	GameObject _newGO;

	#region Methods
	void OnEnable()
	{
		GameFacebookState.requestUpdatedEvent += CheckFriendsNew;

		// Refreshes right away so the badge is correct before the first update event arrives.
		CheckFriendsNew();
	}

	void OnDisable()
	{
		GameFacebookState.requestUpdatedEvent -= CheckFriendsNew;
	}

	public void CheckFriendsNew()
	{
		_newGO.SetActive(GameFacebookState.hasRequests);
	}

	public void OnClick()
	{
		FriendsManager.Toggle(true);
	}
	#endregion
}
