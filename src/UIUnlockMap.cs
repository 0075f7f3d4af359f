/*
 * Shows the panel for unlocking a hometown map: the map name, prev and next buttons, the currency
 * cost, the remaining time, a progress fill and an ad-unlock button. HometownManager events supply
 * the map details, the MapItem being unlocked and the show or hide requests. A once-per-second
 * InvokeRepeating refreshes the labels while the panel is shown, and every 30 ticks it pushes the
 * progress to WorldManager. While notifications are off, showing the panel swaps the unlock
 * buttons for a hint until the player taps the hint, which a PlayerPrefs flag records.
 */
using UnityEngine;
using System.Collections;
using CalriRio;

public class UIUnlockMap : UIBase {
	#region Fields
	/// <summary>
	/// Number of UpdateUnlockTime ticks on a locked, shown map between pushes of the progress to
	/// WorldManager.
	/// </summary>
	public const int MAP_PROGRESS_SECONDS_UPDATE = 30;
	[SerializeField]
	private GameObject _prevButtonGO;
	[SerializeField]
	private GameObject _nextButtonGO;
	[SerializeField]
	private GameObject _currencyUnlockButtonGO;
	[SerializeField]
	private GameObject _adUnlockButtonGO;
	[SerializeField]
	private GameObject _firstTimeShownHintButtonGO;
	[SerializeField]
	private UICostLabel _currencyUnlockCostLabel;
	[SerializeField]
	private UILabel _mapNameLabel;
	[SerializeField]
	private GameObject _watchVideoDisabledMaskGO;
	[SerializeField]
	private UILabel _unlockTimeLabel;
	[SerializeField]
	private UISprite _progressSprite;
	private UIPanel _panel;
	private MapItem _mapItem;
	/// <summary>
	/// Kept so that a new fade can stop the one still running.
	/// </summary>
	private IEnumerator _fadeCoroutine;
	[SerializeField]
	private float _fadeInterval = 0.1f;
	/// <summary>
	/// Ticks since the last progress push; ToggleMapAutoUpdate resets it.
	/// </summary>
	private int _secondsCount;
	#endregion
	#region MonoBehaviors
	// Use this for initialization
	private void Awake() {
		if (_panel == null) {
			_panel = _panelGO.GetComponent<UIPanel>();
		}
		HometownManager.mapChangedEvent += SetHomeMapDetails;
		HometownManager.unlockingMapItemInitializedEvent += Init;
		HometownManager.mapUnlockToggledEvent += ToogleWithFade;
	}

	private void Start() {
		// Called by method name, so renaming UpdateUnlockTime means changing this string.
		InvokeRepeating("UpdateUnlockTime", 1, 1);
		// Runs after Awake has subscribed Init, so an item event raised here can reach it.
		HometownManager.OnUnlockingMapItemInitialized();
	}

	private void OnDestroy() {
		HometownManager.mapChangedEvent -= SetHomeMapDetails;
		HometownManager.unlockingMapItemInitializedEvent -= Init;
		HometownManager.mapUnlockToggledEvent -= ToogleWithFade;
	}

	private void Init(MapItem mapItem) {
		_mapItem = mapItem;

		UpdateUnlockTime();
	}

	/// <summary>
	/// Inside a dungeon the panel is always hidden. Hiding with fade keeps the panel visible and
	/// fades its alpha to zero. Every other case restores full alpha and toggles at once.
	/// </summary>
	private void ToogleWithFade(bool doShow, bool fade = false) {
		if (DungeonManager.isInDungeon) {
			Toggle(false);
			return;
		}

		if(doShow && WorldManager.currentWorldType == WorldType.Hometown) {
			UIStartButtons.HideAllButtons();
		}

		if (!doShow && fade) {
			Toggle(true);
			if (_fadeCoroutine != null) {
				StopCoroutine(_fadeCoroutine);
			}

			_fadeCoroutine = FadeCoroutine();
			StartCoroutine(_fadeCoroutine);
		} else {
			_panel.alpha = 1f;
			Toggle(doShow);

			// Until the flag is 1, enabled notifications set the flag. Otherwise the hint replaces
			// both unlock buttons.
			if (PlayerPrefs.GetInt("MapUnlockAskedNotification") != 1) {
				if (NotificationLocalManager.isEnabled) {
					PlayerPrefs.SetInt("MapUnlockAskedNotification", 1);
				} else {
					_currencyUnlockButtonGO.SetActive(false);
					_adUnlockButtonGO.SetActive(false);
					_firstTimeShownHintButtonGO.SetActive(true);
				}
			}
		}
	}

	private void SetHomeMapDetails(int mapId, int starCount, bool unlockPrevBtn, bool unlockNextBtn) {
		_mapNameLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Map #{0}", mapId);

		_nextButtonGO.SetActive(unlockNextBtn);
		_prevButtonGO.SetActive(unlockPrevBtn);
	}

