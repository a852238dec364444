// Stands in for Steamworks.NET's SteamUserStats, written from the game's calls (SteamStatsAndAchievements,
// AchievementProvider_Steam): integer stats and achievement flags kept in memory while the client runs.
// RequestCurrentStats and StoreStats answer through SteamAPI.RunCallbacks (UserStatsReceived_t,
// UserStatsStored_t, and UserAchievementStored_t for each achievement newly stored).
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, int> s_Stats = new Dictionary<string, int>();
		private static readonly Dictionary<string, bool> s_Achievements = new Dictionary<string, bool>();
		/// <summary>Achievements set since the last StoreStats.</summary>
		private static readonly List<string> s_UnstoredAchievements = new List<string>();

		private static ulong GameID => (ulong)new CGameID(SteamUtils.GetAppID());

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.IsRunning)
				return false;

			SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.IsRunning)
				return false;

			SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			foreach (string name in s_UnstoredAchievements)
				SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
			s_UnstoredAchievements.Clear();
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!SteamAPI.IsRunning)
				return false;

			s_Stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!SteamAPI.IsRunning)
				return false;

			s_Stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			if (!SteamAPI.IsRunning)
				return false;

			s_Achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.IsRunning)
				return false;

			if (!s_Achievements.TryGetValue(pchName, out bool achieved) || !achieved)
			{
				s_Achievements[pchName] = true;
				s_UnstoredAchievements.Add(pchName);
			}
			return true;
		}

		/// <summary>The stand-in holds no display texts: every attribute is empty.</summary>
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return string.Empty;
		}

		internal static void Clear()
		{
			s_Stats.Clear();
			s_Achievements.Clear();
			s_UnstoredAchievements.Clear();
		}
	}
}
