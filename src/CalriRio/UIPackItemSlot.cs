/*
 * Shows one item inside a pack view. It turns on the icon for the item's type, picks the star
 * badge for cards by rank and loads a resource's own texture into its icon. The amount label shows
 * a running total that InitSlot and later AddAmount calls add to.
 */
namespace CalriRio
{
    using UnityEngine;

    public class UIPackItemSlot : UIBaseSlot
    {
        [SerializeField] private GameObject _cardGO;
        [SerializeField] private GameObject _gemIconGO;
        [SerializeField] private GameObject _coinIconGO;
        [SerializeField] private GameObject _energyIconGO;
        [SerializeField] private GameObject _resourceIconGO;
        [SerializeField] private GameObject _fiveStarGO;
        [SerializeField] private GameObject _fourStarGO;
        [SerializeField] private UILabel _amountLabel;

        /// <summary>
        /// Running total behind the label. It starts at 0 and nothing here resets it, so every
        /// InitSlot or AddAmount call adds to what earlier calls put there.
        /// </summary>
        private int _cardCount;

        public override void InitSlot(BaseItem bItem)
        {
            _gemIconGO.SetActive(bItem.itemType == ItemType.Gem);
            _coinIconGO.SetActive(bItem.itemType == ItemType.Coin);
            _energyIconGO.SetActive(bItem.itemType == ItemType.Energy);

            _cardGO.SetActive(bItem.itemType == ItemType.Card);
            // Star badges are set only for CardItem; for other item types they keep whatever state
            // they already had.
            if (bItem is CardItem)
            {
                CardItem cardItem = (CardItem)bItem;
                _fiveStarGO.SetActive(cardItem.rank == 5);
                _fourStarGO.SetActive(cardItem.rank == 4);
            }

            _resourceIconGO.SetActive(bItem.itemType == ItemType.Resource);
            if (bItem is ResourceItem)
            {
                UITexture iconTexture = _resourceIconGO.GetComponent<UITexture>();
                ResourceItem resourceItem = (ResourceItem)bItem;

                // The texture is swapped only when the resource icon object carries a UITexture;
                // otherwise the icon keeps its existing image.
                if (iconTexture != null && resourceItem != null)
                {
                    iconTexture.mainTexture = resourceItem.resourceData.texture;
                }
            }

            AddAmount(bItem.amount);
        }

        public void AddAmount(int amount = 1)
        {
            // The compound assignment runs before formatting, so a slot set up with amount 3 and
            // then given AddAmount() shows "x3" and then "x4".
            _amountLabel.text = string.Format("x{0}", _cardCount += amount);
        }
    }
}
