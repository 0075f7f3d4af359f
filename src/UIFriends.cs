/*
 * Drives the friends screen with tabs and pages. _tabTFs and _pageGOs are parallel by index.
 * Showing the screen hides the orbit camera, main menu and currency UI. The first show selects tab
 * 0 and applies the Facebook-dependent tab visibility. Tabs listed in _hiddenTabOnDisconnectTFs
 * are hidden while logged out. The inbox marker follows pending requests.
 */
using UnityEngine;
public class UIFriends : UIBase 
{
	[SerializeField] Transform[] _tabTFs;
	[SerializeField] Transform[] _hiddenTabOnDisconnectTFs;
	[SerializeField] GameObject[] _pageGOs;
	[SerializeField] GameObject _inboxNewGO;

	bool _isInitialized;
	/// <summary>
	/// -1 means no tab is selected yet, so the first OnTabClick(0) always passes the index check.
	/// </summary>
	int _currentTabIndex = -1;

	void Awake () 
	{
		FriendsManager.uiToggleEvent += Toggle;
		CalriRio.GameFacebookManager.loginStatusUpdatedEvent += OnFacebookLoginUpdated;
		GameFacebookState.requestUpdatedEvent += CheckInboxNew;
	}

	void OnEnable ()
	{
		CheckInboxNew();
	}

	void OnDestroy () 
	{
		FriendsManager.uiToggleEvent -= Toggle;
		CalriRio.GameFacebookManager.loginStatusUpdatedEvent -= OnFacebookLoginUpdated;
		GameFacebookState.requestUpdatedEvent -= CheckInboxNew;
	}

	protected override void Toggle (bool doShow) {
		base.Toggle(doShow);

		GE_OrbitCamera.SetEnabled(!doShow);
		UIMainMenu.DoToggle(!doShow);
		CurrencyManager.ToggleUI(!doShow);

		if (doShow && !_isInitialized)
		{
			OnTab1Click();
			ToggleHiddenTabs();
			_isInitialized = true;
		}
	}

	void OnFacebookLoginUpdated () {
		ToggleHiddenTabs();
	}

	void ToggleHiddenTabs () {
		foreach (Transform hiddenTF in _hiddenTabOnDisconnectTFs)
		{
			hiddenTF.gameObject.SetActive(CalriRio.GameFacebookManager.isLoggedIn);
			
			if (!CalriRio.GameFacebookManager.isLoggedIn)
			{
				// Check if current page is active matches this tab
				for (int i=0; i< _tabTFs.Length; i++) 
				{
					// Matches by reference to find which page belongs to the hidden tab. If that
					// page is open, the view falls back to tab 0.
					if (hiddenTF == _tabTFs[i])
					{
						if (_pageGOs[i].activeSelf) 
						{
							OnTab1Click();
						}

						break;
					}
				}
			}
		}
	}

	void TogglePage () {
		for (int i=0; i<_tabTFs.Length; i++) 
		{
			_pageGOs[i].SetActive(false);
		}

		// Requires _pageGOs to have at least as many entries as _tabTFs.
		_pageGOs[_currentTabIndex].SetActive(true);
	}

	void ToggleTab () {
		for (int i=0; i<_tabTFs.Length; i++) 
		{
			Color tint = Color.gray;

			if (i != _currentTabIndex) 
			{
				// Unselected tabs keep their x and sit at y 0 tinted gray. The selected tab is
				// raised to y 6 and tinted white.
				_tabTFs[i].localPosition = Vector3.right * _tabTFs[i].localPosition.x;
			}
			else 
			{
				_tabTFs[i].localPosition = new Vector3(_tabTFs[i].localPosition.x, 6, 0);
				tint = Color.white;
			}

			UIWidget[] widgets = _tabTFs[i].GetAllComponentsInChildren<UIWidget>();
			foreach (var widget in widgets)
			{
				widget.color = tint;
			}
		}
	}

	public void CheckInboxNew () {
		_inboxNewGO.SetActive(GameFacebookState.hasRequests);
	}

	public void OnTab1Click () {
		OnTabClick(0);
	}
	public void OnTab2Click () {
		OnTabClick(1);
	}
	public void OnTab3Click () {
		OnTabClick(2);
	}
	public void OnTab4Click () {
		OnTabClick(3);
	}

	void OnTabClick (int index) {
		// Clicking the tab that is already selected does nothing.
		if (_currentTabIndex != index) 
		{
			_currentTabIndex = index;
			
			ToggleTab();
			TogglePage();
		}
	}
}
