/*
 * Runs tower placement. A hit shows the matching indicator, and the selected card's tower is
 * spawned as a preview under the last clicked spot. Confirming turns that preview into a real
 * tower. State lives in static fields: the current indicator, the current preview and the instance
 * transform. The expected order of calls is SetConstructor, then PreviewTower or CheckTowerBuild,
 * then ConfirmBuildTower or Reset. Confirmed towers are counted per game. The count is reset when
 * a game starts and reported as an achievement when it ends.
 */
using UnityEngine;
using UnityEngine.Events;

public class TowerConstructor : CalriRio.Singleton<TowerConstructor>
{
    /// <summary>
    /// Raised once for each confirmed preview that carries a Tower component.
    /// </summary>
    public static event UnityAction<Tower> towerCompletedEvent;

    private static GameObject _currentIndecatorGO;
    private static GameObject _previewTowerGO;
    /// <summary>
    /// Indicators are reparented back to this transform after a build is confirmed or a preview is
    /// cleared.
    /// </summary>
    private static Transform s_InstanceTF;

	[SerializeField]
	private GameObject _topIndicatorGO;
	[SerializeField]
	private GameObject _sideIndicatorGO;
    [SerializeField]
    private GameObject _topBigIndicatorGO;

    /// <summary>
    /// Increments only in ConfirmBuildTower, and only for previews that carry a Tower component.
    /// </summary>
    public static int builtTowerCount { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        s_InstanceTF = transform;
        // The handlers are static, so they work with the static count; OnDestroy removes them.
        GameManager.gameStartedEvent += OnGameStarted;
        GameManager.gameEndedEvent += OnGameEnded;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager.gameStartedEvent -= OnGameStarted;
        GameManager.gameEndedEvent -= OnGameEnded;
    }

    public enum Placing
    {
        Top,
        Side,
        /// <summary>
        /// SetConstructor has no case for Both, so it shows no indicator.
        /// </summary>
        Both,
        TopBig
    }


    public static void SetConstructor(RaycastHit hit, Placing place)
    {
        // Returning here leaves the previous indicator reference in place.
        if (CalriRio.Singleton<TowerConstructor>.s_Instance == null) return;
        
        // The field is cleared first, so Both leaves no indicator. PreBuildTower's side check then
        // also fails.
        _currentIndecatorGO = null;
        switch (place)
        {
            case Placing.Top:
                _currentIndecatorGO = CalriRio.Singleton<TowerConstructor>.s_Instance._topIndicatorGO;
                break;
            case Placing.Side:
                _currentIndecatorGO = CalriRio.Singleton<TowerConstructor>.s_Instance._sideIndicatorGO;
                break;
            case Placing.TopBig:
                _currentIndecatorGO = CalriRio.Singleton<TowerConstructor>.s_Instance._topBigIndicatorGO;
                break;
            default:
                break;
        }

        if (_currentIndecatorGO != null)
        {
            _currentIndecatorGO.SetActive(true);
            _currentIndecatorGO.GetComponent<PreviewTower>().SetBuildPosition(hit);
        }
        
        // Counts the first interaction only outside tutorials.
        if (!TutorialManager.isRunningATutorial)
        GameAnalyticsManager.FirstInteraction();
    }

    /// <summary>
    /// Spawns a throwaway preview only to read buildAvailable, then clears it. It returns false if
    /// the spawn fails or the prefab has no Weapon.
    /// </summary>
    public static bool CheckTowerBuild(Transform towerPrefabTF)
    {
        bool isBuildable = false;
        var towerGO = PreBuildTower(towerPrefabTF);
        if (towerGO == null) return false;

        Weapon myWeapon = towerGO.GetComponent<Weapon>();
        if (myWeapon != null && myWeapon.buildAvailable)
            isBuildable = true;
        ClearPreview();
        return isBuildable;
    }

    /// <summary>
    /// Replaces any existing preview and hides all indicators. The new preview stays stored for
    /// ConfirmBuildTower or Reset.
    /// </summary>
    public static void PreviewTower(Transform towerPrefabTF)
    {
        ClearPreview();
        PreBuildTower(towerPrefabTF);
        HideIndicator();
    }

    public static GameObject PreBuildTower(Transform towerPrefabTF)
    {
        // Spawned at (1000, 1000, 1000), then moved below. A null result means the spawner
        // produced nothing.
        Transform t = TowerGenerator.SpawnTower(towerPrefabTF, Vector3.one * 1000f);
        if (t == null)
        {
            return null;
        }

        Tower tower = t.GetComponent<Tower>();
        if (tower != null)
        {
            tower.ToggleHitCollider(false);
        }
        // If no spot was recorded, the tower keeps its spawn parent and the local position below
        // is relative to that parent.
        if (ClickDetection.lastHitClickDetection != null)
        {
            t.transform.SetParent(ClickDetection.lastHitClickDetection.transform);
        }
        // Places the tower half a unit above the spot's origin, in the spot's local space.
        t.localPosition = Vector3.up * 0.5f;

        // Requires a selected card slot with a card item; this line does not check for null.
        CardData cardData = UICardInGameSlot.selectedCardSlot.cardItem.cardData;
        // Block cards placed on a side spot are tipped 90° about the local x axis. Every other
        // case is aligned with the spot.
        if (cardData.name.Contains("Block") && _currentIndecatorGO == CalriRio.Singleton<TowerConstructor>.s_Instance._sideIndicatorGO)
        {
            t.localEulerAngles = Vector3.right * 90f;

        }
        else
            t.localRotation = Quaternion.identity;
        
        // Only the root object's layer changes; children keep theirs.
        if (t.gameObject.layer != 12)
        {
            t.gameObject.layer = 14;
        }

        _previewTowerGO = t.gameObject;

        // enable size preview
        Weapon TowerWeapon = _previewTowerGO.GetComponent<Weapon>();
        if (TowerWeapon != null)
        {
            TowerWeapon.SetRange(cardData.range);
            TowerWeapon.ShowPreview();
            TowerWeapon.DisableFire();
        }

        GiantBladeRotationHelper gt = _previewTowerGO.GetComponent<GiantBladeRotationHelper>();
        if (gt != null)
        {
            // Called again because the mesh angle depends on the world rotation, which the
            // reparenting and rotation above just changed.
            gt.SetMeshAngle();
        }

        return _previewTowerGO;
    }

