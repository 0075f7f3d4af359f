/*
 * Button that opens the leaderboard and shows a 'new' marker while the manager reports a new
 * leaderboard. The marker hides when the button is clicked or when any leaderboard show event
 * arrives, and an optional score label shows scores pushed through myScoreUpdateEvent.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboardButton : UIBase
{
    [SerializeField] protected GameObject _newGO;
    [SerializeField] private UILabel _scoreLabel;

    protected virtual void Awake()
    {
        ServerLeaderboardManager.newTriggeredEvent += ShowNew;
        ServerLeaderboardManager.toggledEvent += CheckHideNew;
        ServerLeaderboardManager.myScoreUpdateEvent += OnScoreUpdate;
    }

    protected virtual void Start()
    {
        // The marker's starting state comes from the manager's flag, and later changes arrive
        // through newTriggeredEvent.
        _newGO.SetActive(ServerLeaderboardManager.hasNewLeaderboard);

        if (_scoreLabel != null)
        {
            // Only buttons that have a score label ask the manager to set the score.
            ServerLeaderboardManager.SetMyScore();
        }
    }

    protected virtual void OnDestroy()
    {
        ServerLeaderboardManager.newTriggeredEvent -= ShowNew;
        ServerLeaderboardManager.toggledEvent -= CheckHideNew;
        ServerLeaderboardManager.myScoreUpdateEvent -= OnScoreUpdate;
    }

    protected virtual void OnClick()
    {
        ServerLeaderboardManager.Toggle(true);
        _newGO.SetActive(false);
    }

    private void ShowNew()
    {
        _newGO.SetActive(true);
    }

    /// <summary>
    /// Only a show event clears the marker; a hide leaves it as it is.
    /// </summary>
    private void CheckHideNew(bool leaderboardShown)
    {
        if (leaderboardShown)
        {
            _newGO.SetActive(false);
        }
    }
    
    private void OnScoreUpdate(int score)
    {
        if (_scoreLabel != null)
        {
            _scoreLabel.text = score.ToString();
        }
    }
}
