/*
 * Shows a no-action countdown. InGameNoActionChecker's events show or hide it and update the
 * number, and the end of a game hides it.
 */
using UnityEngine;

public class UINoActionTimer : UIBase
{
    [SerializeField] private UILabel _countdownLabel;

    void Awake()
    {
        GameManager.gameEndedEvent += Hide;
        InGameNoActionChecker.countdownToggledEvent += Toggle;
        InGameNoActionChecker.countdownUpdatedEvent += SetCountdown;
    }

    void OnDestroy()
    {
        GameManager.gameEndedEvent -= Hide;
        InGameNoActionChecker.countdownToggledEvent -= Toggle;
        InGameNoActionChecker.countdownUpdatedEvent -= SetCountdown;
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (doShow)
        {
            // Each show starts the label at 10 before the first countdown update comes in.
            SetCountdown(10f);
        }
    }

    private void SetCountdown(float seconds)
    {
        if (_countdownLabel != null)
        {
            // Uses default float formatting, so 9.5 shows as "9.5" and 10 as "10".
            _countdownLabel.text = seconds.ToString();
        }
    }
}
