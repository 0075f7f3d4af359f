/*
 * Pans the object with a two-finger drag, moving it opposite to the first finger's motion every
 * frame.
 */
using UnityEngine;

public class PanCameraMove : MonoBehaviour
{ private
   	Transform _myTF;

    public float speed = 0.1F; 
 
	void Awake()
	{
		_myTF = transform;
	}
	void Update() { 
        
        /**  
     	* Returns the number of fingers currently touching the screen.
     	**/
		if (Input.touchCount >= 2) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved){
				if (Input.GetTouch(1).phase == TouchPhase.Moved) {
					Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
					// Only the first touch's delta is used; multiplying by speed and deltaTime
					// keeps the pan rate independent of frame rate, and Translate moves in local
					// space.
					_myTF.Translate(-touchDeltaPosition.x * speed * Time.deltaTime, -touchDeltaPosition.y* speed * Time.deltaTime, 0);
				}
			} 
		}
    }
} 
