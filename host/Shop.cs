using System;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The parts of the Main scene that the shops need: the store products the billing manager
    /// asks for (the product ids of Data/Shop), the subscription's product, the currency and energy shops' slot, the pack offers of the
    /// pack popup and the packs screen and the stat popups of the upgrade screen.
    /// </summary>
    public static class Shop
    {
        public static void Build(Transform root)
        {
            List<string> productIds = new List<string>();
            foreach (ShopData data in DatabaseManager.GetDatas<ShopData>())
            {
                if (!string.IsNullOrEmpty(data.productId))
                {
                    productIds.Add(data.productId);
                }
            }
            BillingManager billing = UnityEngine.Object.FindObjectOfType<BillingManager>();
            Scenes.Set(billing, "_productIds", productIds.ToArray());
            // The 0.99 product scales USD prices to the local currency.
            Scenes.Set(billing, "_tier1productId", ShopDatabase.GetData(5).productId);
            Scenes.Set(UnityEngine.Object.FindObjectOfType<SubscriptionManager>(), "_subscriptionProductId", "com.dorsalio.3dtd.subscribe");

            Scenes.Set(root.GetComponentInChildren<UICurrencyShop>(true), "_slotPrefab", Prefabs.Slot(typeof(UIEnergyShopSlot)));
            Scenes.Set(root.GetComponentInChildren<UIEnergyShop>(true), "_slotPrefab", Prefabs.Slot(typeof(UIEnergyShopSlot)));

            foreach (UIBase packs in new UIBase[] { root.GetComponentInChildren<UIPackPopup>(true), root.GetComponentInChildren<UIPacks>(true) })
            {
                Scenes.Set(packs, "_balloonPackPrefabGO", Pack(typeof(UIBalloonPackSlot), "_extraSlotPrefab"));
                Scenes.Set(packs, "_starterPackPrefabGO", Pack(typeof(UIPackSlot)));
                Scenes.Set(packs, "_deluxePackPrefabGO", Pack(typeof(UIDeluxePackSlot), "_extraCardPrefabGO"));
                Scenes.Set(packs, "_ultimatePackPrefabGO", Pack(typeof(UIUltimatePackSlot), "_extraCardPrefabGO"));
                Scenes.Set(packs, "_awesomePackPrefabGO", Pack(typeof(UIAwesomePackSlot), "_extraCardPrefabGO"));
            }

            // The card slides out along its -right, which points down; the machine is at NGUI's usual
            // UI scale (2 / 720 a unit), so 2 world units a second cross the slot in under a second.
            UICardMachine machine = root.GetComponentInChildren<UICardMachine>(true);
            machine.transform.localScale = Vector3.one * (2f / 720f);
            ((Transform)Scenes.Field(machine, "_cardTF").GetValue(machine)).localRotation = Quaternion.Euler(0f, 0f, 90f);

            UIUpgrade upgrade = root.GetComponentInChildren<UIUpgrade>(true);
            List<UIUpgradeStatPopup> popups = new List<UIUpgradeStatPopup>();
            foreach (GameObject go in Scenes.Children(upgrade.transform, "StatPopup", 4))
            {
                UIUpgradeStatPopup popup = go.AddComponent<UIUpgradeStatPopup>();
                Scenes.Set(popup, "_lerper", Scenes.New("Lerper", go.transform, typeof(UILabel), typeof(LabelIntegerLerper)).GetComponent<LabelIntegerLerper>());
                popups.Add(popup);
            }
            Scenes.Set(upgrade, "_upgradeStatsPopUps", popups);
        }

        /// <summary>A pack offer prefab (Scene/ + type name) whose items, and extra items, show in pack item slots.</summary>
        static GameObject Pack(Type type, params string[] extraPrefabFields)
        {
            GameObject prefab = Prefabs.Slot(type);
            Component slot = prefab.GetComponent(type);
            Scenes.Set(slot, "_cardSlotPrefab", Prefabs.Slot(typeof(UIPackItemSlot)));
            foreach (string field in extraPrefabFields)
            {
                Scenes.Set(slot, field, Prefabs.Slot(typeof(UIPackItemSlot)));
            }
            return prefab;
        }
    }
}
