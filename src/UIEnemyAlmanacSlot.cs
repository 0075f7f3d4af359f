/*
 * One almanac grid cell showing an enemy's localized name, icon, on-map border and lock mask. Set
 * binds an entry, clicking it selects that enemy through the manager, and a seen-enemy event
 * re-checks the lock for the matching slot only.
 */
using UnityEngine;

public class UIEnemyAlmanacSlot : UISlot {
	[SerializeField] private UILabel _monsterNameLabel;
	[SerializeField] private UITexture _monsterIconTexture;
	[SerializeField] private GameObject _borderInGameGO;
	[SerializeField] private GameObject _lockMaskGO;

	private AlmanacEntry _entry;
	private EnemyData _enemyData { get { return _entry.data; } }
	#region MonoBehaviour
	void Awake() {
		EnemyAlmanacManager.enemySeenEvent += UnlockCheck;
	}
	void OnDestroy() {
		EnemyAlmanacManager.enemySeenEvent -= UnlockCheck;
	}
	#endregion MonoBehaviour

	public override void Set(Item item) {
		AlmanacEntry entry = item as AlmanacEntry;
		// Non-entry items are ignored, and the previously bound entry is kept.
		if (entry == null) return;

		_entry = entry;
		_monsterNameLabel.text = LocalizeUtils.Localize(TermCategory.Enemy, _enemyData.name);
		_monsterIconTexture.mainTexture = _enemyData.iconTexture;
		if (_monsterIconTexture.mainTexture != null){ 
			// Tall icons are fitted to a height of 60 and others to a width of 80. Square icons
			// therefore use the width rule.
			if (_monsterIconTexture.mainTexture.height > _monsterIconTexture.mainTexture.width){
				UIUtils.MakePixelPerfectFixHeight(_monsterIconTexture, 60);
			}else{
				UIUtils.MakePixelPerfectFixWidth(_monsterIconTexture, 80);
			}
		}
		ToggleUnlock(_entry.isUnlocked);
	}

	public void OnClick() {
		EnemyAlmanacManager.SetSelectedEnemy(_enemyData.id);
	}

	public void ToggleMonsterInGame(bool isInGame) {
		if (_borderInGameGO == null) return;
		
		_borderInGameGO.SetActive(isInGame);
	}

	private void UnlockCheck(EnemyData monsterData) {
		// Every slot receives the event. Only the slot holding the same EnemyData object
		// refreshes, using the manager's seen state.
		if (_enemyData != monsterData) return;
		
		ToggleUnlock(EnemyAlmanacManager.IsEnemySeen(_enemyData.id));
	}

	private void ToggleUnlock(bool isUnlock) {
		if (_lockMaskGO == null) return;
		
		// The mask covers locked entries, so it is active when the entry is not unlocked.
		_lockMaskGO.SetActive(!isUnlock);
	}
}
