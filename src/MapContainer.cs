/*
 * Places and scales the generated map root against the selected AR plane, and offers static scale
 * helpers that convert distances into map space. Awake caches the instance and subscribes to
 * plane, generation, world and game events. SetPlane stores the plane, sets the starting scale and
 * calls CenterToPlane, which snaps the map to the plane's pose and then detaches it. State lives
 * in static fields, so a later Awake replaces them. SetToDefaultSetting restores an unparented,
 * unscaled map at the origin when AR is turned off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public class MapContainer : MonoBehaviour 
{
    public const float STARTING_SCALE_FACTOR = 0.5f;
    const float MIN_SCALE = 0.01f;

    static MapContainer _instance;
    /// <summary>
    /// Set true by CenterToPlane and cleared again by ChangeCheckCoroutine one second later.
    /// </summary>
    public static bool hasMoved = false;
    static ARPlane _currentPlane = null; 
    
    static Transform _myTF;
    static GameObject _myGO;

    /// <summary>
    /// Raw scale applied to the transform; _currentScaleFactor passes it on only while AR is on and
    /// gives 1 otherwise.
    /// </summary>
    static float _scaleFactor;
    /// <summary>
    /// Taken from RealityMapper.gridSize in SetPlane; a gridSize of 10 makes it 20, so
    /// SetScale(0.5) gives a factor of 10.
    /// </summary>
    static float _scalerModifier = 1.0f;

    public static event UnityAction<float> planeScaleChangeEvent;
    public static event UnityAction<float> scaleFactorChangeEvent;

    static float _currentScaleFactor { get { return ARKitManager.isOn ? _scaleFactor : 1.0f; } }
    /// <summary>
    /// Needs Awake to have run, because _myGO is assigned there.
    /// </summary>
    public static bool isReady { get { return _myGO.activeInHierarchy; } }
    void Awake()
    { 
        _instance = this;
        _myTF = transform;
        _myGO = gameObject;
        ARKitManager.arToggledEvent += ToggleARMode;
        ARKitManager.planeSelectedEvent += SetPlane; 
        ARKitManager.planeUpdatedEvent += OnPlaneUpdated;
        ARPlane.planeDisableEvent += PlaneDisableCheck;
        // The map hides when block generation starts; a confirmed map runs SetPlane again with its
        // plane.
        RealityMapper.blockGenerationStartedEvent += Hide;
        RealityMapper.mapGenerationConfirmedEvent += SetPlane;
        MapGeneratorAR.mapGeneratedEvent += OnARMapGenerated;
        WorldManager.worldChangedEvent += OnWorldChange;
        GameManager.postGameEndedEvent += HideLandWaterCheck;
    }
    void OnDestroy()
    {
        ARKitManager.arToggledEvent -= ToggleARMode;
        ARKitManager.planeSelectedEvent -= SetPlane;
        ARKitManager.planeUpdatedEvent -= OnPlaneUpdated;
        ARPlane.planeDisableEvent -= PlaneDisableCheck;
        RealityMapper.blockGenerationStartedEvent -= Hide;
        RealityMapper.mapGenerationConfirmedEvent -= SetPlane;
        MapGeneratorAR.mapGeneratedEvent -= OnARMapGenerated;
        WorldManager.worldChangedEvent -= OnWorldChange;
        GameManager.postGameEndedEvent -= HideLandWaterCheck;
    }

    void ToggleARMode( bool b )
    {
        if ( b == false )
        {
            SetToDefaultSetting();
        }
    }

    void OnWorldChange( WorldItem worldItem )
    {
        if ( worldItem.worldType == WorldType.AR )
        {
            Toggle(false);
        }
    }

    /// <summary>
    /// Acts only when the disabled plane is the current one. Outside a game it cancels game
    /// preparation, and then it may hide the map.
    /// </summary>
    void PlaneDisableCheck(ARPlane arPlane)
    {
        if ( arPlane != _currentPlane)
        {
            return;
        }

        if ( !GameManager.isInGame )
        {
            GameManager.CancelPrepareGame();
        }
        
        HideLandWaterCheck();
    }

    /// <summary>
    /// Hides the map and sea enemies only in AR mode and only when no plane is selected.
    /// </summary>
    void HideLandWaterCheck()
    {
        if ( !ARKitManager.isOn )
        {
            return;
        }

        if ( ARKitManager.selectedPlane != null )
        {
            return;
        }
        
        Toggle(false);
        SeaEnemySpawner.Toggle(false);
    }

    /// <summary>
    /// Shows the map, detaches it, and resets scale, rotation and position to identity at the
    /// origin.
    /// </summary>
    static public void SetToDefaultSetting()
    {
        Toggle(true);
        _myTF.parent = null;
        ResetScale();
        _myTF.rotation = Quaternion.identity;
        _myTF.position = Vector3.zero;
        if ( _instance != null )
        {
            SetPosition(Vector3.zero);
        }
    }

    static public void SetToPreviousSetting()
    {
        if ( ( _instance != null ) && ( _currentPlane != null ) )
        {
            _instance.SetPlane(_currentPlane);
        }
    }

    /// <summary>
    /// A null plane is ignored while AR is on but accepted while AR is off, which clears
    /// _currentPlane. Every call resets the scale to the starting factor, even for the same plane.
    /// </summary>
    void SetPlane( ARPlane arPlane )
    {
        if ( ( arPlane == null ) && ( ARKitManager.isOn ) )
        {
            return;
        }

        var isSamePlane = ( _currentPlane != null ) && ( _currentPlane == arPlane );
        
        if ( isSamePlane == false )
        {
            _currentPlane = arPlane;
        }
        
        _scalerModifier = RealityMapper.gridSize * 2;
        SetScale( STARTING_SCALE_FACTOR );
        
        if ( planeScaleChangeEvent != null )
        {
            planeScaleChangeEvent(STARTING_SCALE_FACTOR);
        }
        
        CenterToPlane();
    }
    
    /// <summary>
    /// ResetScale and ForceScale set the factor directly. SetScale clamps its input to the range
    /// 0.01 to 1 and then applies _scalerModifier, so an input of 2.0 is clamped to 1.
    /// </summary>
    static public void ResetScale()
    {
        UpdateScale(1.0f);
        _myTF.localScale = Vector3.one;
    }
    static public void ForceScale(float scaleAmount)
    {
        UpdateScale(scaleAmount);
        _myTF.localScale = Vector3.one * scaleAmount;
    }
    static public void SetScale(float scaleAmount)
    {
        UpdateScale(Mathf.Clamp(scaleAmount, MIN_SCALE, 1.0f) * _scalerModifier);
        _myTF.localScale = Vector3.one * _scaleFactor;
    }
    /// <summary>
    /// Listeners receive the effective factor, which is 1 while AR is off.
    /// </summary>
    static void UpdateScale(float scaleAmount)
    {
        _scaleFactor = scaleAmount;
        if ( scaleFactorChangeEvent != null )
        {
            scaleFactorChangeEvent(_currentScaleFactor);
        }
    }

    static public void SetPosition( Vector3 newPos )
    {
        if ( _myTF != null )
        {
            _myTF.localPosition = newPos;
        }
    }
    
    static public Vector3 Scale( Vector3 pos )
    {
        return pos * _currentScaleFactor;
    }
    static public float Scale( float dist )
    {
        return dist * _currentScaleFactor;
    }

    static public Vector3 GetPosition()
    {
        if ( _myTF != null )
        {
            return _myTF.position;
        }
        return Vector3.zero;
    }

    void Hide()
    {
        Toggle(false);
    }

    static public void Toggle(bool doShow)
    {
        // In AR mode, hiding is refused during a game and otherwise despawns all gadgets first;
        // outside AR it only toggles the generator.
        if (!doShow && ARKitManager.isOn)
        {
            if (GameManager.isInGame)
            {
                return;
            }
				
				GadgetGenerator.DespawnAll();
        }

        MapGeneratorController.Toggle(doShow);
    }

    /// <summary>
    /// Returns the width-to-depth ratio of the current plane's renderer bounds, so extents of 0.6
    /// by 0.3 give 2. With no plane it returns 1, and a zero depth extent gives an infinite or NaN
    /// float.
    /// </summary>
    static public float GetRatio()
    {
        if (_currentPlane == null)
        {
            return 1.0f;
        }
        
        var extents = _currentPlane.Extents();
        return ( extents.x / extents.z ) ;
    }

    void OnPlaneUpdated( ARPlane arPlane )
    {
        // Re-centres only on updates to the current plane, and only while MapGeneratorController
        // is not active.
        if ( ( _currentPlane == null ) || ( _currentPlane != arPlane) || MapGeneratorController.isActive )
        {
            return;
        }
        CenterToPlane();
    }
    
    static public void CenterToPlane()
    {
        if ( _currentPlane == null )
        {
            return;
        }
        // Parenting and then zeroing the local pose copies the plane's world position and
        // rotation. Unparenting afterwards leaves the map in place, so later plane motion does not
        // drag it, and the print shows a null parent.
        _myTF.SetParent( _currentPlane.transform );
        _myTF.localRotation = Quaternion.identity;
        _myTF.localPosition = Vector3.zero;
        _myTF.parent = null;
        print("CenterToPlane|" + _currentPlane + "|" + _myTF.parent );
        
        hasMoved = true;
        
        // Restarts the one-second timer, so hasMoved stays true until a full second passes without
        // re-centring; this needs _instance from Awake.
        if ( _changeCheckCoroutine != null )
        {
            _instance.StopCoroutine( _changeCheckCoroutine );
        }
        _changeCheckCoroutine = ChangeCheckCoroutine();
        _instance.StartCoroutine( _changeCheckCoroutine );
    }
    
    static IEnumerator _changeCheckCoroutine;
    
    static IEnumerator ChangeCheckCoroutine()
    {
        yield return new WaitForSeconds( 1.0f );
        hasMoved = false;
    }

    void OnARMapGenerated()
    {
        CenterToPlane();
    }
}
