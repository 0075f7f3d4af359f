/*
 * Handles two-finger touch gestures, choosing between zoom and pan. If the finger spread changes
 * by more than a threshold before panning starts, control goes to GE_OrbitCamera zoom and panning
 * is blocked until fewer than two touches remain. Otherwise movement of the touch center moves a
 * horizontal and a vertical transform, each clamped to a range. Static Toggle and ResetPanPosition
 * act on the singleton instance; reset tweens are cancelled whenever a manual pan moves.
 */
using UnityEngine;
using CalriRio;

/// <summary>
/// When touch with two touches, we pan the camera
/// Double tap will reset the position
/// </summary>
public class TwoTouchPan : Singleton<TwoTouchPan> {
	/// <summary>
	/// Kept static so StopAutoPan can cancel the reset tweens started from the static
	/// ResetPanPosition.
	/// </summary>
	private static int _horizontalTweenId;
	private static int _verticalTweenId;

	[SerializeField] private Transform _horizontalTF;
	[SerializeField] private Transform _verticalTF;
	[SerializeField] private float _horizontalPanSensitivity = 50;
	[SerializeField] private Vector2 _horizontalPositionRange = new Vector2(-3, 3);
	[SerializeField] private Vector3 _horizontalPanResetPos = Vector3.zero;
	[SerializeField] private float _verticalPanSensitivity = 0.2f;
	[SerializeField] private Vector2 _verticalPositionRange = new Vector2(-2, 4);
	[SerializeField] private Vector3 _verticalPanResetPos = Vector3.zero;
	[SerializeField] private float _resetPanTime = 0.15f;
	/// <summary>
	/// Both thresholds compare touch positions in screen pixels.
	/// </summary>
	[SerializeField] private float _enableZoomThreshold = 5;
	[SerializeField] private float _enablePanThreshold = 10;
	private Vector2 _lastCenterPosition;
	private float _lastTouchesDistance;
	private bool _wasTwoTouched;
	private bool _isPanning;
	private bool _isPanDisabled;

	protected override void Awake() {
		base.Awake();

		if(_verticalTF == null) {
			// Only the vertical transform falls back to this object; _horizontalTF must be
			// assigned.
			_verticalTF = transform;
		}
	}

	void Update() {
		int count = Input.touchCount;

		if(count >= 2) {
			if(_isPanDisabled) {
				return;
			}

			_wasTwoTouched = true;

			// Zoom is switched off for every two-touch frame and switched back on only on a zoom
			// gesture or release.
			ToggleZoom(false);

			var touchZero = Input.GetTouch(0);
			var touchOne = Input.GetTouch(1);
			var centerPosition = (touchZero.position + touchOne.position) / 2;

			// If it's still panning, we don't want to zoom
			if(!_isPanning) {
				float distance = Vector2.Distance(touchZero.position, touchOne.position);
				// The first two-touch frame has no previous distance, so its delta is 0 and it
				// cannot start zooming. Example: 200 px then 207 px gives 7, over 5, so zoom wins.
				float deltaDistance = _lastTouchesDistance == 0 ? 0 : Mathf.Abs(_lastTouchesDistance - distance);
				_lastTouchesDistance = distance;

				if(deltaDistance > _enableZoomThreshold) {
					ToggleZoom(true);
					// Stays true until fewer than two touches remain and Reset runs.
					_isPanDisabled = true;
					return;
				}
			}

			if(touchZero.phase == TouchPhase.Began || touchOne.phase == TouchPhase.Began) {
				// Records the start center so the first move is measured from where the touch
				// began.
				_lastCenterPosition = centerPosition;
			}
			else if(touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved) {
				var delta = centerPosition - _lastCenterPosition;

				// _lastCenterPosition is not updated on this early return, so small moves add up
				// until the center has drifted 10 px.
				if(!_isPanning && delta.magnitude < _enablePanThreshold) {
					return;
				}

				ToggleZoom(false);

				// Example: a 20 px center move at 0.016 s gives 0.32; times 50 the x step is 16
				// before clamping, times 0.2 the y step is 0.064.
				UpdatePosition(delta * Time.deltaTime);
				_lastCenterPosition = centerPosition;

				_isPanning = true;
			}
		}
		else {
			if(_wasTwoTouched) {
				ToggleZoom(true);
			}
			// Runs on every frame with fewer than two touches, clearing all gesture state.
			Reset();
		}
	}

	public static void Toggle(bool isEnabled) {
		if(s_InstanceExists) {
			s_Instance.enabled = isEnabled;
			if(!isEnabled) {
				// Disabling also clears gesture state, so a gesture does not resume when
				// re-enabled.
				s_Instance.Reset();
			}
		}
	}

	public static void ResetPanPosition() {
		if(s_InstanceExists) {
			s_Instance.StopAutoPan();
			// Tweens ignore time scale, so the reset still runs while the game is paused.
			_verticalTweenId = LeanTween.moveLocal(s_Instance._verticalTF.gameObject, s_Instance._verticalPanResetPos, s_Instance._resetPanTime).setIgnoreTimeScale(true).id;
			_horizontalTweenId = LeanTween.moveLocal(s_Instance._horizontalTF.gameObject, s_Instance._horizontalPanResetPos, s_Instance._resetPanTime).setIgnoreTimeScale(true).id;
		}
	}

	private void StopAutoPan() {
		if(LeanTween.isTweening(_verticalTweenId)) {
			LeanTween.cancel(_verticalTweenId);
		}
		if(LeanTween.isTweening(_horizontalTweenId)) {
			LeanTween.cancel(_horizontalTweenId);
		}
	}

	private void UpdatePosition(Vector2 delta) {
		// A manual pan cancels any running reset tween so the two do not fight.
		StopAutoPan();

		float absDistanceX = Mathf.Abs(delta.x);
		float absDistanceY = Mathf.Abs(delta.y);
		if(absDistanceX == 0 && absDistanceY == 0) {
			return;
		}

		// X-axis
		float cameraPositionX = _horizontalTF.localPosition.x;
		float x = delta.x * _horizontalPanSensitivity;

		float checkX = cameraPositionX + x;
		// Trims the step so position plus step lands on the range edge. The step is trimmed after
		// sensitivity is applied.
		if(checkX < _horizontalPositionRange.x) {
			// Example: at -2.8 with step -0.5, checkX -3.3 is below -3, so the step becomes -0.2.
			x = _horizontalPositionRange.x - cameraPositionX;
		}
		else if(checkX > _horizontalPositionRange.y) {
			x = _horizontalPositionRange.y - cameraPositionX;
		}

		_horizontalTF.Translate(x, 0, 0);

		// Y-axis
		float cameraPositionY = _verticalTF.localPosition.y;
		float y = delta.y * _verticalPanSensitivity;

		float checkY = cameraPositionY + y;
		// Same trimming as the x axis, against the vertical range (defaults -2 to 4).
		if(checkY < _verticalPositionRange.x) {
			y = _verticalPositionRange.x - cameraPositionY;
		}
		else if(checkY > _verticalPositionRange.y) {
			y = _verticalPositionRange.y - cameraPositionY;
		}

		_verticalTF.Translate(0, y, 0);
	}

	private void Reset() {
		_lastCenterPosition = Vector2.zero;
		_lastTouchesDistance = 0;
		_wasTwoTouched = false;
		_isPanning = false;
		_isPanDisabled = false;
	}

	private void ToggleZoom(bool isEnabled) {
		GE_OrbitCamera.SetEnabled(isEnabled);
	}
}
