/*
 * Builds a shop pack from its ShopData and its contents. It totals the real-money value of each
 * item and groups those values into price strings by category: cards by rank, resources by
 * resource type, and gems, coins and energy each as one group. Other item types still add to the
 * total but get no breakdown entry. The pack type comes from the shop data's reward id and also
 * picks the display tier.
 */
using System.Collections.Generic;

using CalriRio;

public class PackItem : BaseItem
{
	public PackItem(ShopData data, List<BaseItem> bItems)
	{
		shopItem = new ShopItem(data);
		amount = shopItem.amount; // amount should represent the number of packs 
		// The reward id is cast straight to PackType, so the shop data's ids must line up with the
		// enum values.
		pack = (PackType)shopItem.shopData.rewardId;
		items = bItems;

		saleValue = 0f;
        var dict = new Dictionary<string, float>();
        foreach (var bItem in bItems)
        {
            var val = ShopManager.GetRealMoneyValue(bItem);

			saleValue += val;

            var key = string.Empty;

            switch (bItem.itemType)
            {
                case ItemType.Card: key = string.Format("Rank{0}",
                                                        ((CardItem)bItem).rank); break;
                case ItemType.Resource: key = string.Format("Resource{0}",
                                                            ((ResourceItem)bItem).resourceType); break;
                case ItemType.Gem: key = "Gem"; break;
                case ItemType.Coin: key = "Coin"; break;
                case ItemType.Energy: key = "Energy"; break;
            }

            if(string.IsNullOrEmpty(key)) continue;

            if (dict.ContainsKey(key)) dict[key] += val;
            else dict.Add(key, val);
        }

        var tempList = new List<string>();
        foreach (var val in dict.Values)
        {
            tempList.Add(GetPriceString(val));
        }
        // Only the values are kept, so the breakdown strings carry no category label.
        priceBreakdownStrings = tempList.ToArray();

		// saleValueString starts as null, and appending to a null string yields just the formatted
		// total.
		saleValueString += GetPriceString(saleValue);

		switch(pack)
		{
		case PackType.Awesome:
			tier = Tier.T1;
			break;
		case PackType.Ultimate:
			tier = Tier.T2;
			break;
		case PackType.Deluxe:
			tier = Tier.T3;
			break;
		default:
			tier = Tier.Starter;
			break;
		}
	}

	public ShopItem shopItem { get; private set; }
	public PackType pack { get; private set; }

	// We could store of shopdata or store basic value that associated with our db for faster performence
	public List<BaseItem> items { get; private set; }

    public string[] priceBreakdownStrings { get; private set; }
    
	public string saleValueString { get; private set; }

	public Tier tier { get; private set; }

	public float saleValue { get; private set; }




	private string GetPriceString(float price)
	{
		// Whole prices take the format with no decimals, prices that divide evenly by 0.1 take one
		// decimal and the rest take two, so 5 takes the first format and 4.99 the last.
		if (price % 1 == 0) 
			return LocalizeUtils.LocalizeFormat("${0}", price);
		
		
		if (price % 0.1f == 0) 
			return LocalizeUtils.LocalizeFormat("${0:0.0}", price);
		
		
		return LocalizeUtils.LocalizeFormat("${0:0.00}", price);
	}

	public override string ToString()
	{
        return string.Format("[PackItem: shopItem={0}, tier={1}, items={2}]", shopItem, pack, items);
	}
}
