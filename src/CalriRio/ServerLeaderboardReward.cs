using UnityEngine;

namespace CalriRio {
	/// <summary>
	/// Pairs a reward with the leaderboard position given by key. Both values are fixed once
	/// constructed.
	/// </summary>
	public class ServerLeaderboardReward {
		/// <summary>
		/// Gets the leaderboard position that contains this reward.
		/// </summary>
		/// <value>The key.</value>
		public int key { get; private set; }

		/// <summary>
		/// Gets the reward.
		/// </summary>
		/// <value>The reward.</value>
		public Reward reward { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLeaderboardReward"/> class.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="reward">Reward.</param>
		public ServerLeaderboardReward (int key, Reward reward) {
			this.key = key;
			this.reward = reward;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLeaderboardReward"/> class.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="item">Item.</param>
		public ServerLeaderboardReward (int key, Item item) {
			// Wraps the item so both constructors store the same Reward type.
			Reward reward = new Reward(item);
			this.key = key;
			this.reward = reward;
		}

		public override string ToString () {
			return string.Format ("[ServerLeaderboardReward: key={0}, reward={1}]", key, reward);
		}
	}
}
