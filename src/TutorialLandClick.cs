/*
 * When the mouse button is released, casts a ray from the click and acts only if it first hits
 * this object. It then forwards the click to the assigned hint controller, or completes the
 * tutorial directly when none is set.
 */
using UnityEngine;

public class TutorialLandClick : MonoBehaviour {
    /////// VARIABLES ///////
	[SerializeField] private TutorialHintController _tutorialHintController;
	private Ray _ray;
	private Transform _myTF;
	
	/////// UNITY METHODS ///////
    private void Awake() {
        _myTF = transform;
    }

    private void Update() {
        if(Input.GetKeyUp(KeyCode.Mouse0)) {
            // The ray uses the screen position scaled by the resolution ratio, while OnHintClick
            // receives the unscaled position.
            _ray = Camera.main.ScreenPointToRay(Input.mousePosition * CalriRio.SettingManager.getResolutionRatio);
            // The raycast below uses mask 1, which selects layer 0 alone, out to 1000 units. The
            // green debug ray stays visible for 2 seconds.
            Debug.DrawRay(_ray.origin, _ray.direction * 1000, Color.green, 2f);
            
            // raycast to check
            if(Physics.Raycast(_ray, out var hit, 1000f, 1)) { // only land
                // A hit on any other object on that layer ignores the click.
                if(hit.transform != _myTF) return;
                
                if(_tutorialHintController == null) TutorialManager.CallMethod(null, TutorialCall.Method.Complete);
                else _tutorialHintController.OnHintClick(Input.mousePosition);
            }
        }
    }
}
