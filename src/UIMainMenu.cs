/*
 * Main menu screen with a slide-out side bar of feature buttons. A static instance backs the
 * static calls DoToggle, DoHideSideBar and DoToggleSideButtons. Game start hides the menu and the
 * end of a game shows it again. State, world, card machine and AR events decide whether the side
 * bar is present at all, and currency, resource and gadget events refresh the "new gadget" marker.
 * The bar is handled at two levels. ToggleSideBar decides whether the bar holder is active and,
 * when it turns it on, resets it to collapsed. ToggleSideBarButtons slides the bar open or shut
 * and refreshes the lock colours of its buttons. Each feature button checks its map unlock, and
 * leaving a running dungeon needs a confirmation first.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIMainMenu : UIBase
{
    /// <summary>
    /// The open position is this far to the left of the closed one. A closed x of 500 gives an open
    /// x of 222.
    /// </summary>
    private const float SIDE_BAR_OFFSET = 278f;

    private static readonly Color ENABLE_COLOR = Color.white;
    /// <summary>
    /// Grey tint for buttons whose feature is still locked. ENABLE_COLOR is used once the required
    /// map is unlocked.
    /// </summary>
    private static readonly Color DISABLE_COLOR = new Color(0.60784316f, 0.60784316f, 0.60784316f, 1f);

    /// <summary>
    /// Set in Awake. The static entry points do nothing while it is null.
    /// </summary>
    private static UIMainMenu _instance;

    [SerializeField] private GameObject _sidePanelHolderGO;
    [SerializeField] private GameObject _sidePanelGO;
    [SerializeField] private GameObject _sideGridGO;
    [SerializeField] private UISprite _sideArrowSprite;
    [SerializeField] private GameObject _friendButtonGO;
    [SerializeField] private UISprite _upgradeButtonSprite;
    [SerializeField] private UISprite _dungeonButtonSprite;
    [SerializeField] private UISprite _goldRushButtonSprite;
    [SerializeField] private GameObject _gadgetNewGO;

    private bool _isSidePanelShown;

    private Vector3 _sideBarHiddenPosition = Vector3.zero;
    private Vector3 _sideBarShownPosition = Vector3.zero;

    void Awake()
    {
        _instance = this;
        // The closed position is read from the scene layout at Awake, so the holder must start out
        // collapsed in the scene.
        _sideBarHiddenPosition = _sidePanelHolderGO.transform.localPosition;
        _sideBarShownPosition = _sideBarHiddenPosition - Vector3.right * SIDE_BAR_OFFSET;

        GameManager.gameStartedEvent += Hide;
        GameManager.postGameEndedEvent += Show;
        CurrencyManager.coinsChangedEvent += OnCurrencyUpdated;
        CurrencyManager.gemsChangedEvent += OnCurrencyUpdated;
        ResourceManager.resourceUpdatedEvent += OnResourceUpdated;
        GadgetManager.gadgetUnlockedEvent += GadgetUnlockUpdate;
        StateManager.stateChangedEvent += CheckToggleSideBar;
        HometownManager.worldItemUpdatedEvent += CheckToggleSideBar;
        CalriRio.CardMachineManager.uiToggledEvent += ReverseToggleSideBar;
        ARKitManager.arToggledEvent += CheckARMode;
    }

    void OnDestroy()
    {
        GameManager.gameStartedEvent -= Hide;
        GameManager.postGameEndedEvent -= Show;
        CurrencyManager.coinsChangedEvent -= OnCurrencyUpdated;
        CurrencyManager.gemsChangedEvent -= OnCurrencyUpdated;
        ResourceManager.resourceUpdatedEvent -= OnResourceUpdated;
        GadgetManager.gadgetUnlockedEvent -= GadgetUnlockUpdate;
        StateManager.stateChangedEvent -= CheckToggleSideBar;
        HometownManager.worldItemUpdatedEvent -= CheckToggleSideBar;
        CalriRio.CardMachineManager.uiToggledEvent -= ReverseToggleSideBar;
        ARKitManager.arToggledEvent -= CheckARMode;
    }

    void OnEnable()
    {
        // If the bar was open when the menu was disabled, it snaps shut without animation when the
        // menu comes back.
        if (_isSidePanelShown)
        {
            ToggleSideBarButtons(false, false);
        }
    }

    // Use this for initialization
    void Start()
    {
        Show();
    }

    public override void Show()
    {
        base.Show();
        // The side bar is offered only when neither AR nor gold rush is active.
        ToggleSideBar(!ARKitManager.isOn && !GoldRushManager.isOn);
    }

    public static void DoToggle(bool doShow = true)
    {
        if (_instance != null)
        {
            _instance.Toggle(doShow);
        }
    }

    protected override void Toggle(bool doShow)
    {
        if (doShow)
        {
            // While gold rush is on, a show request is ignored completely and base.Toggle is not
            // called. A hide request always goes through.
            if (GoldRushManager.isOn)
            {
                return;
            }

            ToggleSideBar();
            CheckGadgetNew();
        }

        base.Toggle(doShow);
    }

    public static void DoHideSideBar()
    {
        if (_instance != null)
        {
            _instance.ToggleSideBarButtons(false);
        }
    }

    /// <summary>
    /// States other than MainMenu and Game leave the bar as it is.
    /// </summary>
    private void CheckToggleSideBar(State state)
    {
        if (state == State.MainMenu)
        {
            ToggleSideBar();
        }
        else if (state == State.Game)
        {
            ToggleSideBar(false);
        }
    }

    private void CheckToggleSideBar()
    {
        ToggleSideBar();
    }

    /// <summary>
    /// The card machine UI opening (doHide true) removes the bar, and closing it brings the bar
    /// back.
    /// </summary>
    private void ReverseToggleSideBar(bool doHide)
    {
        ToggleSideBar(!doHide);
    }

    private void CheckARMode(bool isOn)
    {
        ToggleSideBar(!isOn);
    }

    private void ToggleSideBar(bool doShow = true)
    {
        if (ARKitManager.isOn && doShow)
        {
            doShow = false;
        }

        // The bar also needs unlockedMapCount to be at least UNLOCK_SIDE_BAR_ON_MAP_ID. With fewer
        // maps unlocked the holder stays inactive even when asked to show.
        doShow = doShow && HometownManager.unlockedMapCount >= Constants.UNLOCK_SIDE_BAR_ON_MAP_ID;

        _sidePanelHolderGO.SetActive(doShow);

        // Each time the holder is turned on, the buttons are reset to collapsed without animation,
        // so the bar always appears closed.
        if (doShow)
        {
            _isSidePanelShown = false;
            ToggleSideBarButtons(false, false);
        }
    }

    private void ToggleSideBarButtons(bool doShow = true, bool doAnimate = true)
    {
        if (doAnimate)
        {
            // A 0.3 s ease-out tween that ignores time scale, so it still plays when the game is
            // paused.
            LeanTween.moveLocalX(_sidePanelHolderGO, doShow ? _sideBarShownPosition.x : _sideBarHiddenPosition.x, 0.3f)
                .setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
            // On iPhone X the inner panel also slides, between x 122 when closed and x 0 when
            // open. It is first placed at 122 so the tween starts from a known point.
            if (iPhoneXUtils.isIPhoneX)
            {
                _sidePanelGO.transform.localPosition = Vector3.right * 122f;
                LeanTween.moveLocalX(_sidePanelGO, doShow ? 0f : 122f, 0.3f).setEase(LeanTweenType.easeOutCubic)
                    .setIgnoreTimeScale(true);
            }
        }
        else
        {
            Vector3 pos = _sidePanelHolderGO.transform.localPosition;
            pos.x = doShow ? _sideBarShownPosition.x : _sideBarHiddenPosition.x;
            _sidePanelHolderGO.transform.localPosition = pos;
            if (iPhoneXUtils.isIPhoneX)
            {
                // Without animation the inner panel is placed at its end position directly,
                // matching where the tween would have ended.
                _sidePanelGO.transform.localPosition = doShow ? Vector3.zero : Vector3.right * 122f;
            }
        }

        if (doShow)
        {
            // The arrow is flipped to show which way the next click will move the bar.
            _sideArrowSprite.flip = UIBasicSprite.Flip.Both;
            // Turning the grid off and on again makes its children go through OnDisable and
            // OnEnable, rerunning whatever they do on enable each time the bar opens.
            _sideGridGO.SetActive(false);
            _sideGridGO.SetActive(true);

            // Lock colours are refreshed only when the bar opens, because the buttons are visible
            // only then.
            _upgradeButtonSprite.color = GetButtonColor(Constants.UNLOCK_GADGET_AVAILABLE_MAP_ID);
            _dungeonButtonSprite.color = GetButtonColor(Constants.UNLOCK_DUNGEON_AVAILABLE_MAP_ID);
            _goldRushButtonSprite.color = GetButtonColor(Constants.UNLOCK_GOLD_RUSH_AVAILABLE_MAP_ID);
        }
        else
        {
            _sideArrowSprite.flip = UIBasicSprite.Flip.Vertically;
        }

        _isSidePanelShown = doShow;
    }

    Color GetButtonColor(int requiredMapId)
    {
        return HometownManager.IsMapUnlocked(requiredMapId) ? ENABLE_COLOR : DISABLE_COLOR;
    }

    /// <summary>
    /// The event argument is not used; any gadget, currency or resource change simply re-runs the
    /// check.
    /// </summary>
    private void GadgetUnlockUpdate(GadgetType dump)
    {
        CheckGadgetNew();
    }

    private void OnCurrencyUpdated(int dump)
    {
        CheckGadgetNew();
    }

    private void OnResourceUpdated(CalriRio.ResourceItem dump)
    {
        CheckGadgetNew();
    }

    /// <summary>
    /// The marker shows only when the gadget feature's unlock count is reached and at least one
    /// gadget that is still locked is ready to buy. The loop stops at the first such gadget.
    /// </summary>
    private void CheckGadgetNew()
    {
        if (HometownManager.unlockedMapCount < Constants.UNLOCK_GADGET_AVAILABLE_MAP_ID)
        {
            _gadgetNewGO.SetActive(false);
            return;
        }

        bool isAvailable = false;
        GadgetType[] gadgets = EnumUtils.GetValues<GadgetType>();
        foreach (GadgetType gadget in gadgets)
        {
            if (GadgetManager.IsGadgetUnlocked(gadget))
            {
                // Already unlocked, skip.
                continue;
            }

            if (GadgetManager.IsReadyForPurchase(gadget))
            {
                isAvailable = true;
                break;
            }
        }

        _gadgetNewGO.SetActive(isAvailable);
    }

    public void OnSideButtonClick()
    {
        // Flips the current open state with animation.
        ToggleSideBarButtons(!_isSidePanelShown);
    }

    public void OnCardShopClick()
    {
        // The card shop has no unlock check, unlike the other feature buttons.
        ToggleSideBar(false);
        CalriRio.CardShopManager.ToggleUI(true);
    }

    public void OnTechnologyClick()
    {
        if (!HometownManager.IsMapUnlocked(Constants.UNLOCK_GADGET_AVAILABLE_MAP_ID))
        {
            ShowLockedMessage(Constants.UNLOCK_GADGET_AVAILABLE_MAP_ID);
            return;
        }

        ToggleSideBar(false);
        GadgetManager.ToggleUI(true);
    }

    public void OnGoldRushClick()
    {
        if (!HometownManager.IsMapUnlocked(Constants.UNLOCK_GOLD_RUSH_AVAILABLE_MAP_ID))
        {
            ShowLockedMessage(Constants.UNLOCK_GOLD_RUSH_AVAILABLE_MAP_ID);
            return;
        }

        // Inside a dungeon this shows an abort dialog and does nothing more; only confirming it
        // goes to gold rush, through AbortDungeonToGoldRush.
        if (CheckNotInDungeon(AbortDungeonToGoldRush))
        {
            GoGoldRush();
        }
    }

    public void OnDungeonClick()
    {
        if (!HometownManager.IsMapUnlocked(Constants.UNLOCK_DUNGEON_AVAILABLE_MAP_ID))
        {
            ShowLockedMessage(Constants.UNLOCK_DUNGEON_AVAILABLE_MAP_ID);
            return;
        }

        // Opening dungeons only collapses the buttons; the bar itself stays active, unlike worlds
        // and gold rush.
        ToggleSideBarButtons(false);
        DungeonManager.ToggleUI(true);
    }

    public void OnWorldsClick()
    {
        if (CheckNotInDungeon(AbortDungeonToWorld))
        {
            ToggleSideBar(false);
            WorldManager.ToggleUI(true);
        }
    }

    public void OnEventEndlessClick()
    {
        // This handler is passed to the check. When the check returns false, the click does
        // nothing more here.
        if (!CalriRio.ServerLeaderboardManager.CheckInitialized(OnEventEndlessClick))
        {
            return;
        }

        if (CheckNotInDungeon(AbortDungeonToEndless))
        {
            GoEndless();
        }
    }

    public override void OnBackClick()
    {
        // Back only offers to quit on the main menu state. It is ignored while any message is
        // already on screen, so dialogs do not stack.
        if (StateManager.Compare(State.MainMenu))
        {
            if (UIMessage.isInstanceShown)
            {
                return;
            }

            // Confirming the dialog calls Application.Quit.
            CalriRio.Message message = new CalriRio.Message
            {
                title = LocalizeUtils.LocalizeFormat(TermCategory.Message, "Exit {0}?",
                    LocalizeUtils.Localize("3DTD: Chicka Invasion")),
                content = LocalizeUtils.Localize(TermCategory.Message, "Are you sure you want to exit the game?"),
                confirmCallback = Application.Quit
            };

            message.Show();
        }
    }

    private void ShowLockedMessage(int unlockedMapId)
    {
        CalriRio.Message message = new CalriRio.Message
        {
            title = LocalizeUtils.Localize("Locked"),
            content = LocalizeUtils.LocalizeFormat(TermCategory.Message, "Clear map #{0} to unlock.",
                unlockedMapId)
        };

        message.Show();
    }

    /// <summary>
    /// Returns true when no dungeon is running. Otherwise it shows an abort dialog and returns
    /// false, so the caller's action happens only if the player confirms, through onConfirm, after
    /// the dungeon is cleared.
    /// </summary>
    private bool CheckNotInDungeon(UnityAction onConfirm)
    {
        if (DungeonManager.isInDungeon)
        {
            CalriRio.Message message = new CalriRio.Message
            {
                title = LocalizeUtils.Localize(TermCategory.Dungeon, "Abort Dungeon"),
                content = LocalizeUtils.Localize(TermCategory.Dungeon, "Are you sure to abort current dungeon?"),
                confirmCallback = onConfirm,
                confirmButtonText = LocalizeUtils.Localize(TermCategory.Button, "Abort")
            };

            message.Show();

            return false;
        }

        return true;
    }

    private void AbortDungeonToGoldRush()
    {
        DungeonManager.ClearDungeon();

        GoGoldRush();
    }

    private void GoGoldRush()
    {
        ToggleSideBar(false);
        // Every tower is despawned before the world switch.
        Tower.DespawnAll(true);
        WorldManager.GoToWorld(WorldType.GoldRush, true);
    }

    private void AbortDungeonToWorld()
    {
        ToggleSideBar(false);
        DungeonManager.ClearDungeon();

        // Goes back to the hometown first and then opens the world picker on top of it.
        WorldManager.GoHometown();
        WorldManager.ToggleUI(true);
    }

    private void AbortDungeonToEndless()
    {
        DungeonManager.ClearDungeon();

        GoEndless();
    }

    private void GoEndless()
    {
        // Only the buttons are collapsed here. The bar holder is not deactivated before entering
        // the endless world.
        ToggleSideBarButtons(false);
        WorldManager.GoToWorld(WorldType.Endless, true);
        GE_OrbitCamera.SetOrbit(new Vector2(400f, 34f), 70f);
    }

    public static void DoToggleSideButtons(bool doShow)
    {
        if (_instance != null)
        {
            _instance.ToggleSideBarButtons(doShow);
        }
    }
}
