using System.Collections.Generic;

namespace CalriRio
{
    public class ShopDatabase : Database<ShopData>
    {
        public static ShopData GetData(int id)
        {
            return DatabaseManager.GetData<ShopData>(id);
        }

        /// <summary>
        /// The offer sold under this store product id, or null.
        /// </summary>
        public static ShopData GetDataByProductId(string productId)
        {
            foreach (var data in DatabaseManager.GetDatas<ShopData>())
            {
                if (!string.IsNullOrEmpty(productId) && data.productId == productId)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// The first offer whose reward column names this value (e.g. "Meteor"), ignoring case.
        /// </summary>
        public static ShopData GetDataByRewardString(string rewardString)
        {
            foreach (var data in DatabaseManager.GetDatas<ShopData>())
            {
                if (string.Equals(data.rewardString, rewardString, System.StringComparison.OrdinalIgnoreCase))
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Every offer of this item type, in file order.
        /// </summary>
        public static List<ShopData> GetDatasByItemType(ItemType itemType)
        {
            return DatabaseManager.GetDatas<ShopData>().FindAll(data => data.itemType == itemType);
        }
    }
}
