/*
 * Popup that shows one pack offer at a time, driven by PackManager. Awake subscribes to the
 * manager's events and Start then calls PackManager.Init, so the handlers are attached by then.
 * SetPack finds or creates the view for the pack's type from the matching prefab under _panelGO
 * and caches it in a dictionary. It then hides every cached view, fills the chosen one and shows
 * the popup. The toggle event opens or closes the whole popup directly.
 */
namespace CalriRio
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIPackPopup : UIBase
    {
        [SerializeField] private GameObject _balloonPackPrefabGO;

        [SerializeField] private GameObject _starterPackPrefabGO;

        [SerializeField] private GameObject _deluxePackPrefabGO;

        [SerializeField] private GameObject _ultimatePackPrefabGO;

        [SerializeField] private GameObject _awesomePackPrefabGO;

        private GameObject _myGO;
        /// <summary>
        /// One view per PackType, created on first use and reused after that. Only instances whose
        /// prefab has a UIPackSlot get an entry.
        /// </summary>
        private Dictionary<PackType, UIPackSlot> _packSlotDict = new Dictionary<PackType, UIPackSlot>();

        void Awake()
        {
            PackManager.packShownEvent += SetPack;
            PackManager.packPopupToggledEvent += Toggle;
        }

        void OnDestroy()
        {
            PackManager.packShownEvent -= SetPack;
            PackManager.packPopupToggledEvent -= Toggle;
        }

        /// <summary>
        /// Start runs after this object's Awake, so events that PackManager raises during Init
        /// reach SetPack and Toggle.
        /// </summary>
        void Start()
        {
            PackManager.Init();
        }

        void SetPack(PackItem packItem)
        {
            if (packItem == null)
            {
                return;
            }

            UIPackSlot slotPrefabGO = null;
            if (!_packSlotDict.ContainsKey(packItem.pack))
            {
                // A pack type with no case here leaves slotPrefabGO null, so nothing is cached and
                // the method returns below without changing what is shown.
                switch (packItem.pack)
                {
                    case PackType.Balloon:
                        GameObject slotGO = NGUITools.AddChild(_panelGO, _balloonPackPrefabGO);
                        slotPrefabGO = slotGO.GetComponent<UIPackSlot>();
                        break;
                    case PackType.Starter:
                        slotGO = NGUITools.AddChild(_panelGO, _starterPackPrefabGO);
                        slotPrefabGO = slotGO.GetComponent<UIPackSlot>();
                        break;
                    case PackType.Deluxe:
                        slotGO = NGUITools.AddChild(_panelGO, _deluxePackPrefabGO);
                        slotPrefabGO = slotGO.GetComponent<UIPackSlot>();
                        break;
                    case PackType.Ultimate:
                        slotGO = NGUITools.AddChild(_panelGO, _ultimatePackPrefabGO);
                        slotPrefabGO = slotGO.GetComponent<UIPackSlot>();
                        break;
                    case PackType.Awesome:
                        slotGO = NGUITools.AddChild(_panelGO, _awesomePackPrefabGO);
                        slotPrefabGO = slotGO.GetComponent<UIPackSlot>();
                        break;
                }

                // If the prefab has no UIPackSlot, the instance is still added to the panel but is
                // not cached.
                if (slotPrefabGO != null)
                {
                    _packSlotDict.Add(packItem.pack, slotPrefabGO);
                }
            }
            else
            {
                slotPrefabGO = _packSlotDict[packItem.pack];
            }

            if (slotPrefabGO == null)
            {
                return;
            }

            // Every cached view is hidden first so only the requested pack stays visible. InitPack
            // then turns the chosen view back on itself.
            HideSlots();
            slotPrefabGO.InitPack(packItem);

            // Shows the popup container after its content has been filled in.
            Show();
        }

        private void HideSlots()
        {
            foreach (UIPackSlot packSlot in _packSlotDict.Values)
            {
                packSlot.Hide();
            }
        }
    }
}
