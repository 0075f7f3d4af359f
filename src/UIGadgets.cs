/*
 * Builds and drives the gadget tree screen on top of UIScrollSlots, reacting to GadgetManager
 * events for initialization, showing and hiding, and selection. The first Init creates one
 * UIGadgetSlot per gadget type, placed on a grid from the data's row and column; later calls
 * re-bind the existing slots. On the first show a coroutine draws arrow connectors from each slot
 * to the slots it requires. Each selection fills the info panel, reusing a pool of resource
 * requirement slots and rebuilding the required-gadget slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CalriRio;

public class UIGadgets : UIScrollSlots
{
    /// <summary>
    /// Grid spacing in local units: a gadget at row 2 and column 3 with the default 50 lands at x
    /// 100, y -150.
    /// </summary>
    [SerializeField] private float _slotWidth = 50;
    [SerializeField] private float _slotHeight = 50;

    [SerializeField] private GameObject _gadgetArrowConnectorPrefab;
    [SerializeField] private GameObject _gadgetTableGO;

    [SerializeField] private GameObject _requirementPrefabSlot;
    [SerializeField] private GameObject _requirementTextGO;
    [SerializeField] private UITexture _gadgetIconTexture;
    [SerializeField] private UILabel _gadgetNameLabel;
    [SerializeField] private UILabel _gadgetDescriptionLabel;
    [SerializeField] private UILabel _gadgetNextLevelDescriptionLabel;
    [SerializeField] private GameObject _resourceRequirementPrefabGO;

    [SerializeField] private UIGrid _resourceRequirementGrid;
    [SerializeField] private UIGrid _requiredGadgetGrid;

    [SerializeField] private UICostLabel _gadgetCostLabel;
    [SerializeField] private Animation _gadgetIconAnim;
    [SerializeField] private GameObject _upgradeButtonGO;

    /// <summary>
    /// Keyed by gadget type, and DrawLineCoroutine looks up required gadgets here. Dictionary.Add
    /// throws if one type occurs twice in the first Init.
    /// </summary>
    private Dictionary<GadgetType, UIGadgetSlot> _slotList = new Dictionary<GadgetType, UIGadgetSlot>();
    private List<UISmallResourceRequirementSlot> _requirementSlotList = new List<UISmallResourceRequirementSlot>();
    private List<UIGadgetRequirementSlot> _gadgetRequiredSlotList = new List<UIGadgetRequirementSlot>();
    private bool _connectorConnected;
    private bool _initialized;
    /// <summary>
    /// Set when Init runs while the screen is hidden, so the scroll reset waits for the next show.
    /// </summary>
    private bool _repositionOnShow;

    private void Awake()
    {
        // Subscribing in Awake puts the handlers in place before Start calls GadgetManager.Init on
        // this object.
        GadgetManager.gadgetInitializedEvent += Init;
        GadgetManager.uiToggledEvent += Toggle;
        GadgetManager.gadgetSelectedEvent += ShowGadgetInfo;
    }

    void Start()
    {
        PreloadResourceSlot();
        GadgetManager.Init();
    }

    private void OnDestroy()
    {
        GadgetManager.gadgetInitializedEvent -= Init;
        GadgetManager.uiToggledEvent -= Toggle;
        GadgetManager.gadgetSelectedEvent -= ShowGadgetInfo;
    }

    private void PreloadResourceSlot()
    {
        // Pre-creates three resource requirement slots, then hides them so GetAvailableSlot can
        // hand them out.
        for (int i = 0; i < 3; i++)
        {
            GenerateResourceSlot();
        }

        HideResourceRequirementSlots();
    }

    private void ShowGadgetInfo(GadgetItem gadgetItem)
    {
        // Every pooled slot is hidden first, so slots filled for the previous selection become
        // free for reuse.
        HideResourceRequirementSlots();

        GadgetData gadgetData = gadgetItem.gadgetData;
        bool isMaxLevel = gadgetItem.isMaxLevel;


        _gadgetNameLabel.text = gadgetItem.gadgetData.localizedName;

        // Show next level text if gadget is not owned - else show normal description
        if (gadgetItem.level < 1)
        {
            _gadgetDescriptionLabel.text = gadgetItem.localizedNextLevelDescription;
        }
        else
        {
            _gadgetDescriptionLabel.text = gadgetItem.localizedDescription;
        }

        // Move title to center if not owned or max level
        if (gadgetItem.level < 1 || gadgetItem.isMaxLevel)
        {
            _gadgetDescriptionLabel.transform.localPosition = new Vector3(136f, 36f, 0f);
            _gadgetNextLevelDescriptionLabel.gameObject.SetActive(false);
        }
        else
        {
            _gadgetDescriptionLabel.transform.localPosition = new Vector3(136f, 54f, 0f);
            _gadgetNextLevelDescriptionLabel.gameObject.SetActive(true);
            _gadgetNextLevelDescriptionLabel.text = gadgetItem.localizedNextLevelDescription;
        }

        _gadgetIconTexture.mainTexture = gadgetData.texture;
        _gadgetIconAnim.Play();

        // Resource costs and the upgrade button appear only when the gadget is below max level and
        // its prerequisites are unlocked. Otherwise the required-gadget slots are listed instead.
        bool arePrerequisitesMet = GadgetManager.IsPrerequisiteUnlocked(gadgetData.type);

        //  Get resource requirements if gadget is not of max level and required gadgets are purchased
        if (!isMaxLevel && arePrerequisitesMet)
        {
            List<ResourceItem> resourceList = gadgetItem.resourceRequiredList;

            for (int i = 0; i < resourceList.Count; i++)
            {
                ResourceItem resourceItem = resourceList[i];

                if (resourceItem == null || resourceItem.resourceType == ResourceType.None)
                {
                    continue;
                }

                // A slot is taken for every non-empty entry, but it is only filled when
                // ResourceManager returns an item for that type.
                UISmallResourceRequirementSlot slot = GetAvailableSlot();
                ResourceItem itemToSet = ResourceManager.GetResourceItem(resourceItem.resourceType);

                if (itemToSet != null)
                {
                    slot.InitRequiringSlot(itemToSet, resourceItem.amount);
                }
            }

        }

        _gadgetCostLabel.Set(gadgetItem.cost);

        // Required-gadget slots are not pooled: all are destroyed here and recreated by
        // SetRequirementSlots when prerequisites are missing.
        DestroyRequirementSlots();

        _upgradeButtonGO.SetActive(!isMaxLevel && arePrerequisitesMet);

        if (_requirementTextGO != null)
        {
            _requirementTextGO.SetActive(!isMaxLevel);
        }

        if (!arePrerequisitesMet)
        {
            SetRequirementSlots(gadgetData);
        }

        _resourceRequirementGrid.repositionNow = true;
    }

    private void DestroyRequirementSlots()
    {
        // Walks backward so removing the current entry never shifts an entry still to be visited.
        for (int i = _gadgetRequiredSlotList.Count - 1; i >= 0; i--)
        {
            UIGadgetRequirementSlot slot = _gadgetRequiredSlotList[i];
            _gadgetRequiredSlotList.Remove(slot);
            Destroy(slot.gameObject);
        }
    }

    private void SetRequirementSlots(GadgetData data)
    {
        if (_requiredGadgetGrid == null)
        {
            return;
        }

        GameObject gridGO = _requiredGadgetGrid.gameObject;

        foreach (GadgetType gadget in data.requirementList)
        {
            GameObject slotGO = NGUITools.AddChild(gridGO, _requirementPrefabSlot);
            UIGadgetRequirementSlot slot = slotGO.GetComponent<UIGadgetRequirementSlot>();

            slot.Init(GadgetDatabase.GetData((int)gadget));
            _gadgetRequiredSlotList.Add(slot);
        }

        _requiredGadgetGrid.repositionNow = true;
    }

    /// <summary>
    /// Returns the first slot whose GameObject is inactive, or else adds a new one to the pool. The
    /// pool grows to the largest requirement count seen and never shrinks.
    /// </summary>
    private UISmallResourceRequirementSlot GetAvailableSlot()
    {
        for (int i = 0; i < _requirementSlotList.Count; i++)
        {
            UISmallResourceRequirementSlot slot = _requirementSlotList[i];

            if (slot.gameObject.activeSelf == false)
            {
                return slot;
            }
        }

        return GenerateResourceSlot();
    }

    private UISmallResourceRequirementSlot GenerateResourceSlot()
    {
        GameObject slotGO = NGUITools.AddChild(_resourceRequirementGrid.gameObject, _resourceRequirementPrefabGO);
        UISmallResourceRequirementSlot slot = slotGO.GetComponent<UISmallResourceRequirementSlot>();

        _requirementSlotList.Add(slot);

        return slot;
    }

    private void HideResourceRequirementSlots()
    {
        for (int i = 0; i < _requirementSlotList.Count; i++)
        {
            UISmallResourceRequirementSlot slot = _requirementSlotList[i];
            slot.Toggle(false);
        }
    }

    private void Init(List<GadgetItem> gadgetItems)
    {
        foreach (GadgetItem item in gadgetItems)
        {
            // Null entries are skipped. On later calls only types already created are re-bound, so
            // a type first seen after the first call gets no slot.
            if (item == null)
            {
                continue;
            }

            if (_initialized == false)
            {
                GameObject slotGO = NGUITools.AddChild(_gadgetTableGO, _slotPrefab);

                slotGO.transform.localPosition = new Vector3(item.gadgetData.row * _slotWidth, -item.gadgetData.column * _slotHeight, 0);

                UIGadgetSlot slot = slotGO.GetComponent<UIGadgetSlot>();

                // InitSlot renames the slot to GadgetSlot followed by the data name, so this name
                // is replaced right away.
                slot.name = string.Format("GadgetSlot|{0}", item.gadgetData.type);
                slot.InitSlot(item);

                _slotList.Add(item.gadgetData.type, slot);
            }
            else if (_slotList.ContainsKey(item.gadgetData.type))
            {
                _slotList[item.gadgetData.type].InitSlot(item);
            }
        }

        // isShown comes from the base screen; a hidden screen defers its scroll reset to Toggle
        // through _repositionOnShow.
        if (isShown)
        {
            ResetScrollView();
        }
        else
        {
            _repositionOnShow = true;
        }

        _initialized = true;
    }

    protected override void Toggle(bool doShow = true)
    {
        base.Toggle(doShow);

        if (doShow == false)
        {
            return;
        }

        if (_repositionOnShow == true)
        {
            _repositionOnShow = false;
            ResetPosition(true);
        }

        // Connectors are drawn only once per lifetime, on the first show, so later shows do not
        // add a second set of arrows.
        if (_connectorConnected == false)
        {
            StartCoroutine(DrawLineCoroutine());
            _connectorConnected = true;
        }
    }



    private IEnumerator DrawLineCoroutine()
    {
        // Waits one frame after the screen is shown before reading slot world positions.
        yield return null;

        foreach (UIGadgetSlot slot in _slotList.Values)
        {
            // Each slot must have a bound item, and every required type must have a slot in
            // _slotList, or the lookup throws KeyNotFoundException. GadgetType.None entries are
            // skipped.
            GadgetData gadgetData = slot.gadgetItem.gadgetData;
            List<GadgetType> gadgetList = gadgetData.requirementList;

            Vector3 parentGOPos = slot.transform.position;

            foreach (GadgetType gadget in gadgetList)
            {
                if (gadget == GadgetType.None)
                {
                    continue;
                }

                Vector3 childGOPos = _slotList[gadget].transform.position;
                // The arrow is a child of the requiring slot, placed at its position, and Init is
                // given both end positions.
                GameObject connectorGO = NGUITools.AddChild(slot.gameObject, _gadgetArrowConnectorPrefab);
                connectorGO.transform.position = parentGOPos;

                UIGadgetConnector connector = connectorGO.GetComponent<UIGadgetConnector>();

                if (connector != null)
                {
                    connector.Init(gadget, parentGOPos, childGOPos);
                    slot.connectors.Add(connector);

                    connector.ToggleIsOwned(GadgetManager.IsGadgetUnlocked(gadget));
                }
            }

            slot.CheckAvailability();
        }

        ResetScrollView();
    }

    public void OnPurchaseSelectedGadget()
    {
        GadgetManager.PurchaseSelectedGadget();
    }

    public override void OnBackClick()
    {
        GadgetManager.ToggleUI(false);
    }
}
