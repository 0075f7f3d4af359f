/*
 * Sets a one-shot flag when a matching event arrives. On game start it checks that the current map
 * is _mapId and that _wave is 0; on each wave change it checks the map and that the new wave
 * equals _wave. IsValidated returns true at most once per such match. Each instance adds its map
 * id to the shared static mapIdList in Awake, and unsubscribes its handlers in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

public class StaticMapTutorialValidator : TutorialValidator {
    //////// VARIABLES ////////
    // Static.
    public static List<int> mapIdList = new List<int>();

    // Serialized variables.;
    [SerializeField]
    private int _mapId;
    [FormerlySerializedAs("waveNum")]
    public int _wave;

    // Private variables.
    private bool _isValidated;
    
    /////// UNITY METHODS ///////
    protected void Awake() {
        // Nothing here removes ids from this shared list.
        mapIdList.Add(_mapId);
        GameManager.gameStartedEvent += CheckValidated;
        WaveManager.waveChangedEvent += CheckValidated;
    }
	
    private void OnDestroy() {
        GameManager.gameStartedEvent -= CheckValidated;
        WaveManager.waveChangedEvent -= CheckValidated;
    }

    /////// PRIVATE METHODS ///////
    private void CheckValidated(int wave, int dump) {
        // The second event argument is ignored; only the new wave number is compared. A
        // non-matching event clears a flag that no caller has read yet.
        _isValidated = HometownManager.currentMapId == _mapId && _wave == wave;
    }

    private void CheckValidated() {
        // On game start, only validators set to wave 0 can match.
        _isValidated = HometownManager.currentMapId == _mapId && _wave == 0;
    }

    /////// PUBLIC METHODS ///////
    public override bool IsValidated() {
        if (_isValidated) {
            // Cleared as it is read, so a caller that polls repeatedly sees true once per matching
            // event. Subclasses calling the base method use it up too.
            _isValidated = false;
            return true;
        }

        return false;
    }
}
