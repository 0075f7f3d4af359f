/*
 * Dragging rotates the whale pivot about z, clamped to ±70°, and turns this object by the opposite
 * angle. Pressing disables the orbit camera while a pivot exists. Releasing or clicking enables it
 * again.
 */
using UnityEngine;

public class UIWhaleController : MonoBehaviour 
{
	private float _startAngle;
	
	[SerializeField]
	private float _smoothVal = 5f;
	
	void OnPress(bool isDown)
	{
		if (isDown)
		{
			if( WhalePivot.myTF != null) GE_OrbitCamera.SetEnabled(false);
		}
		else GE_OrbitCamera.SetEnabled(true);
				
	}

	void OnClick()
	{
		GE_OrbitCamera.SetEnabled( true );
	}

	void OnDrag(Vector2 delta)
	{
		if (WhalePivot.myTF != null)
		{
			// A 50-pixel drag with _smoothVal 5 turns the whale 10°.
			float deltaZ = delta.x / _smoothVal;  
			
			float eulerAngleZ = WhalePivot.myTF.localEulerAngles.z;
			// Local angles come back in 0–360, so 300 becomes -60 before the clamp.
			if (eulerAngleZ > 180) eulerAngleZ -= 360;
			
			float angleZ = Mathf.Clamp(eulerAngleZ + deltaZ, -70f, 70f);
			WhalePivot.myTF.localEulerAngles = new Vector3(0f, 0f, angleZ);
			transform.localEulerAngles = new Vector3(0f, 0f, -angleZ);
		}
	}
}
