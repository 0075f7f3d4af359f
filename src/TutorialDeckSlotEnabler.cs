/*
 * On every enable, raises the static cardSlotsToggleEvent with true and this component's placement
 * type, if any listener is attached.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialDeckSlotEnabler : MonoBehaviour {
	////// VARIABLES //////
	public static event UnityAction<bool, CardData.PlacementType> cardSlotsToggleEvent;
	
	[SerializeField] private CardData.PlacementType _placementType;
	
	/////// UNITY METHODS /////
	private void OnEnable() {
		cardSlotsToggleEvent?.Invoke(true, _placementType);
	}
}
