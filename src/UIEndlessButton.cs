/*
 * Leaderboard button that opens the server leaderboard only when there is a new leaderboard or a
 * reward, then hides its new marker.
 */
using UnityEngine;

public class UIEndlessButton : UIServerLeaderboardButton
{
    protected override void OnClick()
    {
        if (CalriRio.ServerLeaderboardManager.hasNewLeaderboard || CalriRio.ServerLeaderboardManager.hasReward)
        {
            CalriRio.ServerLeaderboardManager.Toggle(true);
            _newGO.SetActive(false);
        }
    }
}
