using System.Collections.Generic;

namespace CalriRio
{
    /// <summary>
    /// A group of items given together, e.g. for a leaderboard rank.
    /// </summary>
    public class Reward
    {
        public Reward(params Item[] items)
        {
            this.items = new List<Item>(items);
        }

        public List<Item> items { get; private set; }

        public override string ToString()
        {
            return string.Format("[Reward: items={0}]", string.Join(", ", items));
        }
    }
}
