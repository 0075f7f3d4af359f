/*
 * Score slot variant that adds coin and gem labels assigned in the inspector.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboardHighscoreSlot : UIServerLeaderboardScoreSlot
{
    [SerializeField] private UILabel _coinLabel;
    [SerializeField] private UILabel _gemLabel;
}
