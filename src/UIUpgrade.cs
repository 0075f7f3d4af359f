/*
 * Shows a card's upgrade results as a popup. UpgradeManager's cardUpgradeEvent supplies the card
 * and its upgrade entries. Init fills the name, icon and one stat row per entry, then opens the
 * panel. A timed sequence in unscaled time (0.35 s, particles on, 0.15 s, then another 0.15 s)
 * reveals the first row. Each OnNextClick reveals the next row until the last one, then closes.
 * _statIndex is the cursor shared by Init, PopUpUpgradeStat and OnNextClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIUpgrade : UIBase 
{
	[SerializeField]
	private UILabel _cardNameLabel;

	[SerializeField]
	private UITexture _cardTexture;

	[SerializeField]
	private GameObject _cardSlotHolderGO;

	[SerializeField]
	private GameObject _particleGO;

	[SerializeField]
	private List<UIUpgradeStatPopup> _upgradeStatsPopUps = new List<UIUpgradeStatPopup>();

	// caches
	private UIUpgradeStatPopup _currentUpgradeStats;
	
	// variables
	private int _statIndex;

	/// <summary>
	/// The number of entries in the last event, used in OnNextClick to find the last row.
	/// </summary>
	private int _upgradeDataCount;

	private void Awake()
	{
		UpgradeManager.cardUpgradeEvent += Init;
		Toggle(false);
	}

    private void Init(CardData cardData, List<UpgradeManager.UpgradeData> upgradeDatas)
    {
		_statIndex = 0;
		_cardNameLabel.text = cardData.localizedName;
		_upgradeDataCount = upgradeDatas.Count;
		_cardTexture.mainTexture = cardData.iconTexture;
		_particleGO.SetActive(false);
		ToggleAllPopupStats(false);
		
		int popupCount = _upgradeStatsPopUps.Count;
		for (int i=0; i < upgradeDatas.Count; i++)
		{
			// Entries beyond the number of stat rows are ignored.
			if (i >= popupCount) break;
			
			UpgradeManager.UpgradeData upgradeData = upgradeDatas[i];
			UpgradeManager.UpgradeType upgradeType = upgradeData.upgradeType;
			// IncrementalCost uses the float overload, which gives percentage labels. Other types
			// are truncated to int, so a value of 12.7 shows as 12.
			if (upgradeData.upgradeType == UpgradeManager.UpgradeType.IncrementalCost)
			_upgradeStatsPopUps[i].Init(upgradeType, 
				upgradeData.oldValue, upgradeData.newValue, upgradeData.addedValue);
			else _upgradeStatsPopUps[i].Init(upgradeType, 
				(int)upgradeData.oldValue, (int)upgradeData.newValue, (int)upgradeData.addedValue);
		}
		Toggle();
		StartCoroutine(ToggleCardCoroutine());
	}

	private void ToggleAllPopupStats(bool show = true)
	{
		foreach(var item in _upgradeStatsPopUps)
		{
			item.Toggle(show);
		}
	}

	/// <summary>
	/// Particles are always switched off before the panel opens or closes, which lets the coroutine
	/// turn them on at a fixed delay.
	/// </summary>
	protected override void Toggle(bool shown = true)
	{
		ToggleParticles(false);
		base.Toggle(shown);
	}

	private IEnumerator ToggleCardCoroutine()
	{
		// Realtime waits keep the sequence running even when time scale is zero.
		yield return new WaitForSecondsRealtime(0.35f);
		ToggleParticles();
		yield return new WaitForSecondsRealtime(0.15f);
		DoLevelUp();
	}

	private void DoLevelUp()
	{
		StartCoroutine(PopUpStatCoroutine());
	}

	private IEnumerator PopUpStatCoroutine()
	{
		yield return new WaitForSecondsRealtime(0.15f);
		PopUpUpgradeStat();
	}

	private void PopUpUpgradeStat()
	{
		// Needs at least one stat row; row 0 is shown even if the event carried no entries.
		_currentUpgradeStats = _upgradeStatsPopUps[_statIndex];
		_currentUpgradeStats.Toggle();
	}

	private void ToggleParticles(bool shown = true)
	{
		if (_particleGO == null) return;
		_particleGO.SetActive(shown);
	}

	public void OnNextClick()
	{
		// With 3 entries and 5 rows, clicks move the index 0→1→2 and the third click closes the
		// panel. Earlier rows stay visible because they are only hidden in Init.
		if (_statIndex >= _upgradeDataCount - 1 || _statIndex >= _upgradeStatsPopUps.Count - 1)
		{
			Toggle(false);
			return;
		}
		else
		{
			_statIndex++;
			StartCoroutine(PopUpStatCoroutine());
		}
	}

	/// <summary>
	/// Removes the handler added in Awake.
	/// </summary>
	private void OnDestroy()
	{
		UpgradeManager.cardUpgradeEvent -= Init;
	}
}
