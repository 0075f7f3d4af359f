using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The parts of the Main scene around battles that the screens of rewards need: the ending's
    /// stars and chest slots, the reward deal slots, the energy shop slot and the daily login
    /// rewards and rows.
    /// </summary>
    public static class Rewards
    {
        public static void Build(Transform root)
        {
            UIEnding ending = root.GetComponentInChildren<UIEnding>(true);
            Scenes.Set(ending, "_starsArray", Scenes.Children(ending.transform, "EndingStar", 3));
            Scenes.Set(ending, "_slotPrefab", Slot(typeof(UIRewardSlot), "_buttonTimeoutActivate"));
            Scenes.Set(root.GetComponentInChildren<UIRewardDeals>(true), "_slotPrefab", Slot(typeof(UIRewardDealSlot), "_gemCollectCostLabel"));
            // The energy shop slot's icon is a sprite and a texture on one object.
            UIEnergyShopSlot energySlot = Slot(typeof(UIEnergyShopSlot), "_costLabel").GetComponent<UIEnergyShopSlot>();
            UISprite icon = (UISprite)Scenes.Field(energySlot, "_iconSprite").GetValue(energySlot);
            if (null == icon.GetComponent<UITexture>())
            {
                icon.gameObject.AddComponent<UITexture>();
            }

            // The quick shop (offered when short of gems) prices its offers; the reward message
            // shows each reward on a holder of its own.
            Slot(typeof(UIQuickShopSlot), "_costLabel");
            UIMessage message = root.GetComponentInChildren<UIMessage>(true);
            foreach (string part in new[] { "_rewardCardSlot", "_rewardCoinLabel", "_rewardGemLabel" })
            {
                Transform partTF = ((Component)Scenes.Field(message, part).GetValue(message)).transform;
                if (partTF.parent == message.transform)
                {
                    partTF.SetParent(Scenes.New(part.TrimStart('_') + "Holder", message.transform).transform, false);
                }
            }

            Scenes.Set(root.GetComponentInChildren<UIDailyLogins>(true), "_slotPrefab", Prefabs.Slot(typeof(UISlot)));
            DailyLoginManager dailyLogin = UnityEngine.Object.FindObjectOfType<DailyLoginManager>();
            dailyLogin.firstCycleItems = new[] { Coin(100), Coin(200), Gem(2), Coin(300), Coin(400), Coin(500), Gem(5) };
            dailyLogin.cycleItems = new[] { Coin(200), Coin(300), Gem(3), Coin(400), Coin(500), Coin(750), Gem(10) };
        }

        /// <summary>The slot prefab, each named part (a component of the game's own type) on a child of it, made once.</summary>
        static GameObject Slot(Type type, params string[] parts)
        {
            GameObject prefab = Prefabs.Slot(type);
            Component slot = prefab.GetComponent(type);
            foreach (string part in parts)
            {
                FieldInfo field = Scenes.Field(slot, part);
                if (null != field.GetValue(slot))
                {
                    continue;
                }
                Type partType = field.FieldType;
                Scenes.Set(slot, part, Scenes.New(part.TrimStart('_'), prefab.transform, partType).GetComponent(partType));
            }
            return prefab;
        }

        static Item Coin(int amount)
        {
            return new Item(ItemType.Coin, amount);
        }

        static Item Gem(int amount)
        {
            return new Item(ItemType.Gem, amount);
        }
    }
}
