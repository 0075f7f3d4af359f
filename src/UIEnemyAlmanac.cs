/*
 * Enemy almanac panel built on a scroll list. Opening it pauses game preparation, loads the
 * current map's enemy list and initializes the almanac manager. Closing it restarts preparation
 * and removes the slots. Set fills one slot per entry and marks enemies that appear on the map,
 * and SelectEnemy fills the detail labels. Event subscriptions last from Awake to OnDestroy, so
 * they stay active while the panel is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEnemyAlmanac : UIScrollSlots {
	#region EnemyAlmanac.prefab
	[SerializeField] private UITexture _selectedMonsterTexture;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UILabel _featureLabel;
	[SerializeField] private UILabel _descriptionLabel;
	[SerializeField] private UILabel _attackLabel;
	[SerializeField] private UILabel _hpLabel;
	[SerializeField] private UILabel _speedLabel;
	#endregion EnemyAlmanac.prefab

	private EnemyData _selectedEnemyData;
	private List<EnemyData> _enemyDataList = new List<EnemyData>();
	#region MonoBehaviour
	void Awake() {
		EnemyAlmanacManager.initializedEvent += Set;
		EnemyAlmanacManager.enemySelectedEvent += SelectEnemy;
		EnemyAlmanacManager.uiToggledEvent += Toggle;
	}
	void OnDestroy() {
		EnemyAlmanacManager.initializedEvent -= Set;
		EnemyAlmanacManager.enemySelectedEvent -= SelectEnemy;
		EnemyAlmanacManager.uiToggledEvent -= Toggle;
	}
	#endregion MonoBehaviour

	#region Overriding
	protected override void Set(List<Item> items) {
		bool isInGame = false;
		for (int i=0, count=items.Count; i<count; i++) {
			Item item = items[i];
			UIEnemyAlmanacSlot slot = GetSlot(i) as UIEnemyAlmanacSlot;
			if (slot == null) continue;

			slot.Set(item);

			// Items that are not almanac entries still get slot.Set but skip the in-game marking.
			AlmanacEntry enemyAlmanacItem = item as AlmanacEntry;
			if (enemyAlmanacItem == null) continue;

			isInGame = _enemyDataList.Contains(enemyAlmanacItem.data);
			// An in-game enemy with id 7 becomes EnemyAlmanacSlotA007, and one off the map with id
			// 12 becomes EnemyAlmanacSlotB012.
			slot.name = string.Format("EnemyAlmanacSlot{0}{1:D3}", (isInGame)?"A":"B", enemyAlmanacItem.data.id);
			slot.ToggleMonsterInGame(isInGame);
		}

		ResetPosition(true);
	}

	protected override void Toggle(bool show) {
		base.Toggle(show);
		if (show){
			GameManager.CancelPrepareGame();
			// The list is loaded before EnemyAlmanacManager.Init so that a later Set sees the
			// current map's enemies.
			_enemyDataList = WaveManager.DoGetMapEnemyDataList();
			EnemyAlmanacManager.Init();
		} else {
			GameManager.StartPrepareGame();
			RemoveAllSlots();
		}
	}
	#endregion Overriding

	#region Private Methods
	private void SelectEnemy(EnemyData enemyData) {
		if (enemyData == null) return;
		
		_selectedEnemyData = enemyData;
		
		_selectedMonsterTexture.mainTexture = _selectedEnemyData.iconTexture;
		_selectedMonsterTexture.MakePixelPerfect();
		
		_nameLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _selectedEnemyData.name);
		_featureLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _selectedEnemyData.feature);
		_descriptionLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _selectedEnemyData.description);

		_attackLabel.text = _selectedEnemyData.attackPower.ToString();
		_hpLabel.text =  _selectedEnemyData.maxHP.ToString();

		// Larger moveSeconds means a slower enemy. Land enemies are Fast below 1 and Slow above
		// 1.25, so 0.8 is Fast and exactly 1 is Normal.
		string moveFieldString = LocalizeUtils.Localize(TermCategory.Enemy, "Normal");
		if (_selectedEnemyData.type == EnemyType.Land){
			if (_selectedEnemyData.moveSeconds < 1f){
				moveFieldString = LocalizeUtils.Localize(TermCategory.Enemy, "Fast");
			}else if (_selectedEnemyData.moveSeconds > 1.25f){
				moveFieldString = LocalizeUtils.Localize(TermCategory.Enemy, "Slow");
			}
		}else{// air type
			// Every non-land type uses the air bands: below 20 is Fast and above 25 is Slow, so 22
			// is Normal.
			if (_selectedEnemyData.moveSeconds < 20f){
				moveFieldString = LocalizeUtils.Localize(TermCategory.Enemy, "Fast");
			}else if (_selectedEnemyData.moveSeconds > 25f){
				moveFieldString = LocalizeUtils.Localize(TermCategory.Enemy, "Slow");
			}
		}

		_speedLabel.text = moveFieldString;
	}
	#endregion Private Methods
}
