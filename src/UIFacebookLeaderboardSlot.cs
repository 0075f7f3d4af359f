/*
 * Player slot that also shows a rank and the player's score.
 */
using UnityEngine;
using CalriRio;

public class UIFacebookLeaderboardSlot : UIFacebookPlayerSlot {
    [SerializeField] UILabel _rankLabel;
    [SerializeField] UILabel _scoreLabel;

    public void Set(int rank, GameFacebookPlayer gameFacebookInfo) {
        // The base Set fills in the name, picture and own-player highlight.
        Set(gameFacebookInfo);
        _rankLabel.text = rank.ToString();
        _scoreLabel.text = gameFacebookInfo.score.ToString();
    }
}
