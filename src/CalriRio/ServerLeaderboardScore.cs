using UnityEngine;

namespace CalriRio {
	/// <summary>
	/// One leaderboard row. Only rank can change after construction, through SetRank; playerId,
	/// name and score stay as given.
	/// </summary>
	public class ServerLeaderboardScore {
		/// <summary>
		/// Gets the player identifier.
		/// </summary>
		/// <value>The player identifier.</value>
		public int playerId { get; private set; }

		/// <summary>
		/// Gets the rank this score holds.
		/// </summary>
		/// <value>The rank.</value>
		public int rank { get; private set; }

		/// <summary>
		/// Gets the name of the score owner.
		/// </summary>
		/// <value>The name.</value>
		public string name { get; private set; }

		/// <summary>
		/// Gets the score.
		/// </summary>
		/// <value>The score.</value>
		public int score { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerLeaderboardScore"/> class.
		/// </summary>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="rank">Rank.</param>
		/// <param name="name">Name.</param>
		/// <param name="score">Score.</param>
		public ServerLeaderboardScore (int playerId, int rank, string name, int score) {
			this.playerId = playerId;
			this.rank = rank;
			this.name = name;
			this.score = score;
		}

		/// <summary>
		/// Sets the rank.
		/// </summary>
		/// <param name="newRank">New rank.</param>
		public void SetRank (int newRank) {
			// No range check: any int, including zero or a negative value, is stored as the rank.
			this.rank = newRank;
		}

		public override string ToString () {
			return string.Format ("[ServerLeaderboardScore: playerId={0}, rank={1}, name={2}, score={3}]", playerId, rank, name, score);
		}
	}
}
