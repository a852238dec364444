// Stands in for Steamworks.NET's SteamFriends, written from the game's calls (SceneManager sets the
// "steam_display" rich presence on scene changes and clears it): the local user's rich presence is kept in
// memory while the client runs.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamFriends
	{
		/// <summary>The local user's rich presence, key to value (read back by tests).</summary>
		internal static readonly Dictionary<string, string> RichPresence = new Dictionary<string, string>();

		public static bool SetRichPresence(string pchKey, string pchValue)
		{
			if (!SteamAPI.IsRunning)
				return false;

			RichPresence[pchKey] = pchValue;
			return true;
		}

		public static void ClearRichPresence()
		{
			RichPresence.Clear();
		}
	}
}
