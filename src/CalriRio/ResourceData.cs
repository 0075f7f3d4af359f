using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// A building resource (feather, metal, stone, wood): its name, icon and the price of one unit.
    /// </summary>
    public class ResourceData : Data
    {
        private Texture _texture;

        public ResourceType resourceType { get; private set; }
        public string name { get; private set; }
        public string iconName { get; private set; }
        /// <summary>
        /// Price of one unit in the cost's currency, e.g. 2.5 gems.
        /// </summary>
        public float conversionRate { get; private set; }
        /// <summary>
        /// The currency a unit is bought with, holding the price of one unit.
        /// </summary>
        public CurrencyItem cost { get; private set; }

        public string localizedName { get { return LocalizeUtils.Localize(TermCategory.Resource, name); } }

        public Texture texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = Resources.Load<Texture>("Sprites/Icons/" + iconName);
                }
                return _texture;
            }
        }

        /// <summary>
        /// Columns: id, resource type, name, icon name, cost item type, price of one unit.
        /// </summary>
        public override bool FeedData(string[] data)
        {
            try
            {
                int index = 0;
                id = DataUtils.GetInt(data[index++]);
                resourceType = EnumUtils.Parse<ResourceType>(data[index++]);
                name = data[index++];
                iconName = data[index++];
                ItemType costType = EnumUtils.Parse<ItemType>(data[index++]);
                conversionRate = DataUtils.GetFloat(data[index++]);
                cost = new CurrencyItem(costType, conversionRate);
                return resourceType != ResourceType.None;
            }
            catch (System.Exception e)
            {
                Debug.LogWarningFormat("{0}:FeedData - Error={1}", GetType(), e);
                return false;
            }
        }

        public override string ToString()
        {
            return string.Format("[ResourceData: id={0}, resourceType={1}, name={2}, cost={3}]", id, resourceType, name, cost);
        }
    }
}
