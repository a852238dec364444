/*
 * Serializable leaderboard row for one player. Points is recomputed from kills, deaths and stages
 * on every read, while the score field changes only through CalculateScore. Sorting puts higher
 * Points first and breaks ties in reverse ordinal order of name.
 */
using System;

namespace Briralio
{
	/// <summary>
	/// Rankable leaderboard entry for a single player.
	/// </summary>
	[Serializable]
	public class PlayerData : IRankable, IComparable<IRankable>
	{
		public string m_name;
		public string id;
		public int kills;
		public int deaths;
		public int stagesCleared;
		public int score;

		public string Name { get { return m_name; } }
		public string SpriteID { get { return id; } }
		public int Points { get { return LeaderboardManager.GetScore(kills, deaths, stagesCleared); } }

		public PlayerData()
		{
		}
		public PlayerData(PlayerData data)
		{
			id = data.id;
			m_name = data.m_name;
			kills = data.kills;
			deaths = data.deaths;
			stagesCleared = data.stagesCleared;
			score = data.score;
		}
		public PlayerData(string id, int kills, int deaths)
		{
			this.id = id;
			// The id doubles as the display name until UpdatePlayerName is called; stagesCleared
			// stays 0.
			m_name = id;
			this.kills = kills;
			this.deaths = deaths;
		}

		internal void UpdatePlayerName(string s)
		{
			m_name = s;
		}
		internal void CalculateScore()
		{
			score = LeaderboardManager.GetScore(kills, deaths, stagesCleared);
		}

		public int CompareTo(IRankable other)
		{
			// The reversed operands give descending order: this entry at 50 points against another
			// at 40 yields -1, so this entry sorts first.
			int result = other.Points.CompareTo(Points);

			if(result == 0)
				result = string.Compare(other.Name, Name, StringComparison.Ordinal);

			return result;
		}
	}
}
