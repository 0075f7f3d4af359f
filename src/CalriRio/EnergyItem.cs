namespace CalriRio
{
    /// <summary>
    /// An amount of energy (coffee); each game start takes one.
    /// </summary>
    public class EnergyItem : BaseItem
    {
        public EnergyItem(int amount)
        {
            this.amount = amount;
        }

        public override bool Obtain()
        {
            EnergyManager.AddEnergy(amount);
            return true;
        }

        /// <summary>
        /// Priced as the energy shop's offer, per unit.
        /// </summary>
        public override float GetRealMoneyValue()
        {
            var shopDatas = ShopDatabase.GetDatasByItemType(ItemType.Energy);
            foreach (var shopData in shopDatas)
            {
                if (shopData.cost.itemType != ItemType.RewardedVideo && shopData.amount > 0)
                {
                    return shopData.cost.GetRealMoneyValue() / shopData.amount * amount;
                }
            }
            return 0f;
        }
    }
}
