using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily login screen: the rewards of the current cycle, one row a day, and the claim button.
/// </summary>
public class UIDailyLogins : UIScrollSlots
{
    [SerializeField]
    private UILabel _dayLabel;

    private void Awake()
    {
        DailyLoginManager.uiToggledEvent += Toggle;
    }

    private void OnDestroy()
    {
        DailyLoginManager.uiToggledEvent -= Toggle;
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (doShow)
        {
            Set(new List<Item>(DailyLoginManager.rewardItems));
            _dayLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Day {0}", DailyLoginManager.cycleDay + 1);
        }
    }

    /// <summary>
    /// Obtains today's reward, then closes.
    /// </summary>
    public void OnClaimClick()
    {
        DailyLoginManager.ObtainTodayReward();
        Hide();
    }
}
