// Stands in for the Steamworks.NET value types the game reads, written from its calls: the ids (AppId_t,
// CGameID, CSteamID), EResult, and the three answers SteamStatsAndAchievements registers for.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public struct CGameID
	{
		private ulong m_GameID;

		public CGameID(AppId_t nAppID)
		{
			m_GameID = nAppID.m_AppId;
		}

		public static explicit operator ulong(CGameID that)
		{
			return that.m_GameID;
		}

		public override string ToString()
		{
			return m_GameID.ToString();
		}
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
