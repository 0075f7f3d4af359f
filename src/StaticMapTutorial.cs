/*
 * While a static-map tutorial exists, the in-game coin label stays hidden. On Start it also resets
 * click detection and grants _startingGold once; destroying the object shows the label again.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class StaticMapTutorial : MonoBehaviour {
	[FormerlySerializedAs("tutorialCoin")] [SerializeField] private int _startingGold;

    /////// UNITY METHODS /////
    protected virtual void Start() {
        // Subclasses that override Start must call this base method to keep the label hidden and
        // receive the gold.
        UIInGame.ToggleCoinLabel(false);
		UIClickDetection.ResetClick();
		
		// add starting gold
		BuildingGoldManager.AddGold(_startingGold);
    }
	
	protected virtual void OnDestroy() {
		UIInGame.ToggleCoinLabel(true);
	}
}
