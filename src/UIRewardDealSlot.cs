/*
 * Shows one reward deal and handles its purchase. InitSlot shows the collect button for the deal
 * type: plain collect, a gem price, or a rewarded video whose label and mask reflect ad
 * availability. It also picks a face for the reward: a per-deal-type card face for cards, or an
 * icon with an x-amount label for consumables and resources. OnClick routes the purchase by deal
 * type. Regular deals grant at once, while video and gem deals hand RewardPrizeDeal to
 * RewardManager as a callback; gem deals also pass the cost.
 */
using UnityEngine;
using CalriRio;

public class UIRewardDealSlot : UIBaseSlot {
    ////// VARIABLES
    // UI Holders
    [SerializeField] private GameObject _collectGO;
    [SerializeField] private GameObject _useGemCollectGO;
    [SerializeField] private GameObject _useVideoRewardCollectGO;
    
    // Slot UI Holders
    [SerializeField] private GameObject _consumableGO;
    [SerializeField] private GameObject _resourceGO;
    [SerializeField] private GameObject _regularCardGO;
    [SerializeField] private GameObject _gemCardGO;
    [SerializeField] private GameObject _rewardVideoCardGO;
    
    // Slot UI Texture
    [SerializeField] private UITexture _consumbleIconTexture;
    [SerializeField] private UITexture _resourceTexture;
    
    // Slot UI Label
    [SerializeField] private UILabel _consumableAmountLabel;
    [SerializeField] private UILabel _resourceAmountLabel;
    
    // UI button labels
    [SerializeField] private UILabel _watchTextLabel;
    [SerializeField] private UICostLabel _gemCollectCostLabel;
    
    // UI video reward mask holder
    [SerializeField] private GameObject _videoRewardMaskGO;
    
    // other variables
    private UITexture _itemIconTexture;

    ///// PUBLIC METHODS /////
    public override void InitSlot(BaseItem item) {
        base.InitSlot(item);
        
        // A direct cast throws for any other item type, so the null check below only catches a
        // null item.
        var rewardDealItem = (RewardDealItem)item;
        if(rewardDealItem == null) return;
        
        // dealType ui
        _collectGO.SetActive(false);
        _useGemCollectGO.SetActive(false);
        _useVideoRewardCollectGO.SetActive(false);
        
        // Only the button for the matched deal type is turned back on. A deal type not listed here
        // leaves all three buttons hidden.
        switch(rewardDealItem.dealType) {
            case DealType.Regular:
                _collectGO.SetActive(true);
                break;
            case DealType.Gem:
                _useGemCollectGO.SetActive(true);
                _gemCollectCostLabel.Set(rewardDealItem.cost);
                break;
            case DealType.VideoReward:
                _useVideoRewardCollectGO.SetActive(true);
                // Ad availability is read only here, so the label and mask keep this state until
                // InitSlot runs again.
                var ready = AdsManager.IsRewardedVideoAvailable(AdTag.PrizeDeal);
                _watchTextLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, ready ? "Free" : "Ad Not Available");
                // The mask covers the watch button while no ad is ready.
                _videoRewardMaskGO.SetActive(!ready);
                break;
        }
        
        // item slot ui
        var bItem = rewardDealItem.rewardItem;
        // Without a reward item, the face objects keep whatever state they already had.
        if(bItem == null) return;
        
        // Every face is hidden first, so at most the one chosen below is visible.
        _consumableGO.SetActive(false);
        _resourceGO.SetActive(false);
        _regularCardGO.SetActive(false);
        _gemCardGO.SetActive(false);
        _rewardVideoCardGO.SetActive(false);
        
        if(bItem is CardItem) {
            // Cards use one face per deal type; for any other deal type no card face is shown.
            _regularCardGO.SetActive(rewardDealItem.dealType == DealType.Regular);
            _gemCardGO.SetActive(rewardDealItem.dealType == DealType.Gem);
            _rewardVideoCardGO.SetActive(rewardDealItem.dealType == DealType.VideoReward);
        } else if(bItem is ConsumableItem) {
            _consumableGO.SetActive(true);
            var consumableItem = (ConsumableItem)bItem;
            _consumbleIconTexture.mainTexture = consumableItem.consumableData.texture;
            // An amount of 3 is shown as x3.
            _consumableAmountLabel.text = string.Format("x{0}", bItem.amount);
        } else if(bItem is ResourceItem) {
            _resourceGO.SetActive(true);
            var resourceItem = (ResourceItem)bItem;
            _resourceTexture.mainTexture = resourceItem.resourceData.texture;
            _resourceAmountLabel.text = string.Format("x{0}", bItem.amount);
        }
    }

    /// <summary>
    /// _bItem is cast back to RewardDealItem to read the deal type. A deal type not listed here
    /// does nothing on click.
    /// </summary>
    public void OnClick() {
        // get current bItem
        var rewardDealItem = (RewardDealItem)_bItem;

        // reward player depends on deals type
        switch(rewardDealItem.dealType) {
            case DealType.Regular:
                RewardPrizeDeal();
                break;
            case DealType.VideoReward:
                // RewardPrizeDeal is passed as the callback instead of being called here.
                RewardManager.RewardVideoDeal(RewardPrizeDeal);
                break;
            case DealType.Gem:
                // The deal's cost goes along with the callback.
                RewardManager.RewardGemsDeal(RewardPrizeDeal, rewardDealItem.cost);
                break;
        }
    }
    
    private void RewardPrizeDeal() {
        // The whole deal, not just its reward item, is handed over.
        RewardManager.RewardPrizeDeal((RewardDealItem)_bItem);
    }
}
