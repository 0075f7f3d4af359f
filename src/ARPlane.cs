/*
 * Shows one ARKit plane anchor as a renderer plus an animated hand hint; the collider on the
 * renderer's object takes taps and bounds tests. ARKitManager calls Init when the plane is added
 * or updated, SetToSelected when it is chosen, and Toggle to show or hide it. Init gives the
 * selected look when this plane is the manager's selection or the game is in its PreGame or Game
 * state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.iOS;
using CalriRio;

public class ARPlane : MonoBehaviour 
{
	[SerializeField] Renderer _myRenderer;
	[SerializeField] GameObject _handGO;
	[SerializeField] GameObject _handIconGO;

	Collider _rendererCollider;
	Transform _rendererTF;
	Transform _handTF;
	
	/// <summary>
	/// Raised from OnDisable, which includes destruction; MapContainer uses it to react when its
	/// current plane goes away.
	/// </summary>
	static public event UnityAction<ARPlane> planeDisableEvent;

	public string identifier { get { return planeAnchor.identifier; } }
	public bool isRendererActive
	{
		get 
		{
			if ( _myRenderer == null )
			{
				return false;
			}
			return _myRenderer.enabled;
		}
	}

    public ARPlaneAnchor planeAnchor { get; private set;}

	/// <summary>
	/// Caches the renderer and hand transforms and the collider on the renderer's own object.
	/// </summary>
	void Awake()
	{
		_rendererTF = _myRenderer.transform;
		_rendererCollider = _rendererTF.GetComponent<Collider>();
		_handTF = _handGO.transform;
	}
	
	public void Init( ARPlaneAnchor pAnchor )
	{
		planeAnchor = pAnchor;
		
		// && binds tighter than ||, so the state check alone is enough: any plane initialised
		// during PreGame or Game gets the selected look.
		if ( ( ARKitManager.selectedPlane != null ) && ( ARKitManager.selectedPlane == this ) || ( StateManager.Compare(State.PreGame) || StateManager.Compare(State.Game) ) )
		{
			SetToSelected();
		}
		else
		{
			SetToUnselected();
		}
	}

	public void SetToSelected()
	{
		if ( _myRenderer == null )
		{
			return;
		}
        // Recentres the renderer and hides both renderer and hand, so a selected plane shows
        // nothing of its own.
        _myRenderer.transform.localPosition = Vector3.zero;
		ToggleRenderer( false );
        ToggleHand( false );
	}
	public void SetToUnselected()
	{
		ToggleRenderer( true );
		ToggleHand( true );
	}


	public void Toggle( bool doShow )
	{
		ToggleRenderer( doShow );
		ToggleHand( doShow );
	}
	
	public Vector3 Extents()
	{
		if ( _myRenderer == null )
		{
      return Vector3.one;
		}
    
    return _myRenderer.bounds.extents;
	}

	void ToggleRenderer( bool enableRenderer )
	{
        if ( _myRenderer != null )
        {
            _myRenderer.enabled = enableRenderer;
        }
	}
	
	void ToggleHand( bool doShow )
	{
		if ( _handGO == null )
		{
			return;
		}
		// The hand follows the renderer's local position.
		_handTF.localPosition = _rendererTF.localPosition;
		
		// The hand stays hidden when this plane's centre, lifted to the selected plane's height,
		// falls inside the selected plane's collider bounds, so no hint shows over the chosen
		// surface.
		if ( ARKitManager.selectedPlane != null && ( ARKitManager.selectedPlane != this ) )
		{
			var otherPosition = transform.position;
			otherPosition.y = ARKitManager.selectedPlane.transform.position.y;
			var isInsideBounds = ARKitManager.selectedPlane.IsPointInBounds(otherPosition);
			
			if ( isInsideBounds )
			{
				doShow = false;
			}
		}
		
		// A hand that is already active and asked to show again is left alone, so its running
		// bounce is not restarted.
		if ( _handGO.activeInHierarchy && doShow )
		{
			return;
		}
		_handGO.SetActive(doShow);
		
		// Any tween is cancelled before a new one starts, so loops never stack; showing starts a
		// ping-pong rise of 2 units over 0.5 seconds.
		LeanTween.cancel( _handIconGO );
		if ( doShow )
		{
			_handIconGO.transform.localPosition = Vector3.zero;
			LeanTween.moveLocalY( _handIconGO, 2.0f, 0.5f ).setLoopType( LeanTweenType.pingPong );
		}
    }

	void OnDisable()
	{
		if ( planeDisableEvent != null )
		{
			planeDisableEvent(this);
		}
	}

	public bool IsPointInBounds( Vector3 pos )
	{
		if ( _rendererCollider == null )
		{
			return false;
		}
		return _rendererCollider.bounds.Contains(pos);
	}
}
