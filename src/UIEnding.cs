/*
 * Shows the end-of-game results panel, driven by ending-manager and reward-manager events. Show
 * records the game result and fills in the result, wave, kill and map labels. It then animates the
 * stars, shows buttons at once on a defeat, and clears old reward slots. The reward list comes
 * separately and is built into slots one frame later. The buttons offer either sharing or OK,
 * depending on the result and progress. Back only works once one of the closing buttons is
 * visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEnding : UIGroupedBaseSlots {
	/// <summary>
	/// Once at least this many maps are unlocked, a victory shows share and hide buttons instead of
	/// OK.
	/// </summary>
	public const int LEVEL_COUNT_REPLACE_OK_TO_SHARE = 11;

	[SerializeField]
	GameObject[] _starsArray = new GameObject[3];

	[SerializeField]
	GameObject _maskGO;

	[SerializeField]
	UILabel _resultLabel;

	[SerializeField]
	UILabel _waveLabel;

	[SerializeField]
	UILabel _killCountLabel;

	[SerializeField]
	UILabel _mapIdLabel;

	[SerializeField]
	GameObject _okButtonGO;

	[SerializeField]
	GameObject _okButtonHandHintGO;

	[SerializeField]
	GameObject _hideButtonGO;

	[SerializeField]
	GameObject _doubleRewardButtonGO;

	[SerializeField]
	UILabel _doubleRewardLabel;

	[SerializeField]
	GameObject _facebbokShareButtonGO;

	[SerializeField]
	GameObject _genericShareButtonGO;

	[SerializeField]
	GameObject _winIconGO;

	[SerializeField]
	GameObject _loseIconGO;

	/// <summary>
	/// Kept so the stars coroutine and ToggleButtons can read the result after Show returns.
	/// ToggleButtons allows it to be null.
	/// </summary>
	GameResult _lastGameResult;

	#region Unity
	void Awake() {
		EndingManager.uiToggledEvent += Show;
		EndingManager.endingPanelToggledEvent += Toggle;
		EndingManager.endingPanelMaskToggledEvent += ToggleMask;
		EndingManager.missionStatusChangedEvent += SetMissionResult;
		RewardManager.rewardGeneratedEvent += InitReward;
		RewardManager.pendingRewardToggledEvent += ToggleButtons;
		RewardManager.doubleRewardToggledEvent += ToggleDoubleRewardButton;
    }

	/// <summary>
	/// Builds text such as "Reward x2" from the localized word and the rewarded-video multiplier.
	/// </summary>
	void Start() {
		_doubleRewardLabel.text = string.Format("{0} x{1}", LocalizeUtils.LocalizeFormat(TermCategory.Default, "Reward"), RewardManager.REWARDED_VIDEO_MULTIPLIER);
	}

	void OnDestroy() {
		EndingManager.uiToggledEvent -= Show;
		EndingManager.endingPanelToggledEvent -= Toggle;
		EndingManager.endingPanelMaskToggledEvent -= ToggleMask;
		EndingManager.missionStatusChangedEvent -= SetMissionResult;
		RewardManager.rewardGeneratedEvent -= InitReward;
		RewardManager.pendingRewardToggledEvent -= ToggleButtons;
		RewardManager.doubleRewardToggledEvent -= ToggleDoubleRewardButton;
	}
	#endregion

	#region main
	/// <summary>
	/// On a victory, the buttons stay hidden here and are turned on later by the pending-reward
	/// event.
	/// </summary>
	void Show(GameResult gameResult) {
		_lastGameResult = gameResult;

		_winIconGO.SetActive(_lastGameResult.isVictory);
 		_loseIconGO.SetActive(!_lastGameResult.isVictory);
		_resultLabel.text = LocalizeUtils.Localize(TermCategory.Ending, _lastGameResult.isVictory ? "Victory" : "Defeat");

        // With false, the coroutine never yields. It finishes within this call and turns all stars
        // off before the label is set again.
        ToggleStars(false);

		_waveLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Ending, "Wave: {0}", string.Format("{0}/{1}", _lastGameResult.waveCount, WaveManager.maxWaves));
		_killCountLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Ending, "Monster Kills: {0}", _lastGameResult.killCount);

		// A map number is shown only in Hometown and Whale worlds. Otherwise the label is cleared
		// so an old number doesn't remain.
		if(WorldManager.currentWorldType == WorldType.Hometown || WorldManager.currentWorldType == WorldType.Whale) {
			_mapIdLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Map #{0}", _lastGameResult.mapId);
		}
		else {
			_mapIdLabel.text = string.Empty;
		}

		Show();

		ToggleStars(true);

		// A defeat has no pending reward, so the buttons are shown at once.
		if(!gameResult.isVictory)
			ToggleButtons(true);

		// Old reward slots are removed here. Init only adds slots, so without this they would pile
		// up across games.
		DestroySlots();
	}

	/// <summary>
	/// For missions, the result text becomes Success or Fail. The victory label set by Show is
	/// replaced.
	/// </summary>
	void SetMissionResult(bool isCompleted) {
		_resultLabel.text = LocalizeUtils.Localize(TermCategory.Ending, isCompleted ? "Success" : "Fail");

		Show();

        DestroySlots();
	}

	void InitReward(List<BaseItem> rewardList) {
		StartCoroutine(InitSlotCoroutine(rewardList));
	}

	/// <summary>
	/// Waiting one frame lets the panel finish being shown before the reward slots are built.
	/// </summary>
	IEnumerator InitSlotCoroutine(List<BaseItem> rewardList) {
		yield return null;

		Init(rewardList);
	}

	/// <summary>
	/// Each item gets a slot in the grid. Prefab instances without a UIBaseSlot are skipped.
	/// </summary>
	protected override void Init(List<BaseItem> items, bool resetView = true) {
    	int i = 0;
		foreach(BaseItem bItem in items) {
			GameObject slotGO = NGUITools.AddChild(_grid.gameObject, _slotPrefab);

			// The index is added with two digits, for example 7 becomes "07", so names sort in
			// creation order.
			slotGO.name = slotGO.name + i++.ToString("D2");

			UIBaseSlot slot = slotGO.GetComponent<UIBaseSlot>();
			if(slot != null) {
				slot.InitSlot(bItem);
				_itemSlots.Add(slot);
			}
		}

		// With resetView false, the grid keeps its current layout and scroll position.
		if(!resetView)
			return;

		RepositionGrid();
		ResetScrollViewPosition();
	}

	void ToggleStars(bool isShown = true) {
		StartCoroutine(ToggleStarCoroutine(isShown));
	}

	/// <summary>
	/// Turning the label off and on again restarts any animation tied to its activation.
	/// </summary>
	IEnumerator ToggleStarCoroutine(bool doShow = true) {
		//Hide label for resetting
		_resultLabel.gameObject.SetActive(false);
        // Star i is shown only when i is below the result's star count. With 2 stars, stars 0 and
        // 1 appear and star 2 stays hidden.
        _resultLabel.gameObject.SetActive(doShow);

        for(int i = 0; i < _starsArray.Length; i++) {
            GameObject startGO = _starsArray[i];

			startGO.SetActive(i < _lastGameResult.starCount && doShow);

			// The half-second waits use real time, so the reveal still runs when the time scale is
			// zero. Hiding has no waits and finishes in one frame.
			if(doShow)
            	yield return new WaitForSecondsRealtime(0.5f);
        }
	}

	/// <summary>
	/// All closing and sharing buttons are hidden first, so each call shows exactly one set.
	/// </summary>
	void ToggleButtons(bool doShow = true) {
		_okButtonGO.SetActive(false);
		_facebbokShareButtonGO.SetActive(false);
		_genericShareButtonGO.SetActive(false);
		_hideButtonGO.SetActive(false);

		if(!doShow)
			return;

		// Sharing is offered only on a victory, with at least 11 maps unlocked and AR off. A
		// logged-in Facebook user gets the Facebook share button; anyone else gets the generic
		// one.
		if(_lastGameResult != null && _lastGameResult.isVictory && HometownManager.unlockedMapCount >= LEVEL_COUNT_REPLACE_OK_TO_SHARE
			&& !ARKitManager.isOn) {
			//If player has logged in with Facebook
			if(CalriRio.GameFacebookManager.isLoggedIn) {
				_facebbokShareButtonGO.SetActive(true);
			}
			else {
				_genericShareButtonGO.SetActive(true);
			}

			_hideButtonGO.SetActive(true);
		}
		else {
			// The hand hint points at OK only in Hometown while at most 3 maps are unlocked.
			_okButtonGO.SetActive(true);

			//Show hand hint for new player
			_okButtonHandHintGO.SetActive(WorldManager.currentWorldType == WorldType.Hometown && HometownManager.unlockedMapCount <= 3);
		}
	}

	void ToggleDoubleRewardButton(bool doShow = true) {
		_doubleRewardButtonGO.SetActive(doShow);
	}

	void ToggleMask(bool doShow = true) {
		_maskGO.SetActive(doShow);
	}
	
	/// <summary>
	/// Back does nothing while rewards are still pending, because neither closing button is active
	/// yet.
	/// </summary>
	public override void OnBackClick() {
		if(_okButtonGO.activeSelf || _hideButtonGO.activeSelf) {
			EndingManager.ToggleEndingPanel(false);
			
			GameManager.PostEndGame();
		}
	}

	public void OnDoubleRewardClick() {
		RewardManager.CheckDoubleReward();
	}
	#endregion
}
