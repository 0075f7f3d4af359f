/*
 * Rebuilds and shows the deal list whenever RewardManager generates deals, and follows its show
 * and hide toggle. The grid is repositioned each time the list is shown. Subscriptions made in
 * Awake are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIRewardDeals : UIGroupedBaseSlots {
    ///// ADD/REMOVE EVENTS /////
    private void Awake() {
        RewardManager.rewardDealGeneratedEvent += Init;
        RewardManager.rewardDealToggledEvent += Toggle;
    }

    private void OnDestroy() {
        RewardManager.rewardDealGeneratedEvent -= Init;
        RewardManager.rewardDealToggledEvent -= Toggle;
    }

    ///// PRIVATE METHODS /////
    protected override void Init(List<BaseItem> items, bool resetView = true) {
        // Old slots are destroyed before the base builds new ones, so slots from a previous set of
        // deals do not remain.
        DestroySlots();
        base.Init(items, resetView);
        Show();
    }
    
    protected override void Toggle(bool doShow) {
        base.Toggle(doShow);
        // Hiding skips repositioning.
        if(doShow) RepositionGrid();
    }
}
