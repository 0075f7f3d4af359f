/*
 * Shows the current map's enemy icons in a fixed row of texture placeholders. It refreshes each
 * time the hometown map changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEnemyDisplayer : MonoBehaviour {
	[SerializeField]
	UITexture[] _placeholders;

	#region Unity
	void Start() {
		HometownManager.mapChangedEvent += ReplaceNewEnemy;
    }

	void OnDestroy() {
		HometownManager.mapChangedEvent -= ReplaceNewEnemy;
	}
	#endregion

	#region main
	/// <summary>
	/// The event's map arguments are not read. The enemy list comes from WaveManager at call time.
	/// </summary>
	void ReplaceNewEnemy(int mapId, int starCount, bool unlockPrevBtn, bool unlockNextBtn) {
		List<EnemyData> enemyList = WaveManager.DoGetMapEnemyDataList();

		for(int i = 0; i < _placeholders.Length; i++) {
			// Placeholders beyond the number of enemies are turned off. With 4 placeholders and 2
			// enemies, slots 2 and 3 are hidden.
			if(i >= enemyList.Count) {
				_placeholders[i].enabled = false;
				continue;
			}

			_placeholders[i].enabled = true;
			
	        _placeholders[i].mainTexture = enemyList[i].iconTexture;
	        _placeholders[i].MakePixelPerfect();
        }
	}
	#endregion
}
