/*
 * One row in a reward list, showing either a rank bracket or a score threshold. The reward's key
 * is read as a rank in rank rows and as a score in score rows. Set shows only the card, coin or
 * gem widgets for the item types the reward holds. Score rows show an obtained marker when the
 * player's score reaches the key, and this is checked again each time the row is enabled.
 */
using UnityEngine;
using CalriRio;

public class UIServerLeaderboardRewardSlot : UISlot
{
    [SerializeField] private UILabel _rankLabel;
    [SerializeField] private UILabel _scoreLabel;

    [SerializeField] private UICardSlot _cardSlot;
    [SerializeField] private UILabel _coinLabel;
    [SerializeField] private UILabel _gemLabel;
    [SerializeField] private GameObject _obtainedGO;

    ServerLeaderboardReward _serverLeaderboardReward;
    /// <summary>
    /// Becomes true only in SetScore, so OnEnable rechecks the marker for score rows and never for
    /// rank rows.
    /// </summary>
    private bool _isScoreSlot;

    private void OnEnable()
    {
        if (_serverLeaderboardReward != null &&
            _isScoreSlot)
        {
            ToggleObtained();
        }
    }

    private void ToggleObtained()
    {
        _obtainedGO.SetActive(ServerLeaderboardManager.myScore >= _serverLeaderboardReward.key);
    }

    /// <summary>
    /// lastRank is the previous row's key, or 0 for the first row. Examples: lastRank 3 with key 10
    /// gives "4-10"; lastRank 0 with key 1 gives "1"; lastRank 9 with key 10 gives "10", because 9
    /// is not below 9; any key of 9999999 or more gives lastRank+1 followed by "+".
    /// </summary>
    public void SetRank(int lastRank, ServerLeaderboardReward slReward)
    {
        if (slReward.key >= 9999999)
        {
            _rankLabel.text = string.Format("{0}+", lastRank + 1);
        }
        else if (lastRank > 0 && lastRank < slReward.key - 1)
        {
            _rankLabel.text = string.Format("{0}-{1}", lastRank + 1, slReward.key);
        }
        else
        {
            _rankLabel.text = slReward.key.ToString();
        }

        // Rank rows hide the score label.
        _scoreLabel.gameObject.SetActive(false);
        Set(slReward);
    }

    public void SetScore(int rank, ServerLeaderboardReward slReward)
    {
        _rankLabel.text = rank.ToString();

        _scoreLabel.gameObject.SetActive(true);
        _scoreLabel.text = slReward.key.ToString();

        _isScoreSlot = true;
        Set(slReward);
        ToggleObtained();
    }

    private void Set(ServerLeaderboardReward slReward)
    {
        _serverLeaderboardReward = slReward;

        // All three widgets start hidden, so only the item types present in this reward end up
        // visible.
        _cardSlot.gameObject.SetActive(false);
        _coinLabel.gameObject.SetActive(false);
        _gemLabel.gameObject.SetActive(false);

        foreach (Item item in slReward.reward.items)
        {
            switch (item.itemType)
            {
                case ItemType.Card:
                    {
                        _cardSlot.gameObject.SetActive(true);
                        _cardSlot.InitSlot(item.ToBaseItem());
                        _cardSlot.ShowAvailable();

                        // Lets a drag that starts on the card scroll the surrounding list.
                        _cardSlot.gameObject.AddComponent<UIDragScrollView>();
                        break;
                    }
                case ItemType.Coin:
                    {
                        _coinLabel.gameObject.SetActive(true);
                        _coinLabel.text = item.amount.ToString();
                        break;
                    }
                case ItemType.Gem:
                    {
                        _gemLabel.gameObject.SetActive(true);
                        _gemLabel.text = item.amount.ToString();
                        break;
                    }
            }
        }
    }
}
