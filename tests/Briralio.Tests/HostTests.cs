/*
 * Loads the host's first scene the way the host program does, then runs two frames. It checks that
 * the desktop fallback and English are logged, and that a Settings.ini with music, sound effects
 * and popups on is written under Vanilla. Quitting must save Records.xml and disable GameManager.
 */
using System.IO;
using Briralio;
using UnityEngine;
using Xunit;

/// <summary>
/// The start (issue 9): the host's first scene, loaded the way host/Program.cs loads it.
/// </summary>
public class HostTests
{
	[Fact]
	public void FirstStart_LogsTheFallbackAndLanguage_WritesTheDefaultSettings_AndQuitSavesTheData()
	{
		TestGame.Reset();

		Host.FirstScene.Load(Host.FirstScene.NewSceneManagerPrefab());
		TestGame.Frames(2);

		Assert.Contains("Falling back to default desktop", TestGame.Log);
		Assert.Contains("Current language now English.", TestGame.Log);
		string save = Path.Combine(Application.persistentDataPath, "Vanilla");
		string ini = File.ReadAllText(Path.Combine(save, "Settings.ini"));
		Assert.Contains("Music=1", ini);
		Assert.Contains("SFX=1", ini);
		Assert.Contains("Popups=1", ini);

		EngineLoop.Broadcast("OnApplicationQuit");

		Assert.True(File.Exists(Path.Combine(save, "SaveData", "Records.xml")));
		Assert.False(GameManager.instance.enabled);
	}
}
