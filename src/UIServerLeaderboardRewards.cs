/*
 * Fills a scroll list once at Start, using the manager's rank rewards or score rewards as chosen
 * in the inspector. Rank rows get the previous row's key so they can build bracket labels. Score
 * rows are numbered from 1, and the view centers on the first row whose threshold the player's
 * score meets. The orbit camera is disabled while the list is dragged, so a drag does not rotate
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIServerLeaderboardRewards : UIScrollSlots
{
    private enum RewardType { Rank, Score }
    [SerializeField] private RewardType _rewardType;

    private void OnEnable()
    {
        _scrollView.onDragStarted += DisableCameraRotation;
        _scrollView.onDragFinished += EnableCameraRotation;
    }

    private void Start()
    {
        switch (_rewardType)
        {
            case RewardType.Rank: Set(ServerLeaderboardManager.rankRewards); break;
            case RewardType.Score: Set(ServerLeaderboardManager.scoreRewards); break;
        }
    }

    private void OnDisable()
    {
        _scrollView.onDragStarted -= DisableCameraRotation;
        _scrollView.onDragFinished -= EnableCameraRotation;
    }

    private void DisableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(false);
    }

    private void EnableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(true);
    }

    protected void Set(List<ServerLeaderboardReward> rewardList)
    {
        // Holds the previous rank key, 0 before the first row; keys 1, 3 and 10 give rows "1",
        // "2-3" and "4-10".
        int lastRank = 0;
        UIServerLeaderboardRewardSlot myScoreSlot = null;

        for (int i = 0, count = rewardList.Count; i < count; i++)
        {
            ServerLeaderboardReward slReward = rewardList[i];
            UIServerLeaderboardRewardSlot slSlot = (UIServerLeaderboardRewardSlot)GetSlot(i);

            switch (_rewardType)
            {
                case RewardType.Rank:
                    {
                        slSlot.SetRank(lastRank, slReward);
                        lastRank = slReward.key;
                        break;
                    }
                case RewardType.Score:
                    {
                        slSlot.SetScore(i + 1, slReward);
                        // The first match is kept, so the earliest threshold in list order that
                        // the score reaches is the one centered; the variable stays null if none
                        // is reached.
                        if (myScoreSlot == null && ServerLeaderboardManager.myScore >= slReward.key)
                        {
                            myScoreSlot = slSlot;
                        }
                        break;
                    }
            }
        }

        if (_rewardType == RewardType.Rank)
        {
            // Rank lists go back to their starting scroll position instead of centering on a row.
            ResetPosition(false);
        }
        else
        {
            WaitAndCenterSlot(myScoreSlot);
        }
    }
}
