/*
 * Displays one in-game helper card deal and buys it on click. InitSlot fills the icon, price,
 * amount and rank stars from an InGameHelperItem holding a CardItem, and ignores anything else.
 * OnClick passes the cost to InGameHelperManager.CheckBuy; on success the popup closes and the
 * card slot is added, and on failure the quick shop opens.
 */
using UnityEngine;
using CalriRio;

public class UIInGameHelperSlot : UIBaseSlot {
    [SerializeField] UITexture _cardIconTexture;
    [SerializeField] GameObject _useCoinsGO;
    [SerializeField] GameObject _useGemsGO;
    [SerializeField] GameObject _useRewardedVideoGO;
    [SerializeField] UILabel _coinsAmountLabel;
    [SerializeField] UILabel _gemsAmountLabel;
    [SerializeField] UILabel _amountLabel;
    [SerializeField] GameObject _videoRewardMaskGO;
    [SerializeField] UIGrid _starsGrid;
    [SerializeField] GameObject[] _starGOs;

    public override void InitSlot(BaseItem item) {
        base.InitSlot(item);
        if (!(_bItem is InGameHelperItem)) return;

        var slotItem = (InGameHelperItem)_bItem;
        if (!(slotItem.rewardItem is CardItem)) return;
        var cardItem = (CardItem)slotItem.rewardItem;

        _cardIconTexture.mainTexture = cardItem.cardData.highIconTexture;

        var dealType = slotItem.dealType;
        _useCoinsGO.SetActive(dealType == DealType.Regular);
        _useGemsGO.SetActive(dealType == DealType.Gem);
        _useRewardedVideoGO.SetActive(dealType == DealType.VideoReward);

        // The video mask shows only for video deals, and only while a helper video is available.
        _videoRewardMaskGO.SetActive(dealType == DealType.VideoReward && AdsManager.IsRewardedVideoAvailable(AdTag.HelperBalloon));

        _amountLabel.text = string.Format("x{0}", slotItem.amount);

        print(slotItem.cost);
        CurrencyItem cost = slotItem.cost;
        // A cost of zero or less reads as the localized Free; only coin and gem costs get a label.
        var costString = cost.amount <= 0 ? LocalizeUtils.Localize(TermCategory.Shop, "Free") : cost.amountString;
        switch (cost.itemType) {
            case ItemType.Coin:
                _coinsAmountLabel.text = costString;
                break;
            case ItemType.Gem:
                _gemsAmountLabel.text = costString;
                break;
        }

        for (int i = 0; i < _starGOs.Length; i++) {
            // Stars up to the card rank are shown, so rank 3 lights stars 0, 1 and 2.
            _starGOs[i].SetActive(i < cardItem.rank);
        }
        _starsGrid.repositionNow = true;
    }

    public void OnClick() {
        if (_bItem is InGameHelperItem) {
            var item = (InGameHelperItem)_bItem;

            InGameHelperManager.CheckBuy(item.cost, OnPurchaseSucceed, OnPurchaseFailed);
        }
    }

    void OnPurchaseSucceed() {
        InGameHelperManager.ToggleInGameHelperPopup(false);
        InGameHelperManager.AddExtraCardSlot(_bItem);
    }

    void OnPurchaseFailed() {
        if (_bItem is InGameHelperItem) {
            var item = (InGameHelperItem)_bItem;
            // A failed video purchase shows nothing, while failed coin or gem purchases open the
            // quick shop for the cost.
            if (item.cost.itemType != ItemType.RewardedVideo) {
                var msg = new Message();
                msg.format = MessageFormat.QuickShop;
                msg.cost = item.cost;
                msg.Show();
            }
        }
    }
}
