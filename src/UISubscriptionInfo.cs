/*
 * A subscription details panel built on UISubscription, with a details label that uses the same
 * price string and may hold links. It keeps an action to run on success and an action to run on
 * cancel, and closes itself after a successful purchase. Awake destroys the object's GameObject at
 * once.
 */
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public class UISubscriptionInfo : UISubscription
{
    [SerializeField]
    private UILabel _detailsLabel; 
    
    protected UnityAction _cancelAction;

    #region mono

    void Awake()
    {
        Destroy(gameObject);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        SetSubscribeDetails();
    }

    private void OnDestroy()
    {
        SubscriptionManager.subscribeInfoToggledEvent -= Toggle;
    }

    #endregion

    /// <summary>
    /// The cancel action is replaced on every call, but the subscribed action only when showing, so
    /// hiding keeps the last success action.
    /// </summary>
    private new void Toggle(bool doShow, UnityAction onSubscribed, UnityAction onCancelled)
    {
        base.Toggle(doShow);

        _cancelAction = onCancelled;

        if (doShow)
        {
            _subscribedAction = onSubscribed;
        }
    }

    /// <summary>
    /// Product data updates refresh the details label too, so both labels use the same price.
    /// </summary>
    protected override void SetSubscribePrice()
    {
        base.SetSubscribePrice();

        SetSubscribeDetails();
    }

    private void SetSubscribeDetails()
    {
        _detailsLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Subscribe Details", _subscribePriceString);
    }

    protected override void OnSubscribeSucceed()
    {
        base.OnSubscribeSucceed();

        // Runs after the base shows the thank-you message, then closes this panel.
        Hide();
    }

    public override void OnBackClick()
    {
        base.OnBackClick();

        // Runs after the base back handling, and only when a cancel action was given.
        if (_cancelAction != null)
        {
            _cancelAction();
        }
    }

    public void OnDescriptionClick()
    {
        // Reads the link under the last touch or click on the details label and opens it only if
        // one was found.
        string url = _detailsLabel.GetUrlAtPosition(UICamera.lastWorldPosition);

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
}
