/*
 * Tracks ARKit plane anchors as ARPlane objects keyed by anchor identifier, moves the AR camera to
 * the session pose, and lets a tap or click pick one plane as the selected surface. Native anchor
 * added, updated and removed events feed AddAnchor, UpdateAnchor and RemoveAnchor, which keep
 * _planeDict in step and raise plane events. Update raycasts input against plane colliders and
 * hands any hit to SetSelectedPlane. State, selection, lock flag and the plane dictionary are
 * static, so every listener reads the same values. ToggleAR resets the selection and state and
 * locks planes when AR goes off, and TogglePlanes shows or hides the unselected planes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.iOS;
using CalriRio;

public class ARKitManager : Singleton<ARKitManager>
{
	/// <summary>
	/// Progress of plane detection, reported through stateChangedEvent; None is used while AR is
	/// off.
	/// </summary>
	public enum ARState
	{
		LookingForPlane,
		NotEnoughLight,
		CannotFindPlane,
		FirstPlaneFound,

		None
	}
    
	public const float AMBIENT_INTENSITY_THRESHOLD = 200.0f;

    static UnityARSessionNativeInterface _sessionAR;
    static ARKitWorldTrackingSessionConfiguration _configAR;
    static UnityARAnchorManager _anchorARManager;
    static UnityARVideo _arVideo;
    static UnityARCameraNearFar _arCamNearFar;

    /// <summary>
    /// Keys are ARKit anchor identifiers. A value can become null once its GameObject is destroyed,
    /// which is why each reader checks the value before use.
    /// </summary>
    static Dictionary<string, ARPlane> _planeDict = new Dictionary<string, ARPlane>();
    static ARState state = ARState.LookingForPlane;
    public ARPlane testARPlane;
    [SerializeField] Camera _arCamera;
    [SerializeField] GameObject _arPlanePrefab;
    [SerializeField] GameObject _holderGO;

    /// <summary>
    /// Cap on tracked planes: AddAnchor ignores anchors past it, so surfaces detected later get no
    /// plane object.
    /// </summary>
    [SerializeField] int _maxPlane = 3;
    /// <summary>
    /// Seconds WaitAndCheckPlaneNotFoundCoroutine waits before it reports CannotFindPlane.
    /// </summary>
    [SerializeField] float _noPlaneDetectedTime = 7.0f;

    static public event UnityAction<ARPlane> planeSelectedEvent;
    static public event UnityAction<ARPlane> planeUpdatedEvent;
    static public event UnityAction<ARPlane> planeDestroyedEvent;
    static public event UnityAction<bool> arToggledEvent;
    static public event UnityAction<bool> lockPlaneToggledEvent;
    static public event UnityAction<ARState> stateChangedEvent;
    
    static public ARPlane selectedPlane { get; private set; }
    static public bool isOn { get; private set; }
    static public bool isPlaneLocked { get; private set; }

    static public bool arSupported
    {
      get { return false; }
    }
    /// <summary>
    /// Falls back to Camera.main when no manager instance exists or no AR camera is assigned; new
    /// hides the inherited Component.camera.
    /// </summary>
    static public new Camera camera
		{
			get
			{
				if (s_InstanceExists && s_Instance._arCamera != null)
				{
					return s_Instance._arCamera;
				}
				return UnityEngine.Camera.main;
			}
    }

	void OnEnable()
	{
		// When arSupported is false the manager destroys its own GameObject and returns before
		// subscribing to any event.
		if ( !arSupported )
		{
			Debug.Log("ARKitManager:Awake - AR not supported, destroying manager.");
			Destroy( this.gameObject );
			return;
		}
    
		UnityARSessionNativeInterface.ARAnchorAddedEvent += AddAnchor;
		UnityARSessionNativeInterface.ARAnchorUpdatedEvent += UpdateAnchor;
		UnityARSessionNativeInterface.ARAnchorRemovedEvent += RemoveAnchor;
    
		// Planes are hidden and locked as soon as a game starts.
		GameManager.gameStartedEvent += HideAllPlanes;
    }

    // Use this for initialization
    void Start()
    {
        isPlaneLocked = false;
        isOn = false;
        // Starts with AR off, so the state is None and planes are locked; no raycast selection
        // happens until ToggleAR(true).
        ToggleAR(false, false);
    }

    void Update()
    {
        if (!isOn)
        {
            return;
        }

        // Copies the native camera pose and projection every frame so the Unity camera matches the
        // device view.
        if (_sessionAR != null && _arCamera != null)
        {
            Matrix4x4 matrix = _sessionAR.GetCameraPose();
            _arCamera.transform.localPosition = UnityARMatrixOps.GetPosition(matrix);
            _arCamera.transform.localRotation = UnityARMatrixOps.GetRotation(matrix);
            _arCamera.projectionMatrix = _sessionAR.GetCameraProjection();
        }

        //Raycast
        var isTouch = (Input.touchCount > 0);
        // A left mouse button release is accepted as a second input path besides touch.
        var mouse0 = Input.GetKeyUp(KeyCode.Mouse0);
        // No selection happens while planes are locked, while none are tracked, or while the
        // pointer is over UI.
        if (( isPlaneLocked ) || (_planeDict.Count <= 0) || (UICamera.isOverUI))
        {
            return;
        }
        if (isTouch || mouse0)
        {
            var touchPosition = Vector2.zero;

            if (isTouch)
            {
                var touch = Input.GetTouch(0);
                // Only a touch in its Began phase sets a position. Other phases leave
                // Vector2.zero, which the raycast check treats as no input.
                if (touch.phase == TouchPhase.Began)
                {
                    touchPosition = touch.position;
                }
            }
            else
            {
                touchPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);    
            }

            RaycastHit hit;
            // A touch at exactly screen position (0,0) is skipped too, because zero stands for no
            // input here.
            if ((touchPosition != Vector2.zero) && Physics.Raycast(_arCamera.ScreenPointToRay(touchPosition), out hit))
            {
                // Expects the hit collider to sit on a child of the ARPlane object; a hit whose
                // parent has no ARPlane is ignored.
                var arPlane = hit.transform.parent.GetComponent<ARPlane>();
                if ( arPlane == null )
                {
                    return;
                }
                // Turns off the hit collider so the chosen plane stops catching raycasts.
                // SetSelectedPlaneCoroutine turns the previous selection's collider back on.
                hit.collider.enabled = false;
                SetSelectedPlane(arPlane);
            }
        }
    }
    
    void OnDisable()
    {
        UnityARSessionNativeInterface.ARAnchorAddedEvent -= AddAnchor;
        UnityARSessionNativeInterface.ARAnchorUpdatedEvent -= UpdateAnchor;
        UnityARSessionNativeInterface.ARAnchorRemovedEvent -= RemoveAnchor;

        GameManager.gameStartedEvent -= HideAllPlanes;
        
    }

    static void EnableAR()
    {
        ToggleAR(true);
    }
    /// <summary>
    /// Clears the selection and moves to LookingForPlane or None. Turning AR on unlocks the planes
    /// and turning it off locks them.
    /// </summary>
    static public void ToggleAR( bool on, bool fireEvent = true )
    {
        isOn = on;

        selectedPlane = null;

        SetState( isOn ? ARState.LookingForPlane : ARState.None );

        ToggleLockPlane( !on );

    }
    
    /// <summary>
    /// Restarts the no-plane timer. Any running wait is stopped first, so only one countdown can
    /// report CannotFindPlane.
    /// </summary>
    void WaitAndCheckPlaneNotFound()
    {
        StopWaitAndCheckPlaneNotFound();
        _waitAndCheckPlaneNotFoundRoutine = WaitAndCheckPlaneNotFoundCoroutine();
        StartCoroutine( _waitAndCheckPlaneNotFoundRoutine );
    }
    void StopWaitAndCheckPlaneNotFound()
    {
        if ( _waitAndCheckPlaneNotFoundRoutine != null )
        {
            StopCoroutine( _waitAndCheckPlaneNotFoundRoutine );
        }
    }
    /// <summary>
    /// Handle of the running timer, kept so StopWaitAndCheckPlaneNotFound can cancel it.
    /// </summary>
    IEnumerator _waitAndCheckPlaneNotFoundRoutine;
    IEnumerator WaitAndCheckPlaneNotFoundCoroutine()
    {
        yield return new WaitForSeconds( _noPlaneDetectedTime );
        SetState( ARState.CannotFindPlane );

    }

    /// <summary>
    /// Creates, initialises and stores the plane object for a new anchor. With _maxPlane at 3, a
    /// fourth anchor returns before any object is created.
    /// </summary>
    public void AddAnchor( ARPlaneAnchor arPlaneAnchor )
    {
        if ( _planeDict.Count >= _maxPlane )
        {
            return;
        }

        var plane = UnityARUtility.CreatePlaneInScene( arPlaneAnchor );
        var arPlane = plane.GetComponent<ARPlane>();

        // A created object without an ARPlane component is not stored, so a later update for this
        // anchor calls AddAnchor again.
        if ( arPlane == null )
        {
            return;
        }

        arPlane.Init(arPlaneAnchor);
        // Dictionary.Add throws on a duplicate identifier; UpdateAnchor only reaches AddAnchor for
        // identifiers not yet stored.
        _planeDict.Add(arPlaneAnchor.identifier, arPlane); 

        // After any successful add the count is at least 1, so every new plane cancels the
        // no-plane timer and announces FirstPlaneFound again.
        if (_planeDict.Count >= 1)
        {
            StopWaitAndCheckPlaneNotFound();
            SetState(ARState.FirstPlaneFound);
        }
    }

    /// <summary>
    /// Clears the selection before destroying, so selectedPlane never refers to a removed plane.
    /// Listeners receive the ARPlane in the same frame, before Unity finishes the deferred Destroy.
    /// </summary>
    public void RemoveAnchor( ARPlaneAnchor arPlaneAnchor )
    {
        if (_planeDict.ContainsKey(arPlaneAnchor.identifier))
        {
            var arPlane = _planeDict[arPlaneAnchor.identifier];

            if ( selectedPlane == arPlane )
            {
                selectedPlane = null;
            }
            if ( arPlane != null )
            {
                Destroy( arPlane.gameObject );
            }
            _planeDict.Remove(arPlaneAnchor.identifier);

            if ( planeDestroyedEvent != null )
            {
                planeDestroyedEvent(arPlane);
            }
        }
    }

    /// <summary>
    /// Moves a stored plane to the anchor's transform, refreshes its anchor data and raises
    /// planeUpdatedEvent. An entry whose object was destroyed is dropped through RemoveAnchor, and
    /// an unknown identifier is handled as a new anchor.
    /// </summary>
    public void UpdateAnchor( ARPlaneAnchor arPlaneAnchor )
    {
		if (_planeDict.ContainsKey(arPlaneAnchor.identifier))
        {
            var arPlane = _planeDict[arPlaneAnchor.identifier];
            if ( arPlane == null )
            {
                RemoveAnchor(arPlaneAnchor);
                return;
            }

            UnityARUtility.UpdatePlaneWithAnchorTransform(arPlane.gameObject, arPlaneAnchor);

            arPlane.Init(arPlaneAnchor);

            _planeDict[arPlaneAnchor.identifier] = arPlane;
            if ( planeUpdatedEvent != null )
            {
                planeUpdatedEvent(arPlane);
            }
        }
		else
		{
			AddAnchor(arPlaneAnchor);
		}
    }

    static void SetSelectedPlane( ARPlane arPlane )
    {
        TimeManager.Start(SetSelectedPlaneCoroutine(arPlane));
    }
    /// <summary>
    /// Turns the previous selection's collider back on and waits one frame. It then records the new
    /// plane, gives it the selected look, raises planeSelectedEvent and shows the other planes. It
    /// stops after the frame if AR is off or if the same plane was chosen again.
    /// </summary>
    static IEnumerator SetSelectedPlaneCoroutine( ARPlane arPlane )
    {
        if ( selectedPlane != null )
        {
            var planeCollider = selectedPlane.GetComponentInChildren<Collider>();
            if ( planeCollider != null )
            {
                planeCollider.enabled = true;
            }
        }

        yield return null;

        if ( !isOn || ( ( selectedPlane != null ) && (arPlane != null) && ( selectedPlane == arPlane) ) )
        {
            yield break;
        }
        selectedPlane = arPlane;
        if ( selectedPlane != null )
        {
            selectedPlane.SetToSelected();
        }
        
        if ( planeSelectedEvent != null )
        {
            planeSelectedEvent(arPlane);
        }
        
        // TogglePlanes leaves the selected plane as SetToSelected set it and shows the rest. With
        // doShow true the planes stay unlocked, so another tap can change the selection.
        TogglePlanes(true, false);
    }

    /// <summary>
    /// Stores the lock flag and tells listeners; while planes are locked, Update does no raycast
    /// selection.
    /// </summary>
    static public void ToggleLockPlane( bool toLock )
    {
        isPlaneLocked = toLock;
        if ( lockPlaneToggledEvent != null )
        {
            lockPlaneToggledEvent(isPlaneLocked);
        }
    }

    static void ClearPlanes()
    {
        foreach (var plane in _planeDict.Values)
        {
            if ( plane != null )
            {
                Destroy( plane.gameObject );
            }
        }
        _planeDict.Clear();
    }

    static void HideAllPlanes()
    {
        TogglePlanes(false);
    }

	/// <summary>
	/// With AR off every plane is hidden whatever doShow says. Planes lock only when hiding with AR
	/// on, as HideAllPlanes does at game start. The selected plane is never toggled here.
	/// </summary>
	static public void TogglePlanes( bool doShow, bool includeSelectedPlane = true)
	{
        if ( !isOn )
        {
            doShow = false;
        }
        ToggleLockPlane( (doShow == false) && isOn );
		foreach (var plane in _planeDict)
		{
			if ( plane.Value != null )
			{
                if ( (selectedPlane == null) || ( plane.Value != selectedPlane) )
                {
				    plane.Value.Toggle(doShow);
                }
			}
		}
	}

    /// <summary>
    /// Raises stateChangedEvent even when the state has not changed.
    /// </summary>
    static void SetState( ARState newState )
    {
        state = newState;
        
        if ( stateChangedEvent != null )
        {
            stateChangedEvent(state);
        }
    }
    
}
