/*
 * Shows the subscription button and its price, and reflects SubscriptionManager's state: once
 * subscribed, the button is disabled, greyed out and loses its price. State and price are read on
 * each enable and then kept current through manager events, and they are detached again on
 * disable. A purchase runs through SubscriptionManager with OnSubscribeSucceed as the callback; it
 * shows a thank-you message whose confirm and cancel both run _subscribedAction. Toggling the
 * panel raises onToggleEvent with the opposite flag, so listeners react to the panel's state.
 */
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public class UISubscription : UIBase
{
    private const string PRODUCT_ID_SUBSCRIBE = "com.dorsalio.3dtd.subscribe";

    /// <summary>
    /// Asks BillingManager for the product's price string, with a localized 0.99 USD string as the
    /// second argument.
    /// </summary>
    protected static string _subscribePriceString { get { return BillingManager.GetProductPriceString(PRODUCT_ID_SUBSCRIBE, BillingManager.USDToLocalizedCurrencyString(0.99f)); } }
    
    protected UnityAction _subscribedAction;

    [SerializeField]
    private GameObject _subscribeButtonGO;
    [SerializeField]
    private GameObject _subscribePriceGO;

    [SerializeField]
    private UILabel _subscribeStateLabel;
    [SerializeField]
    private UILabel _subscribePriceLabel;

    [SerializeField]
    private UIGrid _grid;

    public static event UnityAction<bool> onToggleEvent;

    #region mono

    /// <summary>
    /// The button and price are refreshed before subscribing, so the panel is correct even if no
    /// event fires while it is open.
    /// </summary>
    protected virtual void OnEnable()
    {
        SetSubscribeButton(SubscriptionManager.isSubscribed);
        SetSubscribePrice();
        SubscriptionManager.subscribeStateUpdatedEvent += SetSubscribeButton;
        BillingManager.productDataReceivedEvent += SetSubscribePrice;
    }

    private void OnDisable()
    {
        SubscriptionManager.subscribeStateUpdatedEvent -= SetSubscribeButton;
        BillingManager.productDataReceivedEvent -= SetSubscribePrice;
    }

    #endregion

    private void SetSubscribeButton(bool isSubscribed)
    {
        // Disabling the collider stops clicks once subscribed; the grey color shows the button as
        // inactive.
        _subscribeButtonGO.GetComponent<Collider>().enabled = !isSubscribed;
        UIUtils.SetAllWidgetsColor(_subscribeButtonGO, isSubscribed ? Color.grey : Color.white);

        _subscribeStateLabel.text = LocalizeUtils.Localize(TermCategory.Shop, isSubscribed ? "Subscribed" : "Subscribe");
        _subscribePriceGO.SetActive(!isSubscribed);

        // The price object may have just been shown or hidden, so the grid lays itself out again.
        _grid.repositionNow = true;
    }

    protected virtual void SetSubscribePrice()
    {
        _subscribePriceLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Subscribe Price", _subscribePriceString);
    }

    // toggle the current UI, notify others to toggle according to current state
    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (onToggleEvent != null)
        {
            // Listeners get the inverse of doShow, so showing this panel sends false.
            onToggleEvent(!doShow);
        }
    }

    protected virtual void OnSubscribeSucceed()
    {
        SetSubscribeButton(true);
        
        print(_subscribedAction != null);

        Message msg = new Message();
        msg.title = LocalizeUtils.Localize(TermCategory.Shop, "Purchase Succeed");
        msg.content = LocalizeUtils.Localize(TermCategory.Shop, "Thank you for subscribing!");
        // Confirming or cancelling the dialog both run the same action, which may be null.
        msg.confirmCallback = _subscribedAction;
        msg.cancelCallback = _subscribedAction;

        msg.Show();
    }

    #region Button Callbacks

    // button on_click event
    public void OnSubscribeClick()
    {
        // OnSubscribeSucceed is virtual, so a subclass's override runs when the purchase succeeds.
        SubscriptionManager.Purchase(OnSubscribeSucceed);
    }

    public void OnSubscribeHintClick()
    {
        SubscriptionManager.ToggleSubscriptionInfoUI(true);
    }

    #endregion
}