    /// <summary>
    /// Returns false if there is no preview. It also returns false, keeping the preview and showing
    /// a 1.5-second message, if the weapon reports it cannot be built. Otherwise it registers the
    /// preview as the spot's tower, activates and initialises it, raises the event, counts it and
    /// applies the card's damage.
    /// </summary>
    public static bool ConfirmBuildTower()
    {
        if (_previewTowerGO == null) return false;

        Weapon TowerWeapon = _previewTowerGO.GetComponent<Weapon>();
        
        if (TowerWeapon != null && !TowerWeapon.buildAvailable)
        {
            FloatingText ft = new FloatingText
            {
                text = LocalizeUtils.Localize(TermCategory.Game, "Cannot build here"),
                position = FloatingTextPosition.Middle,
                duration = 1.5f
            };
            ft.Show();

            return false;
        }

        // From here on, the spot's IsLandAvailable reports false while this tower is active.
        if (ClickDetection.lastHitClickDetection != null)
            ClickDetection.lastHitClickDetection.SetTower(_previewTowerGO);

        if (TowerWeapon != null)
        {
            TowerWeapon.ShowTower();

            // Card data may stay null. Tower.Init then receives null and the damage step is
            // skipped.
            CardData cardData = null;
            if (UICardInGameSlot.selectedCardSlot != null && UICardInGameSlot.selectedCardSlot.cardItem != null)
            {
                cardData = UICardInGameSlot.selectedCardSlot.cardItem.cardData;
            }

            Tower tower = TowerWeapon.GetComponent<Tower>();
            if ( tower != null)
            {
                tower.Init(cardData, ClickDetection.lastHitClickDetection);

                if (towerCompletedEvent != null)
                    towerCompletedEvent(tower);

                builtTowerCount++;
            }

            if (cardData != null)
            {
                // Passing true also reaches damage components on inactive children.
                var weaponScripts = TowerWeapon.GetComponentsInChildren<IWeaponDamage<int>>(true);
                foreach(var ws in weaponScripts)
                {
                    ws.SetDamage(cardData.damage);
                }
            }
        }

        // The reference is dropped without despawning, so a later ClearPreview leaves the built
        // tower alone.
        _previewTowerGO = null;
        if (_currentIndecatorGO != null)
        {
            _currentIndecatorGO.transform.SetParent(s_InstanceTF);
        }
        InGameNoActionChecker.OnBuildTower();
        return true;
    }

    /// <summary>
    /// Hides every indicator and despawns any active preview.
    /// </summary>
    public static void Reset()
    {
        HideIndicator();
        ClearPreview();
    }

    /// <summary>
    /// Only makes the spot forget its tower and hides the indicators; the tower object itself is
    /// not despawned here.
    /// </summary>
    public static void DestroyCurrentTower()
    {
        HideIndicator();
        if (ClickDetection.lastHitClickDetection != null)
            ClickDetection.lastHitClickDetection.SetTower(null);
    }

    /// <summary>
    /// All three indicator fields must be assigned, because each one is dereferenced when the
    /// instance exists.
    /// </summary>
    static void HideIndicator()
    {
        if (CalriRio.Singleton<TowerConstructor>.s_Instance != null)
        {
            CalriRio.Singleton<TowerConstructor>.s_Instance._topIndicatorGO.SetActive(false);
            CalriRio.Singleton<TowerConstructor>.s_Instance._sideIndicatorGO.SetActive(false);
            CalriRio.Singleton<TowerConstructor>.s_Instance._topBigIndicatorGO.SetActive(false);
        }
    }

    public static void ClearPreview()
    {
        // Only active previews are despawned, and the reference is dropped.
        if (_previewTowerGO != null && _previewTowerGO.activeSelf)
        {
            TowerGenerator.Despawn(_previewTowerGO.transform);
        }
        _previewTowerGO = null;

        // The indicator is returned to the constructor so it no longer sits under the spot.
        if (_currentIndecatorGO != null)
        {
            _currentIndecatorGO.transform.SetParent(s_InstanceTF);
        }
    }

    private static void OnGameStarted()
    {
        builtTowerCount = 0;
    }

    private static void OnGameEnded()
    {
        // Reports how many towers were confirmed since the last game start.
        CalriRio.AchievementManager.Report(Achievement.Towers, builtTowerCount);
    }
}
