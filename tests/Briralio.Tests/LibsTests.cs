using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Briralio;
using InControl;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The game on its outside libraries: the remote console (CUDLR's server running the game's
/// commands), Steam, and InControl's devices coming and going.
/// </summary>
public class LibsTests
{
	/// <summary>
	/// Sends a command line to the console's server as a browser does and runs frames until the
	/// answer (the output lines of the run) comes back.
	/// </summary>
	private static string RunRemotely(string line)
	{
		using (HttpClient client = new HttpClient())
		{
			string url = "http://127.0.0.1:" + Environment.GetEnvironmentVariable("CUDLR_PORT") + "/console/run?command=" + Uri.EscapeDataString(line);
			Task<string> answer = client.GetStringAsync(url);
			for (int i = 0; i < 1000 && !answer.IsCompleted; i++)
			{
				TestGame.Frames(1);
				Thread.Sleep(2);
			}
			return answer.Result;
		}
	}

	/// <summary>
	/// Whether a sound effect channel plays the named clip.
	/// </summary>
	private static bool IsPlaying(string clip)
	{
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (source.isPlaying && source.clip != null && source.clip.name == clip)
				return true;
		}
		return false;
	}

	#region Jobs
	[Fact]
	public void RemoteConsole_RunsTheGamesCommands_AndAnswersTheirOutput()
	{
		TestGame.Reset();
		TestGame.Boot();

		Assert.Equal("Game Mode = " + GameManager.m_GameMode, RunRemotely("print game mode"));

		bool friendlyFire = GameManager.friendlyFire;
		RunRemotely("friendly fire");
		Assert.Equal("Friendly Fire = " + !friendlyFire, RunRemotely("print friendly fire"));

		RunRemotely("target fps 300");
		Assert.Equal(120, Application.targetFrameRate);

		Assert.Contains("•" + SceneID.ClassicStage1_1, RunRemotely("print scenes"));
		Assert.Equal("expected : object print <int>", RunRemotely("vsync"));
		Assert.Contains("Unknown command", RunRemotely("warp 9"));
	}

	[Fact]
	public void WithSteam_TheSteamServicesRun_AndASceneChangeSetsTheRichPresence()
	{
		TestGame.Reset();
		Environment.SetEnvironmentVariable(SteamAPI.ENVIRONMENT_VARIABLE, "1");
		try
		{
			// The engine starts the game in its first build scene.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Splash");
			TestGame.Frames(1);
			TestGame.Boot(Host.FirstScene.NewSceneManagerPrefab());

			Assert.IsType<GamePlatformController_Steam>(GameManager.GameInstance.PlatformController);
			Assert.IsType<AchievementProvider_Steam>(ServiceLocator<AchievementProvider>.GetService());
			Assert.IsType<RecordsProvider_Steam>(ServiceLocator<RecordsProvider>.GetService());

			EventManager.QueueGlobalEvent(new QuerySceneChangeEvent(null, SceneID.Title));
			for (int i = 0; i < 600 && (Briralio.SceneManager.IsLoading || Briralio.SceneManager.GetCurrentSceneID() != SceneID.Title); i++)
				TestGame.Frames(1);

			Assert.Equal("#Title", SteamFriends.RichPresence["steam_display"]);
		}
		finally
		{
			Environment.SetEnvironmentVariable(SteamAPI.ENVIRONMENT_VARIABLE, null);
		}
	}

	[Fact]
	public void ADetachedDevice_LeavesItsPlayer_AndAButtonOnItAfterReattachingGivesItBack()
	{
		TestGame.Reset();
		InControl.InputManager.Reset();
		TestGame.Boot();
		Singleton<PlayerSingleton>.Init();
		Singleton<PlayerManager>.Init();
		// Past PlayerManager's start and its join delay.
		TestGame.Frames(10);

		InputDevice pad = new InputDevice("Pad");
		InControl.InputManager.AttachDevice(pad);
		PlayerSingleton.CreatePlayerInfo(0, pad);
		TestGame.Frames(1);

		InControl.InputManager.DetachDevice(pad);
		TestGame.Frames(1);
		Assert.Same(InputDevice.Null, PlayerSingleton.GetPlayerInfoOfID(0).inputDevice);
		Assert.True(IsPlaying("DeviceDisconnected"));

		InControl.InputManager.AttachDevice(pad);
		pad.SetControl(InputControlType.Action1, true);
		TestGame.Frames(1);
		Assert.Same(pad, PlayerSingleton.GetPlayerInfoOfID(0).inputDevice);
		Assert.True(IsPlaying("DeviceConnected"));
	}
	#endregion
}
