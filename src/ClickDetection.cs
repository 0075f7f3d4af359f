/*
 * Marks a spot where a tower can be placed and tracks which tower currently occupies it. A
 * deactivated tower counts as no tower. A click records this spot's position in a static that
 * other code can read.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClickDetection : MonoBehaviour
{
    private GameObject _currentTowerGO;
    

    public CardData.PlacementType placementType = CardData.PlacementType.AnyBlock;
    public static ClickDetection lastHitClickDetection;
    public static Vector3 lastClickPosition;

    public GameObject currentTowerGO
    {
        get
        {
            // A tower deactivated elsewhere is forgotten here, so later reads get null.
            if (_currentTowerGO != null && !_currentTowerGO.activeSelf)
            _currentTowerGO = null;
            return _currentTowerGO;
        }
    }

    void OnEnable()
    {
        _currentTowerGO = null;
    }

    protected virtual void OnMouseDown()
    {
        lastClickPosition = transform.position;
    }

    public bool IsLandAvailable()
    {
        // Unlike the property, this check does not clear the stored reference.
        return (_currentTowerGO == null || !_currentTowerGO.gameObject.activeSelf);
    }

    public void SetTower(GameObject towerGO)
    {
        _currentTowerGO = towerGO;
    }
}
