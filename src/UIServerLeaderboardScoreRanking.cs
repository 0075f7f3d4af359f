/*
 * Scroll list of leaderboard scores that redraws from the manager's scores whenever Start runs, at
 * Unity's Start and again on each scoresUpdatedEvent once Init has subscribed it. Each entry fills
 * the slot at its index, surplus slots are removed, and the view centers on the local player's row
 * when one is present. A separate pinned slot, created once under a holder object, also shows the
 * player's own entry. Refresh turns on the refreshing indicator and requests new scores, and the
 * next redraw turns it off.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIServerLeaderboardScoreRanking : UIScrollSlots
{
    [SerializeField] protected GameObject _playerScoreHolderGO;
    /// <summary>
    /// Created on first use and reused on every later redraw.
    /// </summary>
    protected UIServerLeaderboardScoreSlot _playerScoreSlot;

    public virtual void Init()
    {
        ServerLeaderboardManager.scoresUpdatedEvent += Start;
    }

    private void OnEnable()
    {
        _scrollView.onDragStarted += DisableCameraRotation;
        _scrollView.onDragFinished += EnableCameraRotation;
    }

    protected virtual void Start()
    {
        _refreshingGO.SetActive(false);
        Set(ServerLeaderboardManager.scores);
    }

    private void OnDisable()
    {
        _scrollView.onDragStarted -= DisableCameraRotation;
        _scrollView.onDragFinished -= EnableCameraRotation;
    }

    protected virtual void OnDestroy()
    {
        ServerLeaderboardManager.scoresUpdatedEvent -= Start;
    }

    protected void Set(List<ServerLeaderboardScore> scoreList)
    {
        int len = scoreList.Count;
        for (int i = 0; i < len; i++)
        {
            ServerLeaderboardScore slScore = scoreList[i];
            // A null entry leaves its slot untouched, and later entries keep their own indices.
            if (slScore == null)
            {
                continue;
            }

            UIServerLeaderboardScoreSlot slSlot = (UIServerLeaderboardScoreSlot)GetSlot(i);
            slSlot.Set(slScore);

            if (slScore.playerId == ServerPlayerManager.playerId)
            {
                WaitAndCenterSlot(slSlot);
            }
        }
        RemoveUnusedSlots(len);
        ResetPosition(false);

        SetPersistentPlayerScoreSlot();
    }

    /// <summary>
    /// Virtual so that a subclass can choose which manager entry fills the pinned slot.
    /// </summary>
    protected virtual void SetPersistentPlayerScoreSlot()
    {
        SetPersistentPlayerScoreSlot(ServerLeaderboardManager.playerLeaderboardScore);
    }

    protected void SetPersistentPlayerScoreSlot(ServerLeaderboardScore score)
    {
        if (_playerScoreSlot == null)
        {
            GameObject go = NGUITools.AddChild(_playerScoreHolderGO, _slotPrefab);
            _playerScoreSlot = go.GetComponent<UIServerLeaderboardScoreSlot>();

            UIWidget[] widgets = _playerScoreSlot.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget widget in widgets)
            {
                // Adds 35 to every widget's depth so the pinned copy draws above the list rows.
                widget.depth += 35;
            }
        }
        _playerScoreSlot.Set(score);
    }

    private void DisableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(false);
    }

    private void EnableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(true);
    }

    protected override void Refresh()
    {
        ToggleRefreshing(true);
        ServerLeaderboardManager.GetScores();
    }
}
