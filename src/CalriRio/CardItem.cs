using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// An owned (or shown) card: its data, its level and how many copies are held. The copies are
    /// the card's experience: with expRequired of them the card can evolve into its evolveToId.
    /// </summary>
    public class CardItem : DataItem
    {
        public CardItem(Data data, int level = 1, int amount = 1) : base(data, amount)
        {
            this.level = level;
        }

        public CardData cardData { get { return (CardData)data; } }

        public int level { get; private set; }

        public int rank { get { return cardData.rank; } }

        // Game statistics of this card in the deck, kept for analytics only.
        public int gameCount;
        public int zeroStarCount;
        public int oneStarCount;
        public int twoStarsCount;
        public int threeStarsCount;

        /// <summary>
        /// A card with nothing to evolve into is at its max level.
        /// </summary>
        public bool isMaxLevel { get { return cardData.evolveToId <= 0; } }

        /// <summary>
        /// Copies needed to evolve, by rank: rank 1 reads the first entry.
        /// </summary>
        public int expRequired { get { return Constants.EXP_REQUIREMENTS[RankIndex(Constants.EXP_REQUIREMENTS.Length)]; } }

        public CurrencyItem evolveCost { get { return Constants.EVOLUTION_COST[RankIndex(Constants.EVOLUTION_COST.Count)]; } }

        public bool isEvolvable { get { return !isMaxLevel && amount >= expRequired; } }

        private int RankIndex(int count)
        {
            return Mathf.Clamp(rank - 1, 0, count - 1);
        }

        public void SetLevel(int level)
        {
            this.level = level;
        }

        public override bool Obtain()
        {
            return Obtain(true);
        }

        public bool Obtain(bool doShow)
        {
            return CardManager.UnlockAddNewCard(cardData, amount, doShow);
        }

        /// <summary>
        /// Priced as the card shop's direct purchase of a card of this rank, per copy.
        /// </summary>
        public override float GetRealMoneyValue()
        {
            ShopData shopData;
            if (!CardShopManager.directPurchaseShopDataDict.TryGetValue(rank, out shopData))
            {
                return 0f;
            }
            return shopData.cost.GetRealMoneyValue() / Mathf.Max(1, shopData.amount) * amount;
        }

        public override string ToString()
        {
            return string.Format("[CardItem: cardData={0}, level={1}, amount={2}]", cardData, level, amount);
        }
    }
}
