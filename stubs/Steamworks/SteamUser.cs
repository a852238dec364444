// Stands in for Steamworks.NET's SteamUser and SteamUtils, written from the game's calls: the signed-in
// user's id (GameManager keeps saves under Steam/<id>) and the running app's id (SteamStatsAndAchievements
// matches answers against it). Both are fixed values of this stand-in.
namespace Steamworks
{
	public static class SteamUser
	{
		/// <summary>The one local user of the stand-in client.</summary>
		public const ulong LOCAL_STEAM_ID = 76561197960265729UL;

		public static CSteamID GetSteamID()
		{
			return new CSteamID(LOCAL_STEAM_ID);
		}
	}

	public static class SteamUtils
	{
		public const uint APP_ID = 1;

		public static AppId_t GetAppID()
		{
			return new AppId_t(APP_ID);
		}
	}
}
