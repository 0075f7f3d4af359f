using System;
using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// One offer of the shop: what is given (item type, reward and amount) for what cost, and for
    /// real-money offers the store product id.
    /// </summary>
    public class ShopData : Data
    {
        private Texture _iconTexture;

        public string name { get; private set; }
        public ItemType itemType { get; private set; }
        /// <summary>
        /// What exactly is given: a card id, or the value of a ConsumableType, GadgetType, PackType,
        /// ResourceType or CardMachineType, as the item type needs.
        /// </summary>
        public int rewardId { get; private set; }
        /// <summary>
        /// The reward column as written, e.g. "Meteor" for a consumable.
        /// </summary>
        public string rewardString { get; private set; }
        public int amount { get; private set; }
        public CurrencyItem cost { get; private set; }
        public string productId { get; private set; }
        /// <summary>
        /// Buying it also removes the ads.
        /// </summary>
        public bool noAds { get; private set; }
        public string iconName { get; private set; }

        public Texture iconTexture
        {
            get
            {
                if (_iconTexture == null && !string.IsNullOrEmpty(iconName))
                {
                    _iconTexture = Resources.Load<Texture>("Sprites/Icons/" + iconName);
                }
                return _iconTexture;
            }
        }

        /// <summary>
        /// The price: the store's own price string for a product it knows, else the cost.
        /// </summary>
        public string costFullString
        {
            get
            {
                if (cost == null)
                {
                    return string.Empty;
                }
                if (cost.itemType == ItemType.Money)
                {
                    return BillingManager.GetProductPriceString(productId, cost.amountString);
                }
                return cost.amountFullString;
            }
        }

        /// <summary>
        /// What is given, e.g. "500 Coins" or "Meteor x3".
        /// </summary>
        public string rewardFullString
        {
            get
            {
                if (itemType == ItemType.Coin || itemType == ItemType.Gem)
                {
                    return new CurrencyItem(itemType, amount).amountFullString;
                }
                var localizedName = LocalizeUtils.Localize(TermCategory.Shop, name);
                return amount > 1 ? string.Format("{0} x{1}", localizedName, amount) : localizedName;
            }
        }

        /// <summary>
        /// Columns: id, name, item type, reward (a number or the name of the type's value), amount,
        /// cost item type, cost amount, product id (empty when not sold in the store), no ads
        /// (true/false), icon name.
        /// </summary>
        public override bool FeedData(string[] data)
        {
            try
            {
                int index = 0;
                id = DataUtils.GetInt(data[index++]);
                name = data[index++].Trim();
                itemType = EnumUtils.Parse<ItemType>(data[index++]);
                rewardString = data[index++].Trim();
                rewardId = ParseRewardId(itemType, rewardString);
                amount = DataUtils.GetInt(data[index++]);
                ItemType costType = EnumUtils.Parse<ItemType>(data[index++]);
                cost = new CurrencyItem(costType, DataUtils.GetFloat(data[index++]));
                productId = data[index++].Trim();
                noAds = DataUtils.GetBool(data[index++]);
                iconName = data[index++].Trim();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("{0}:FeedData - Error={1}, data={2}", GetType(), e, string.Join(",", data));
                return false;
            }
        }

        /// <summary>
        /// Fills an offer made by the game itself rather than read from the shop table.
        /// </summary>
        public void FeedData(string name, ItemType itemType, CurrencyItem cost, int rewardId, int amount)
        {
            this.name = name;
            this.itemType = itemType;
            this.cost = cost;
            this.rewardId = rewardId;
            this.amount = amount;
        }

        public void SetItemType(ItemType itemType)
        {
            this.itemType = itemType;
        }

        public void SetCost(CurrencyItem cost)
        {
            this.cost = cost;
        }

        public void SetRewardId(int rewardId)
        {
            this.rewardId = rewardId;
        }

        private static int ParseRewardId(ItemType itemType, string reward)
        {
            int id;
            if (string.IsNullOrEmpty(reward))
            {
                return 0;
            }
            if (int.TryParse(reward, out id))
            {
                return id;
            }
            switch (itemType)
            {
                case ItemType.Consumable:
                    return (int)EnumUtils.Parse<ConsumableType>(reward);
                case ItemType.Gadget:
                    return (int)EnumUtils.Parse<GadgetType>(reward);
                case ItemType.Pack:
                    return (int)EnumUtils.Parse<PackType>(reward);
                case ItemType.Resource:
                    return (int)EnumUtils.Parse<ResourceType>(reward);
                case ItemType.CardMachine:
                    return (int)EnumUtils.Parse<CardMachineType>(reward);
                default:
                    return DataUtils.GetInt(reward);
            }
        }

        public override string ToString()
        {
            return string.Format("[ShopData: id={0}, name={1}, itemType={2}, rewardId={3}, amount={4}, cost={5}, productId={6}, noAds={7}]",
                                 id, name, itemType, rewardId, amount, cost, productId, noAds);
        }
    }
}
