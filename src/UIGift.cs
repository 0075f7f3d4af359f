/*
 * Shows a free-gift chest on the main menu, unlocked by watching a rewarded video ad. While
 * Locked, a countdown updates every second until the next gift time. The chest then becomes Idle,
 * and a click plays the ad. A finished ad shows the gift, plays the open animation, and after 1.5
 * seconds sets the next gift time and locks again. The same popup also briefly shows coin or
 * currency rewards raised by gold-rush drops and the mascot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CalriRio;

public class UIGift : UIBase {
	#region fields
	[SerializeField]
	Animation _chestAnim;

	[SerializeField]
	GameObject _giftButtonGO;

	[SerializeField]
	GameObject _rewardAnimGO;

	[SerializeField]
	GameObject _rewardCoinGO;
	
	[SerializeField]
	GameObject _rewardGemGO;

	[SerializeField]
	GameObject _rewardItemGO;

	[SerializeField]
	UILabel _coinAmountLabel;

	[SerializeField]
	UILabel _gemAmountLabel;

	[SerializeField]
	UILabel _itemAmountLabel;

	[SerializeField]
	UITexture _iconTexture;

	[SerializeField]
	UISprite _iconSprite;

	[SerializeField]
	UILabel _timerLabel;

	[SerializeField]
	GameObject _availGO;

	[SerializeField]
	GameObject _notAvailGO;

	/// <summary>
	/// Current chest state. Toggle reapplies it each time the panel is shown.
	/// </summary>
	RewardStatus _currentStatus = RewardStatus.Locked;
	/// <summary>
	/// Set from the click until the reward flow ends. While set, the panel stays visible even if ad
	/// availability changes.
	/// </summary>
	bool _isOpeningGift;
	#endregion

	#region properties
	/// <summary>
	/// Visible only on the main menu, with at least 5 maps unlocked, AR off, and either a gift
	/// being opened or a free-gift ad ready.
	/// </summary>
	bool canShow {
		get { return StateManager.Compare(State.MainMenu)
			&& HometownManager.unlockedMapCount >= 5
			&& !ARKitManager.isOn
			&& (_isOpeningGift || AdsManager.IsRewardedVideoAvailable(AdTag.FreeGift)); }
	}
	#endregion

	#region Unity
	void Awake() {
        StateManager.stateChangedEvent += CheckToggle;
		ARKitManager.arToggledEvent += CheckToggle;

		AdsManager.rewardedVideoAvailabilityUpdatedEvent += CheckToggle;

        GoldRushDrop.coinDroppedEvent += RewardCoins;
        MascotRewarder.itemRewardedEvent += RewardCurrency;
    }

	void Start() {
		Toggle(false);

		SetStatus(RewardStatus.Locked);

		// Checks the countdown once per second, starting one second after Start.
		InvokeRepeating("UpdateRemainingTime", 1f, 1f);

		// Ads may not be ready at startup, so availability is checked for a short time.
		StartCoroutine(CheckAdsAvailableRoutine());
    }
	
	/// <summary>
	/// Reward popups are hidden when the object is disabled, so they don't come back when it is
	/// enabled again.
	/// </summary>
	void OnDisable() {
		HideAllRewardPopup();
	}

	void OnDestroy() {
		StateManager.stateChangedEvent -= CheckToggle;
        ARKitManager.arToggledEvent -= CheckToggle;

		AdsManager.rewardedVideoAvailabilityUpdatedEvent -= CheckToggle;

        GoldRushDrop.coinDroppedEvent -= RewardCoins;
        MascotRewarder.itemRewardedEvent -= RewardCurrency;
	}
	#endregion

	#region main
	IEnumerator CheckAdsAvailableRoutine() {
		// Checks once per real-time second, up to 15 times. The panel is shown as soon as an ad is
		// ready; if none becomes ready, it stays hidden.
		for(int i = 0; i < 15; i++) {
			yield return new WaitForSecondsRealtime(1f);

			if(AdsManager.IsRewardedVideoAvailable(AdTag.FreeGift)) {
				Toggle(canShow);
				break;
			}
		}
	}

	/// <summary>
	/// Showing the panel reapplies the status, which restarts the chest animation and timer. It
	/// also brings back the gift button that reward popups hide.
	/// </summary>
	protected override void Toggle(bool doShow) {
		base.Toggle(doShow);

		if(doShow) {
			SetStatus(_currentStatus);

			_giftButtonGO.SetActive(true);
		}
	}

	/// <summary>
	/// The two CheckToggle overloads fit the state event and the bool events. Their arguments are
	/// not read.
	/// </summary>
	void CheckToggle(State dummy) {
		Toggle(canShow);
	}

	void CheckToggle(bool dummy) {
		Toggle(canShow);
	}

	/// <summary>
	/// Rewinding before playing stops the chest animation from resuming partway through. Locked
	/// shows the countdown, Open plays the open animation, and any other status, including Idle,
	/// plays the idle animation.
	/// </summary>
	void SetStatus(RewardStatus rewardStatus) {
		_currentStatus = rewardStatus;

		_chestAnim.Rewind();

		switch(rewardStatus) {
		case RewardStatus.Locked:
			_timerLabel.enabled = true;
			_timerLabel.text = DateTimeUtils.ToDisplayString(GiftManager.GetNextGiftTimeSpan(), false);
			_availGO.SetActive(false);
			_notAvailGO.SetActive(false);
			_chestAnim.Play("giftChestLocked");
			
			break;
		case RewardStatus.Open:
			_timerLabel.enabled = false;
			_availGO.SetActive(true);
			_notAvailGO.SetActive(false);
			_chestAnim.Play("chestOpen");
			
			break;
		default:
			_timerLabel.enabled = false;
			_availGO.SetActive(true);
			_notAvailGO.SetActive(false);
			_chestAnim.Play("giftChestIdle");
			
			break;
		}
	}

	/// <summary>
	/// The timer label is enabled only in the Locked state, so this does nothing in other states or
	/// while hidden.
	/// </summary>
	void UpdateRemainingTime() {
		if(!isShown || !_timerLabel.enabled)
			return;

		// A span of exactly zero means the gift is ready, and the chest switches to Idle.
		TimeSpan timeSpan = GiftManager.GetNextGiftTimeSpan();

		//If timer's up
		if(timeSpan == TimeSpan.Zero) {
			SetStatus(RewardStatus.Idle);
		}
		else {
			_timerLabel.text = DateTimeUtils.ToDisplayString(timeSpan, false);
		}
	}

	void HideAllRewardPopup() {
		_rewardAnimGO.SetActive(false);
		_rewardCoinGO.SetActive(false);
		_rewardGemGO.SetActive(false);
		_rewardItemGO.SetActive(false);
	}

	public void OnGiftClick() {
		// The ad is only offered while the gift is ready (Idle).
		if(_currentStatus != RewardStatus.Idle)
			return;

		// Set before the ad starts so canShow stays true while the ad is playing.
		_isOpeningGift = true;

		// RewardGift runs if the ad finishes and CancelReward runs if it doesn't. Both end by
		// checking visibility again.
		AdsManager.ShowRewardedVideo(AdTag.FreeGift, RewardGift, CancelReward);
	}

	void RewardCoins(int coinCount) {
		RewardCurrency(new CurrencyItem(ItemType.Coin, coinCount));
	}

	/// <summary>
	/// Only Coin and Gem show an amount popup. Other types show just the reward animation. The
	/// popup closes after 3 seconds.
	/// </summary>
	void RewardCurrency(CurrencyItem currencyItem) {
		Show();

		_giftButtonGO.SetActive(false);

		HideAllRewardPopup();
		
		switch(currencyItem.itemType) {
		case ItemType.Coin:
			_rewardCoinGO.SetActive(true);
			_coinAmountLabel.text = currencyItem.amount.ToString();
			
			break;
		case ItemType.Gem:
			_rewardGemGO.SetActive(true);
			_gemAmountLabel.text = currencyItem.amount.ToString();
			
			break;
		}

		_rewardAnimGO.SetActive(true);
		
		_giftButtonGO.SetActive(false);
		
		// CancelReward also clears the opening flag and checks visibility again, so the panel
		// hides if it shouldn't stay visible.
		Invoke("CancelReward", 3f);
	}

	/// <summary>
	/// The reward shown is read from GiftManager.giftItem before GiftManager.OpenGift is called.
	/// </summary>
	void RewardGift() {
		Show();

		SetReward();

		SetStatus(RewardStatus.Open);
		
		_rewardAnimGO.SetActive(true);
		
		_giftButtonGO.SetActive(false);

		// The gift is opened after its contents have been put on screen.
		GiftManager.OpenGift();		
		
		// The open animation plays for 1.5 seconds before the chest locks again.
		Invoke("SetToLocked", 1.5f);
	}

	void CancelReward() {
		_isOpeningGift = false;
		_rewardAnimGO.SetActive(false);
		Toggle(canShow);
	}

	/// <summary>
	/// The next gift time is set before the Locked status is applied, so the countdown label reads
	/// the new time.
	/// </summary>
	void SetToLocked() {
		GiftManager.SetNextGiftDateTime();
		
		SetStatus(RewardStatus.Locked);

		CancelReward();
	}

	void SetReward() {
		// If no gift has been generated yet, one is created first so there is always an item to
		// show.
		if(GiftManager.giftItem == null) {
			GiftManager.SetGift();
		}

		BaseItem item = GiftManager.giftItem;

		HideAllRewardPopup();

		// Card, consumable and resource rewards show their texture in the item popup and hide the
		// sprite. Coins and gems use their own popups. Any other type shows no popup.
		switch(item.itemType) {
		case ItemType.Coin:
			_rewardCoinGO.SetActive(true);
			_coinAmountLabel.text = item.amount.ToString();
			break;
		case ItemType.Gem:
			_rewardGemGO.SetActive(true);
			_gemAmountLabel.text = item.amount.ToString();
			break;
		case ItemType.Card:
			_rewardItemGO.SetActive(true);
			_itemAmountLabel.text = item.amount.ToString();
			
			_iconTexture.gameObject.SetActive(true);
			_iconSprite.gameObject.SetActive(false);

			CardItem cardItem = (CardItem)item;
			_iconTexture.mainTexture = cardItem.cardData.iconTexture;
			break;
		case ItemType.Consumable:
			_rewardItemGO.SetActive(true);
			_itemAmountLabel.text = item.amount.ToString();
			
			_iconTexture.gameObject.SetActive(true);
			_iconSprite.gameObject.SetActive(false);

			ConsumableItem conItem = (ConsumableItem)item;
			_iconTexture.mainTexture = conItem.consumableData.texture;
			break;
		case ItemType.Resource:
			_rewardItemGO.SetActive(true);
			_itemAmountLabel.text = item.amount.ToString();
			
			_iconTexture.gameObject.SetActive(true);
			_iconSprite.gameObject.SetActive(false);

			ResourceItem resItem = (ResourceItem)item;
			_iconTexture.mainTexture = resItem.resourceData.texture;
			break;
		}
	}

	void EndPopup() {
		StartCoroutine(EndPopupCoroutine());
	}

	/// <summary>
	/// Waits 2 seconds of real time, so the wait is not affected by the time scale, then hides
	/// every reward popup.
	/// </summary>
	IEnumerator EndPopupCoroutine() {
		yield return new WaitForSecondsRealtime(2f);

		HideAllRewardPopup();
	}
	#endregion
}
