/*
 * An amount of one resource, backed by its ResourceData. Obtaining it adds the amount through
 * ResourceManager. Its money value prices the whole amount in the resource's cost currency.
 */
namespace CalriRio
{
    /// <summary>
    /// An amount of one resource.
    /// </summary>
    public class ResourceItem : DataItem
    {
        public ResourceItem(ResourceData resourceData, int amount) : base(resourceData, amount)
        {
        }

        public ResourceData resourceData { get { return (ResourceData)data; } }

        /// <summary>
        /// An item without data reads as ResourceType.None.
        /// </summary>
        public ResourceType resourceType { get { return null != resourceData ? resourceData.resourceType : ResourceType.None; } }

        public override bool Obtain()
        {
            return ResourceManager.Add(resourceType, amount, true);
        }

        /// <summary>
        /// What buying this amount would cost, in USD.
        /// </summary>
        public override float GetRealMoneyValue()
        {
            if (null == resourceData)
            {
                return 0f;
            }
            // For example, a price of 2.5 gems per unit with an amount of 4 gives a CurrencyItem
            // of 10 gems, and that item's own GetRealMoneyValue gives the result.
            return new CurrencyItem(resourceData.cost.itemType, resourceData.conversionRate * amount).GetRealMoneyValue();
        }

        public override string ToString()
        {
            return string.Format("[ResourceItem: resourceType={0}, amount={1}]", resourceType, amount);
        }
    }
}
