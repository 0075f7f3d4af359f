/*
 * Moves this object each frame toward a followed target with smoothing and a sideways look-ahead
 * in the direction the target last moved along x. Static methods act on the instance stored in
 * Awake and do nothing before one exists; they change the offset or switch the target to the
 * defaultTarget transform.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour {
	public static Camera2DFollow instance;
	private readonly Vector3 DEFAULT_OFFSET = new Vector3(0f, 2f, -12f);
	public readonly Vector3 DEFAULT_TARGET_POS = new Vector3(0, -6.5f, 0);
	public Transform defaultTarget;
	public Transform target;
	public Vector3 offSet;
	public float damping = 1;
	public float lookAheadFactor = 3;
	public float lookAheadReturnSpeed = 0.5f;
	public float lookAheadMoveThreshold = 0.1f;
	[SerializeField] private float zoomRatio = 15f;

	private Vector3 m_LastTargetPosition;
	private Vector3 m_CurrentVelocity;
	private Vector3 m_LookAheadPos;


	private void Awake() {
		// Store a singleton reference directly to this script.
		instance = this;
	}


	// Use this for initialization
	private void Start() {
		m_LastTargetPosition = target.position + offSet;
		// Detaching means later parent movement no longer drags the camera.
		transform.parent = null;
	}


	// Update is called once per frame
	private void Update() {
		float xMoveDelta = (target.position - m_LastTargetPosition).x;

		// Only x movement per frame is compared, so vertical or depth motion never triggers
		// look-ahead.
		bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

		if(updateLookAheadTarget) {
			// Example: target moves 0.2 right in one frame (over 0.1), so look-ahead jumps to (3,
			// 0, 0).
			m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
		}
		else {
			// With the defaults, a full look-ahead of 3 decays at 0.5 units per second, reaching
			// zero after 6 seconds of standing still.
			m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
		}

		Vector3 aheadTargetPos = target.position + m_LookAheadPos + Vector3.forward * offSet.z + offSet;
		// damping acts as SmoothDamp's smooth time; m_CurrentVelocity must persist across frames
		// for the easing to be continuous.
		Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);

		transform.position = newPos;

		m_LastTargetPosition = target.position;
	}

	public static void SetOffSetX(float offsetX) {
		if(instance == null) {
			return;
		}

		instance.offSet.x = offsetX;
	}

	public static void SetDefaultTarget() {
		if(instance == null) {
			return;
		}

		// Moves the shared defaultTarget transform itself, so anything else placed at it moves
		// too.
		instance.defaultTarget.position = instance.DEFAULT_TARGET_POS;
		instance.target = instance.defaultTarget;
	}

	public static void SetDefaultTarget(Vector3 pos) {
		if(instance == null) {
			return;
		}

		instance.defaultTarget.position = pos;
		instance.target = instance.defaultTarget;
	}

	public static void ResetCamera() {
		if(instance == null) {
			return;
		}

		instance.offSet = instance.DEFAULT_OFFSET;
	}
}
