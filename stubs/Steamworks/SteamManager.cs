// Stands in for Steamworks.NET's SteamManager helper (a global MonoBehaviour), written from the game's calls:
// GamePlatformController_Steam creates it with Singleton<SteamManager>.Init() and the game reads
// SteamManager.Initialized. It starts the Steam client stand-in when it wakes, keeps it up across scene
// loads, delivers its answers each frame (SteamAPI.RunCallbacks) and shuts it down when it ends.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static bool s_Initialized;

	public static bool Initialized => s_Initialized;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

		s_Initialized = SteamAPI.Init();
		if (!s_Initialized)
			Debug.LogWarning("[Steamworks.NET] SteamAPI.Init() failed: no Steam client runs (" + SteamAPI.ENVIRONMENT_VARIABLE + " is not 1).");
	}

	private void Update()
	{
		if (s_Initialized)
			SteamAPI.RunCallbacks();
	}

	private void OnDestroy()
	{
		if (!s_Initialized)
			return;

		s_Initialized = false;
		SteamAPI.Shutdown();
	}
}