	/// <summary>
	/// Skips work while hidden or without an item, and any exception is logged as a warning. Cost
	/// and time update even when the map is unlocked; the progress fill and the periodic push
	/// happen only while it is locked.
	/// </summary>
	private void UpdateUnlockTime() {
		if (!isShown) {
			return;
		}

		try {
			if (_mapItem == null) {
				return;
			}

			_currencyUnlockCostLabel.Set(_mapItem.unlockCost);

			_unlockTimeLabel.text = DateTimeUtils.ToDisplayString(HometownManager.GetMapUnlockTimeSpan(), false);

			if (_mapItem.isUnlocked) {
				return;
			}

			float progress = (float)_mapItem.unlockProgress;
			// Only enforces a floor of 0: -0.2 becomes 0 and 0.7 stays 0.7.
			_progressSprite.fillAmount = Mathf.Clamp(progress, 0f, progress);

			if (!isShown) {
				return;
			}

			_secondsCount++;
			// After 30 ticks, about 30 seconds while shown, the current progress is sent and the
			// count restarts.
			if (_secondsCount >= MAP_PROGRESS_SECONDS_UPDATE) {
				WorldManager.ChangeCurrentWorldMap(HometownManager.currentMapId, (float)_mapItem.unlockProgress);
				_secondsCount = 0;
			}

		} catch {
			Debug.LogWarning("UIUnlockMap:UpdateUnlockTime - _mapItem may be set to null at InvokeRepeating");
		}
	}

	/// <summary>
	/// Lowers alpha by 0.1 every _fadeInterval real seconds, then hides the panel. With the default
	/// 0.1 this takes about ten steps, roughly one second.
	/// </summary>
	private IEnumerator FadeCoroutine() {
		if (_panel == null) {
			_panel = _panelGO.GetComponent<UIPanel>();
		}

		if (_panel == null) {
			yield break;
		}

		_panel.alpha = 1f;
		while (_panel.alpha > 0f) {
			yield return new WaitForSecondsRealtime(_fadeInterval);
			_panel.alpha -= 0.1f;
		}
		Toggle(false);
	}

	/// <summary>
	/// In the WorldSelection state the panel is always hidden. On show, the video button is masked
	/// if no MapUnlock ad is ready, and a poll starts to unmask it.
	/// </summary>
	protected override void Toggle(bool doShow = true) {
		if (StateManager.Compare(State.WorldSelection)) {
			doShow = false;
		}

		base.Toggle(doShow);

		ToggleMapAutoUpdate(doShow);

		if (doShow) {
			if (AdsManager.IsRewardedVideoAvailable(AdTag.MapUnlock)) {
				_watchVideoDisabledMaskGO.SetActive(false);
			} else {
				_watchVideoDisabledMaskGO.SetActive(true);
				StartCoroutine(CheckAdsAvailableCoroutine());
			}
		}
	}

	/// <summary>
	/// Checks once per real-time second for up to 15 seconds. It only unmasks and never masks
	/// again.
	/// </summary>
	private IEnumerator CheckAdsAvailableCoroutine() {
		for (int i = 0; i < 15; i++) {
			yield return new WaitForSecondsRealtime(1f);
			if (AdsManager.IsRewardedVideoAvailable(AdTag.MapUnlock)) {
				_watchVideoDisabledMaskGO.SetActive(false);
				break;
			}
		}
	}

	private void ToggleMapAutoUpdate(bool isOn) {
		if (_mapItem != null) {
			// Restarts the tick count on each show or hide once an item is set.
			_secondsCount = 0;
		}
	}

	public void OnPreviousMapClick() {
		WorldManager.currentWorldController.PrevMap();
	}

	public void OnNextMapClick() {
		WorldManager.currentWorldController.NextMap();
	}

	public void OnCurrencyUnlockMapClick() {
		HometownManager.UnlockMapWithCurrency();
	}

	public void OnWatchVideoToUnlockMapClick() {
		HometownManager.UnlockMapWithVideoReward();
	}

	public void OnFirstTimeShownHintClick() {
		new Message() {
			title = LocalizeUtils.Localize(TermCategory.Message, "Enable Notification?"),
			content = LocalizeUtils.Localize(TermCategory.Message, "Our builders are working hard to build the new map. We can remind you when the map contstruction is completed."),
			confirmCallback = OnFirstTimeShownHintConfirm,
			cancelCallback = OnFirstTimeShownHintCancel
		}.Show();

		// The flag is set whatever the player answers, so the hint does not return.
		PlayerPrefs.SetInt("MapUnlockAskedNotification", 1);
	}

	private void OnFirstTimeShownHintConfirm() {
		// Toggles the notification setting, then restores the normal unlock buttons.
		NotificationLocalManager.Toggle();
		OnFirstTimeShownHintCancel();
	}

	private void OnFirstTimeShownHintCancel() {
		_currencyUnlockButtonGO.SetActive(true);
		_adUnlockButtonGO.SetActive(true);
		_firstTimeShownHintButtonGO.SetActive(false);
	}
	#endregion
}
