/*
 * Ranking list fed from the manager's highscores instead of its scores. Init hooks Start to
 * highscoresUpdatedEvent, Start redraws the list, and Refresh requests new highscores.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboardHighscoreRanking : UIServerLeaderboardScoreRanking
{
    /// <summary>
    /// Replaces the base subscription instead of adding to it, so score updates do not redraw this
    /// list.
    /// </summary>
    public override void Init()
    {
        ServerLeaderboardManager.highscoresUpdatedEvent += Start;
    }

    protected override void Start()
    {
        _refreshingGO.SetActive(false);
        Set(ServerLeaderboardManager.highscores);
    }

    protected override void OnDestroy()
    {
        ServerLeaderboardManager.highscoresUpdatedEvent -= Start;
    }

    protected override void SetPersistentPlayerScoreSlot()
    {
        SetPersistentPlayerScoreSlot(ServerLeaderboardManager.playerLeaderboardHighScore);
    }

    protected override void Refresh()
    {
        ToggleRefreshing(true);
        ServerLeaderboardManager.GetHighscores();
    }
}
