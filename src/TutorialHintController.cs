/*
 * Keeps every enabled hint in a static list so DestroyAll can remove them at once. By default,
 * clicking a hint completes the current tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialHintController : MonoBehaviour {
    /////// VARIABLES ///////
    private static List<TutorialHintController> _instanceList = new List<TutorialHintController>();
	
    /////// UNITY METHODS ///////
    protected virtual void OnEnable() {
        // The Contains checks keep the list free of duplicates across repeated enables and
        // disables.
        if(_instanceList.Contains(this)) return;
        _instanceList.Add(this);
    }

    protected virtual void OnDisable() {
        if(!_instanceList.Contains(this)) return;
        _instanceList.Remove(this);
    }
	
    /////// METHODS ///////
    public static void DestroyAll() {
        // Destroys the whole game object of each listed hint, not just the component.
        for(var i = _instanceList.Count -1; i >= 0; i--) Destroy(_instanceList[i].gameObject);
    }

	public virtual void OnHintClick(Vector3 mousePos) {
        // Subclasses that override this method call the base version last so the tutorial
        // completes after their own handling.
        TutorialManager.CallMethod(null, TutorialCall.Method.Complete);
    }
}
