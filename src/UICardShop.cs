/*
 * Shows the card shop with three card-machine offers: one priced in coins, one in gems, and one
 * free after a rewarded video. It builds them from CardShopManager's data. Clicks are debounced
 * for 2 seconds and go to ShopManager.TryPurchase. A success advances the video cooldown and, for
 * non-card-machine items, shows a reward message. A failure shows a quick-shop message, hides the
 * shop, and arms a flag so the next coin or gem change reopens it. A timer refreshes the video
 * label once per second.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using CalriRio;

public class UICardShop : UIBase
{
    [SerializeField]
    private UICostLabel _basicCostLabel;
    [SerializeField]
    private UICostLabel _advanceCostLabel;
    [SerializeField]
    private UILabel _rewardedVideoCardLabel;

    /// <summary>
    /// Static, so the selected offer and the three built offers are shared across instances and
    /// survive re-initialisation.
    /// </summary>
    private static ShopItem _selectedCardMachineShopItem;
    private static ShopItem _basicCardMachineShopItem;
    private static ShopItem _advanceCardMachineShopItem;
    private static ShopItem _rewardedVideoCardMachineShopItem;

    private bool _showOnCurrencyChanged;
    private bool _isRewardedVideoAvail;
    private float _lastClickedTime;

    #region Life Cycle
    private void Awake()
    {
        CardShopManager.initializedEvent += Init;
        CardShopManager.uiToggledEvent += Toggle;
        CardShopManager.rewardedVideoUnlockedEvent += SetRewardedVideo;

        CurrencyManager.coinsChangedEvent += OnCurrencyUpdated;
        CurrencyManager.gemsChangedEvent += OnCurrencyUpdated;
    }

    private void Start()
    {
        CardShopManager.Init();

        // Starts immediately and repeats every second; the method itself does nothing while the
        // shop is hidden.
        InvokeRepeating("UpdateRewardedVideoResetTime", 0, 1);
    }

    private void OnDestroy()
    {
        CardShopManager.initializedEvent -= Init;
        CardShopManager.uiToggledEvent -= Toggle;
        CardShopManager.rewardedVideoUnlockedEvent -= SetRewardedVideo;

        CurrencyManager.coinsChangedEvent -= OnCurrencyUpdated;
        CurrencyManager.gemsChangedEvent -= OnCurrencyUpdated;
    }

    #endregion

    /// <summary>
    /// Expects at least three entries in order: coin offer, gem offer and rewarded-video offer. A
    /// shorter list throws ArgumentOutOfRangeException.
    /// </summary>
    private void Init(List<ShopData> cardMachineShopDataList)
    {
        _basicCardMachineShopItem = new ShopItem(cardMachineShopDataList[0]);
        _basicCostLabel.Set(_basicCardMachineShopItem.shopData.cost);

        _advanceCardMachineShopItem = new ShopItem(cardMachineShopDataList[1]);
        _advanceCostLabel.Set(_advanceCardMachineShopItem.shopData.cost);

        _rewardedVideoCardMachineShopItem = new ShopItem(cardMachineShopDataList[2]);
    }

    /// <summary>
    /// The changed amount is ignored. The shop reopens only when a failed purchase has set the
    /// flag.
    /// </summary>
    private void OnCurrencyUpdated(int dump)
    {
        if (_showOnCurrencyChanged == false)
            return;

        StartCoroutine(WaitAndShowCoroutine());
    }

    private IEnumerator WaitAndShowCoroutine ()
    {
        // Waits 0.5 s in real time and then until no UIMessage is showing, so the shop doesn't
        // appear under the quick-shop message.
        yield return new WaitForSecondsRealtime(0.5f);

        while (UIMessage.isInstanceShown)
        {
            yield return null;
        }

        // Toggle(true) clears _showOnCurrencyChanged, so later currency changes don't reopen the
        // shop again.
        Toggle(true);
    }

    protected override void Toggle(bool isShown = true)
    {
        base.Toggle(isShown);

        if (isShown)
        {
            _showOnCurrencyChanged = false;

            SetRewardedVideo();
        }
    }

    private void UpdateRewardedVideoResetTime()
    {
        if (isShown == false)
            return;

        // While the video offer is locked with time left, the label counts down. At zero time, or
        // when unlocked, the normal label is restored.
        if (CardShopManager.isRewardedVideoLocked)
        {
            TimeSpan t = CardShopManager.GetNextRewardVideoTimeSpan();

            if (t == TimeSpan.Zero)
            {
                SetRewardedVideo();
            }
            else
            {
                _rewardedVideoCardLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Next in {0}", DateTimeUtils.ToDisplayString(t));
            }
        }
        else
        {
            SetRewardedVideo();
        }
    }

    private void SetRewardedVideo()
    {
        // A locked offer shows nothing here; the countdown is written by
        // UpdateRewardedVideoResetTime.
        if (CardShopManager.isRewardedVideoLocked)
        {
            _rewardedVideoCardLabel.text = string.Empty;
        }
        else
        {
            _rewardedVideoCardLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, AdsManager.IsRewardedVideoAvailable(AdTag.DailyCardShop) ? "Free" : "Ad Not Available");
        }
    }
    public override void OnBackClick()
    {
        if (CheckLastClick())
            return;

        CardShopManager.ToggleUI(false);
    }

    /// <summary>
    /// Returns true to block a click made less than 2 s after the last accepted one; only accepted
    /// clicks reset the timer. For example, clicks at 10.0, 11.5 and 12.1 are accepted, blocked and
    /// accepted. The back button and the purchase buttons share this timer.
    /// </summary>
    private bool CheckLastClick()
    {
        if (_lastClickedTime > Time.unscaledTime - 2.0f)
        {
            return true;
        }

        _lastClickedTime = Time.unscaledTime;

        return false;
    }

    public void OnBasicCardMachineShopClick()
    {
        if (CheckLastClick())
            return;

        _selectedCardMachineShopItem = _basicCardMachineShopItem;

        ShopManager.TryPurchase(_selectedCardMachineShopItem, OnPurchaseSucceed, OnPurchaseFailed);
        // Analytics receives the coin balance for this offer, the gem balance for the gem offer,
        // and 0 for the video offer.
        GameAnalyticsManager.StoreItemClick("card", _selectedCardMachineShopItem.shopData.name, CurrencyManager.coinCount);
    }

    public void OnAdvanceCardMachineShopClick()
    {
        if (CheckLastClick())
            return;

        _selectedCardMachineShopItem = _advanceCardMachineShopItem;

        ShopManager.TryPurchase(_selectedCardMachineShopItem, OnPurchaseSucceed, OnPurchaseFailed);
        GameAnalyticsManager.StoreItemClick("card", _selectedCardMachineShopItem.shopData.name, CurrencyManager.gemCount);
    }

    public void OnRewardedVideoCardMachineShopClick()
    {
        if (CheckLastClick())
            return;

        // A click does nothing unless an ad is available and the video offer isn't on cooldown.
        if (AdsManager.IsRewardedVideoAvailable(AdTag.DailyCardShop) == false || CardShopManager.isRewardedVideoLocked)
            return;

        _selectedCardMachineShopItem = _rewardedVideoCardMachineShopItem;

        ShopManager.TryPurchase(_selectedCardMachineShopItem, OnPurchaseSucceed, OnPurchaseFailed);
        GameAnalyticsManager.StoreItemClick("card", _selectedCardMachineShopItem.shopData.name, 0);
    }

    private void OnPurchaseSucceed()
    {
        MessageManager.CancelLastMessage();

        // The check is a reference comparison with the stored video offer, which only its own
        // click selects.
        if (_selectedCardMachineShopItem == _rewardedVideoCardMachineShopItem)
        {
            CardShopManager.SetNextRewardedVideo();
        }

        // Card-machine items get no reward message here.
        if (_selectedCardMachineShopItem.itemType == ItemType.CardMachine)
            return;

        var data = _selectedCardMachineShopItem.shopData;

        var message = new Message()
        {
            format = MessageFormat.Reward,
            title = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Purchase Succeed"),
            content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", data.rewardFullString.ToUpper())
        };

        message.Show();
    }

    private void OnPurchaseFailed()
    {
        // Both buttons on the message call Show, so the shop comes back whether the player cancels
        // or confirms.
        var message = new Message()
        {
            format = MessageFormat.QuickShop,
            cost = _selectedCardMachineShopItem.shopData.cost,
            cancelCallback = Show,
            confirmCallback = Show
        };

        message.Show();

        Toggle(false);
        // Set after hiding, so the next coin or gem change reopens the shop through
        // WaitAndShowCoroutine.
        _showOnCurrencyChanged = true;
    }
}
