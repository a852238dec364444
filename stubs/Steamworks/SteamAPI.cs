// Stands in for Steamworks.NET's SteamAPI (the Steam client connection), written from the game's calls:
// SteamManager (stubs/Steamworks/SteamManager.cs) starts it, pumps RunCallbacks each frame and shuts it
// down. Init succeeds only when the environment says a Steam client runs (BRIRALIO_STEAM=1, see README.md);
// everything else here is plain memory in this process. Nothing is bought or checked.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// The game never reads the rich presence back; its tests do (SteamFriends.RichPresence).
[assembly: InternalsVisibleTo("Briralio.Tests")]

namespace Steamworks
{
	public static class SteamAPI
	{
		public const string ENVIRONMENT_VARIABLE = "BRIRALIO_STEAM";

		internal static bool IsRunning { get; private set; }

		/// <summary>Answers waiting for the next RunCallbacks, in the order they were posted.</summary>
		private static readonly List<Action> s_PendingCallbacks = new List<Action>();

		public static bool Init()
		{
			IsRunning = Environment.GetEnvironmentVariable(ENVIRONMENT_VARIABLE) == "1";
			return IsRunning;
		}

		public static void Shutdown()
		{
			IsRunning = false;
			s_PendingCallbacks.Clear();
			CallbackRegistry.Clear();
			SteamUserStats.Clear();
			SteamFriends.ClearRichPresence();
		}

		/// <summary>Delivers every answer posted since the last call to the Callback&lt;T&gt; registrations.</summary>
		public static void RunCallbacks()
		{
			if (!IsRunning)
				return;

			Action[] pending = s_PendingCallbacks.ToArray();
			s_PendingCallbacks.Clear();
			foreach (Action dispatch in pending)
				dispatch();
		}

		internal static void Post<T>(T callback)
		{
			s_PendingCallbacks.Add(() => CallbackRegistry.Dispatch(callback));
		}
	}
}
