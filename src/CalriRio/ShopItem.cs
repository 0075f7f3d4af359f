/*
 * Wraps a ShopData record as a DataItem: the item type and amount are read live from that record,
 * and SetId writes to the record's reward id.
 */
namespace CalriRio {
    public class ShopItem : DataItem {

        public ShopItem(ShopData data) : base(data) {
        }

        public ShopData shopData { get { return (ShopData)data; } }

        /// <summary>
        /// The setter is empty, so the type always follows the shop data.
        /// </summary>
        public override ItemType itemType { get { return shopData.itemType; } protected set { } }

        public override int amount { get { return shopData.amount; } }

        public override void SetId(int id) {
            shopData.SetRewardId(id);
        }

        public override string ToString() {
            return string.Format("[ShopItem: shopData={0}]", shopData);
        }
    }
}
