/*
 * Shows one gadget in the gadget tree and keeps it in step with GadgetManager through static
 * events, subscribed in Awake and removed in OnDestroy. InitSlot binds a GadgetItem and fills the
 * icon, level text and progress fill. Unlock, upgrade and selection events then refresh the lock
 * mask, level display, selection scale tween and new badge. UIGadgets fills the connectors list
 * when it draws requirement arrows, and CheckAvailability reads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake reads this TweenScale for the selection animation, and the attribute keeps the component
/// present.
/// </summary>
[RequireComponent(typeof(TweenScale))]
public class UIGadgetSlot : UIBaseSlot
{
    private const float SELECTED_SCALE = 1.2f;
    private const float NORMAL_SCALE = 1f;

    [SerializeField] private UITexture _iconTexture;
    [SerializeField] private UILabel _levelLabel;
    [SerializeField] private GameObject _selectionGO;
    [SerializeField] private GameObject _lockMaskGO;
    [SerializeField] private UISprite _progressSprite;
    [SerializeField] private UISprite _borderSprite;
    [SerializeField] private UIWidget _borderWidget;
    [SerializeField] private GameObject _newGO;

    private TweenScale _tweenScale;

    public GadgetItem gadgetItem { get; private set; }

    // If gadget has requirementList => connect this to all gadgets it requires in this list
    public List<UIGadgetConnector> connectors = new List<UIGadgetConnector>();

    private void Awake()
    {
        _tweenScale = GetComponent<TweenScale>();

        GadgetManager.gadgetUnlockedEvent += UnlockCheck;
        GadgetManager.gadgetUpgradedEvent += UpdateLevel;
        GadgetManager.gadgetSelectedEvent += CheckSelected;
    }

    private void OnDestroy()
    {
        GadgetManager.gadgetUnlockedEvent -= UnlockCheck;
        GadgetManager.gadgetUpgradedEvent -= UpdateLevel;
        GadgetManager.gadgetSelectedEvent -= CheckSelected;
    }

    /// <summary>
    /// Inits the slot.
    /// </summary>
    /// <param name="item">Item.</param>
	public override void InitSlot(BaseItem item)
    {
        // A null item leaves gadgetItem null and returns before base.InitSlot, so the unlock and
        // badge handlers then do nothing for this slot. An item of another BaseItem type makes the
        // cast throw.
        gadgetItem = (GadgetItem)item;

        if (gadgetItem == null)
        {
            return;
        }

        base.InitSlot(item);

        GadgetData data = gadgetItem.gadgetData;
        GadgetType gadgetType = data.type;

        _iconTexture.mainTexture = data.texture;

        UpdateLevel(gadgetItem);

        name = string.Format("GadgetSlot{0}", data.name);

        CheckIsNew();
    }

    private void UnlockCheck(GadgetType gadgetType)
    {
        if (gadgetItem == null)
        {
            return;
        }

        GadgetData data = gadgetItem.gadgetData;

        // The lock state is rechecked when the unlocked gadget is this one, is one it requires, or
        // this slot has no requirements. Unlocking an unrelated gadget only refreshes the badge.
        if (data.type == gadgetType || data.requirementList.Count <= 0 || data.requirementList.Contains(gadgetType))
        {
            CheckAvailability();
        }

        CheckIsNew();


    }

    /// <summary>
    /// Checks if all gadgets is required for this one unlocked. If it is, the border will be unlocked too
    /// </summary>
    public void CheckAvailability()
    {
        // Availability starts true, so a slot with no connectors shows as unlocked. Each connector
        // is recolored as it is checked, and any locked prerequisite locks the slot.
        bool isAvailable = true;

        foreach (UIGadgetConnector connector in connectors)
        {
            bool isUnlocked = GadgetManager.IsGadgetUnlocked(connector.gadgetType);
            connector.ToggleIsOwned(isUnlocked);

            if (isUnlocked == false)
            {
                isAvailable = false;
            }
        }

        _lockMaskGO.SetActive(!isAvailable);

        _iconTexture.color = isAvailable ? Color.white : Color.grey;
        _borderSprite.color = isAvailable ? Color.white : Color.black;
        _levelLabel.gameObject.SetActive(isAvailable);
    }

    private void UpdateLevel(GadgetItem gadgetItem)
    {
        // Upgrade events arrive for every gadget, so only the slot whose bound item is the
        // upgraded one reacts. The parameter hides the gadgetItem property inside this method.
        if (_bItem != gadgetItem)
        {
            return;
        }

        string levelString = gadgetItem.isMaxLevel ? LocalizeUtils.Localize("MAX") : string.Format("{0}/{1}", gadgetItem.level, gadgetItem.gadgetData.maxLevel);

        // Example: level 2 of maxLevel 5 shows 2/5 with a fill of 0.4; at max level the label
        // shows the localized MAX text instead.
        _progressSprite.fillAmount = (float)gadgetItem.level / (float)gadgetItem.gadgetData.maxLevel;
        _levelLabel.text = levelString;

        CheckIsNew();
    }

    /// <summary>
    /// Checks if this gadget is selected. If it is, scale it up and show a more visible border. Else, return it to normal
    /// </summary>
    private void CheckSelected(GadgetItem selectedItem)
    {
        if (_tweenScale == null)
        {
            return;
        }

        // The item in the event tweens from normal to selected scale, and the slot bound to
        // GadgetManager.selectedGadget tweens back down. Every other slot only hides its selection
        // marker.
        if (_bItem == selectedItem)
        {
            _tweenScale.to = Vector3.one * SELECTED_SCALE;
            _tweenScale.from = Vector3.one * NORMAL_SCALE;
            _selectionGO.SetActive(true);
        }
        else if (_bItem == GadgetManager.selectedGadget)
        {
            _tweenScale.from = Vector3.one * SELECTED_SCALE;
            _tweenScale.to = Vector3.one * NORMAL_SCALE;
            _selectionGO.SetActive(false);
        }
        else
        {
            _selectionGO.SetActive(false);
        }

        // Starting from the current scale keeps a tween that is interrupted midway from jumping
        // before it plays forward.
        _tweenScale.SetStartToCurrentValue();
        _tweenScale.PlayForward();
    }

    private void CheckIsNew()
    {
        _newGO.SetActive(gadgetItem != null && !gadgetItem.isMaxLevel && GadgetManager.IsReadyForPurchase(gadgetItem));
    }

    public void OnClick()
    {
        GadgetItem gadget = (GadgetItem)_bItem;

        if (gadget != null)
        {
            GadgetManager.SelectGadget(gadget);
        }
    }
}
