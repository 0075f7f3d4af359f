/*
 * Shows the player's coin and gem counts, opens the currency shop, and offers two rewarded-video
 * buttons for free coins or gems. Awake subscribes to currency, ads and AR-info events, and
 * OnDestroy removes the same handlers. Start fills the labels from the current counts, hides the
 * video buttons, and then polls for ad availability. The video buttons can only be turned on once
 * at least five maps are unlocked. A video click stores the chosen ShopItem in
 * _selectedShopRewardItem so that the success callback can report what was received.
 */
using UnityEngine;
using System.Collections;
using CalriRio;

public class UITopLeft : UIBase {
	#region Fields
	/// <summary>
	/// Shop data ids looked up in ShopDatabase for the coin and gem video rewards.
	/// </summary>
	private const int VIDEO_REWARD_COIN_SHOP_DATA_ID = 1;
	private const int VIDEO_REWARD_GEM_SHOP_DATA_ID = 4;
	[SerializeField]
	private UILabel _coinsLabel;
	[SerializeField]
	private UILabel _gemsLabel;
	[SerializeField]
	private GameObject _videoRewardCoinsGO;
	[SerializeField]
	private GameObject _videoRewardGemsGO;
	private ShopItem _selectedShopRewardItem;
	#endregion
	#region MonoBehaviors
	// Use this for initialization
	private void Awake() {
		CurrencyManager.coinsChangedEvent += UpdateCoins;
		CurrencyManager.gemsChangedEvent += UpdateGems;
		CurrencyManager.uiToggledEvent += Toggle;
		CurrencyManager.rewardedVideoUIToggledEvent += ToggleVideoRewardButtons;
		AdsManager.rewardedVideoAvailabilityUpdatedEvent += CheckToggleVideoRewardButtons;
		UIARInfo.infoToggledEvent += OnARInfoToggled;
	}

	private void OnDestroy() {
		CurrencyManager.coinsChangedEvent -= UpdateCoins;
		CurrencyManager.gemsChangedEvent -= UpdateGems;
		CurrencyManager.uiToggledEvent -= Toggle;
		CurrencyManager.rewardedVideoUIToggledEvent -= ToggleVideoRewardButtons;
		AdsManager.rewardedVideoAvailabilityUpdatedEvent -= CheckToggleVideoRewardButtons;
		UIARInfo.infoToggledEvent -= OnARInfoToggled;
	}
	// Use this for initialization
	private void Start () {
		UpdateCoins(CurrencyManager.coinCount);
		UpdateGems(CurrencyManager.gemCount);
		// The buttons start hidden; the coroutine below or the ads availability event turns them
		// on.
		ToggleVideoRewardButtons(false);
		StartCoroutine(CheckAdsAvailableCoroutine());
	}
	#endregion
	#region My Methods
	/// <summary>
	/// Checks once per real-time second for at most 15 seconds and shows both buttons the first
	/// time a coin or gem video is available. It ends at once, leaving the buttons hidden, while
	/// fewer than five maps are unlocked.
	/// </summary>
	private IEnumerator CheckAdsAvailableCoroutine() {
		if (HometownManager.unlockedMapCount < 5) {
			yield break;
		}

		for (int i = 0; i < 15; i++) {
			yield return new WaitForSecondsRealtime(1f);
			if (AdsManager.IsRewardedVideoAvailable(AdTag.FreeCoins, AdTag.FreeGems)) {
				ToggleVideoRewardButtons();
				break;
			}
		}
	}

	private void CheckToggleVideoRewardButtons(bool adAvailable) {
		if (HometownManager.unlockedMapCount < 5) {
			return;
		}
		// Both the flag from the event and a fresh availability query must be true. Below five
		// maps the buttons are left as they are.
		ToggleVideoRewardButtons(adAvailable && AdsManager.IsRewardedVideoAvailable(AdTag.FreeCoins, AdTag.FreeGems));
	}

	protected override void Toggle(bool doShow) {
		// A hide request always passes through, but a show request is turned into a hide while
		// gold rush is on or the state is EndGame.
		base.Toggle(doShow && !GoldRushManager.isOn && !StateManager.Compare(State.EndGame));
	}

	/// <summary>
	/// Inverts the flag: the panel is shown only when the AR info closes outside a game. For
	/// example, info closed in the menu gives false here, and Toggle(true) is called.
	/// </summary>
	private void OnARInfoToggled(bool doShow) {
		if (GameManager.isInGame || doShow) {
			doShow = false;
		} else {
			doShow = true;
		}

		Toggle(doShow);
	}

	private void UpdateCoins(int coinAmount) {
		_coinsLabel.text = coinAmount.ToString();
	}

	private void UpdateGems(int gemAmount) {
		_gemsLabel.text = gemAmount.ToString();
	}

	public void OnCoinsClick() {
		ShopManager.ShowCurrencyShop(false);
	}

	public void OnGemsClick() {
		ShopManager.ShowCurrencyShop(true);
	}

	public void OnVideoRewardCoinsClick() {
		ShopData data = ShopDatabase.GetData(VIDEO_REWARD_COIN_SHOP_DATA_ID);
		// Cleared first so a failed lookup does not leave the previous click's item for
		// OnPurchaseSucceed.
		_selectedShopRewardItem = null;
		if (data != null) {
			_selectedShopRewardItem = new ShopItem(data);
		}

		if (_selectedShopRewardItem != null) {
			ShopManager.TryPurchase(_selectedShopRewardItem, OnPurchaseSucceed);
		}

		// Passing true leaves visibility to a fresh availability query, so the buttons hide if no
		// coin or gem video is available after the attempt.
		CheckToggleVideoRewardButtons(true);
	}

	public void OnVideoRewardGemsClick() {
		ShopData data = ShopDatabase.GetData(VIDEO_REWARD_GEM_SHOP_DATA_ID);
		_selectedShopRewardItem = null;
		if (data != null) {
			_selectedShopRewardItem = new ShopItem(data);
		}

		if (_selectedShopRewardItem != null) {
			ShopManager.TryPurchase(_selectedShopRewardItem, OnPurchaseSucceed);
		}

		CheckToggleVideoRewardButtons(true);
	}

	/// <summary>
	/// Reads _selectedShopRewardItem at callback time, so it reports the most recent click's item.
	/// </summary>
	private void OnPurchaseSucceed() {
		if (_selectedShopRewardItem == null) {
			return;
		}

		ShopData shopData = _selectedShopRewardItem.shopData;
		if (shopData == null) {
			return;
		}

		new Message() {
			format = MessageFormat.Reward,
			title = LocalizeUtils.Localize(TermCategory.Shop, "Thanks For Watching"),
			content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", shopData.rewardFullString),
		}.Show();
	}

	/// <summary>
	/// The null checks allow either button to be left unassigned.
	/// </summary>
	private void ToggleVideoRewardButtons(bool doShow = true) {
		if (_videoRewardCoinsGO != null) {
			_videoRewardCoinsGO.SetActive(doShow);
		}
		if (_videoRewardGemsGO != null) {
			_videoRewardGemsGO.SetActive(doShow);
		}
	}
	#endregion
}
