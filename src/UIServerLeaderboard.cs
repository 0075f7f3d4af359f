/*
 * Drives the leaderboard panel, which shows or hides itself when the manager raises its toggle
 * event. On the first show after the manager has data, it opens a starting tab and refreshes a
 * countdown label once per second until the panel is hidden. If the manager is not ready yet, it
 * shows a loading indicator with ShowRetryButton as its callback, and the manager's initialized
 * event shows the panel again. A tab click stores its index, then raises and tints the chosen tab
 * header and activates the page at the same index, so _tabTFs and _pageGOs are paired by index.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboard : UIBase
{
    [SerializeField] private Transform[] _tabTFs;
    [SerializeField] private GameObject[] _pageGOs;
    [SerializeField] private UILabel _resetTimeLabel;
    [SerializeField] private GameObject _retryButtonGO;

    // For score ranking and highscore ranking component initialization only
    [SerializeField] private UIServerLeaderboardScoreRanking _uiScoreRanking;
    /// <summary>
    /// Holds a reference used only to call Init, the same as the score ranking above.
    /// </summary>
    [SerializeField] private UIServerLeaderboardScoreRanking _uiHighscoreRanking;

    /// <summary>
    /// Set once the first tab has been chosen, so later shows keep whichever tab the user last
    /// opened.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Starts at -1 so the first OnTabClick always differs from it and applies the tab.
    /// </summary>
    private int _currentTabIndex = -1;

    private void Awake()
    {
        // Subscriptions are removed in OnDestroy, so they last for the panel's whole lifetime.
        ServerLeaderboardManager.toggledEvent += Toggle;
        ServerLeaderboardManager.initializedEvent += OnInitialized;
        // Each ranking's Init subscribes its Start to a manager update event, so new data redraws
        // that list.
        if (_uiScoreRanking != null) { _uiScoreRanking.Init(); }
        if (_uiHighscoreRanking != null) { _uiHighscoreRanking.Init(); }
    }

    private void OnDestroy()
    {
        ServerLeaderboardManager.toggledEvent -= Toggle;
        ServerLeaderboardManager.initializedEvent -= OnInitialized;
    }

    private void UpdateResetTime()
    {
        _resetTimeLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Leaderboard, "End in {0}",
            DateTimeUtils.ToDisplayString(ServerLeaderboardManager.currentLeaderboardEndDateTime - DateTimeUtils.UtcNow(), true));
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (doShow)
        {
            if (ServerLeaderboardManager.isInitialized)
            {
                if (!_isInitialized)
                {
                    // With a reward pending, the fourth tab (index 3) opens first, otherwise the
                    // second tab (index 1).
                    if (ServerLeaderboardManager.hasReward)
                    {
                        OnTab4Click();
                    }
                    else
                    {
                        OnTab2Click();
                    }
                    _isInitialized = true;
                }
                // Updates the countdown at once and then every second; CancelInvoke in the hide
                // branch stops it.
                InvokeRepeating("UpdateResetTime", 0, 1.0f);

                CurrencyManager.ToggleRewardedVideoUI(false);
            }
            else
            {
                Loading.Show(10, ShowRetryButton);
            }
        }
        else
        {
            CancelInvoke();
        }
    }

    private void ShowRetryButton()
    {
        _retryButtonGO.SetActive(true);
    }

    /// <summary>
    /// Runs when the manager finishes initializing; if the panel was asked to show while loading,
    /// it hides the loader and calls Show again now that data is available.
    /// </summary>
    private void OnInitialized()
    {
        if (isShown)
        {
            Loading.Hide();
            Show();
        }
    }

    /// <summary>
    /// Deactivates every page, then activates only the current one; the loop runs over
    /// _tabTFs.Length, so _pageGOs needs at least that many entries.
    /// </summary>
    private void TogglePage()
    {
        for (int i = 0; i < _tabTFs.Length; i++)
        {
            _pageGOs[i].SetActive(false);
        }
        _pageGOs[_currentTabIndex].SetActive(true);
    }

    /// <summary>
    /// Unselected tabs drop to y 0 (x kept) and turn gray; the selected tab rises to y 6 and turns
    /// white, by recoloring every widget under it.
    /// </summary>
    private void ToggleTab()
    {
        for (int i = 0; i < _tabTFs.Length; i++)
        {
            Color tintColor = Color.gray;

            if (i != _currentTabIndex)
            {
                _tabTFs[i].localPosition = Vector3.right * _tabTFs[i].localPosition.x;
            }
            else
            {
                _tabTFs[i].localPosition = new Vector3(_tabTFs[i].localPosition.x, 6.0f, 0.0f);
                tintColor = Color.white;
            }

            UIWidget[] widgets = _tabTFs[i].GetAllComponentsInChildren<UIWidget>();
            foreach (UIWidget widget in widgets)
            {
                widget.color = tintColor;
            }
        }
    }

    public void OnTab1Click()
    {
        OnTabClick(0);
    }

    public void OnTab2Click()
    {
        OnTabClick(1);
    }

    public void OnTab3Click()
    {
        OnTabClick(2);
    }

    public void OnTab4Click()
    {
        OnTabClick(3);
    }

    /// <summary>
    /// A click on the tab that is already open is ignored, so nothing is redrawn.
    /// </summary>
    private void OnTabClick(int index)
    {
        if (_currentTabIndex != index)
        {
            _currentTabIndex = index;
            ToggleTab();
            TogglePage();
        }
    }

    /// <summary>
    /// Hides the retry button, resets the manager's state and shows the panel again, taking the
    /// loading path if the manager is still not initialized.
    /// </summary>
    public void OnRetryClick()
    {
        _retryButtonGO.SetActive(false);
        ServerLeaderboardManager.Reset();
        Show();
    }

    public void OnPrepareGameClick()
    {
        Hide();
        GameManager.StartPrepareGame();
    }
}
