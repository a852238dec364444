/*
 * Drives the booted game end to end to check achievements and the mode leaderboards. Each test
 * starts with TestGame.Reset and Boot, handing Boot the prefabs the scene needs. It then feeds
 * records, kills or whole games and steps frames before asserting on the providers, the HUD and
 * the save files. PlayGame joins one player per result, lets the player manager spawn them, sets
 * their stats, ends the game and saves the leaderboard; Restart boots again on the same data
 * folder, so a test can check what was saved. Players stay in PlayerSingleton between games, so a
 * test clears them before a second PlayGame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Briralio;
using InControl;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Achievements (unlocked on the records, notified, saved, their perks, Steam) and the leaderboards
/// of the modes (scored, top ten kept in order, saved, read back, cleared).
/// </summary>
public class AchievementsTests
{
	#region Helpers
	/// <summary>
	/// Board pads with this, so the assertions expect each unused slot of a ten-slot board to
	/// report this name.
	/// </summary>
	private const string NO_NAME = "~";

	/// <summary>
	/// Looked up on every access, so after Restart these give the newly booted services rather than
	/// the ones from before.
	/// </summary>
	private static AchievementProvider Achievements { get { return ServiceLocator<AchievementProvider>.GetService(); } }

	private static RecordsProvider Records { get { return ServiceLocator<RecordsProvider>.GetService(); } }

	/// <summary>
	/// Starts the game again on the same data folder.
	/// </summary>
	private static void Restart(params GameObject[] parentlessPrefabs)
	{
		// Kept across Reset and set back before Boot, so the new boot loads the files the earlier
		// run saved.
		string dataFolder = Application.persistentDataPath;
		TestGame.Reset();
		Application.persistentDataPath = dataFolder;
		TestGame.Boot(parentlessPrefabs);
	}

	/// <summary>
	/// Where the current saves live; the migration tests write into older places and expect the
	/// files to end up here.
	/// </summary>
	private static string SaveFolder { get { return Path.Combine(Application.persistentDataPath, "Vanilla", "SaveData"); } }

	/// <summary>
	/// Calls an internal method without parameters, as the game's callers inside the assembly do.
	/// </summary>
	private static void CallInternal(object target, string method)
	{
		// A Type as target means a static method, invoked with no instance; Type.EmptyTypes picks
		// the overload without parameters. If no such method exists, m is null and Invoke throws
		// NullReferenceException.
		Type type = target as Type ?? target.GetType();
		MethodInfo m = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance, null, Type.EmptyTypes, null);
		m.Invoke(target is Type ? null : target, null);
	}

	private static void Kill(EntityType type, int count)
	{
		// Only tallies the stat; the tests step a frame afterwards before checking whether an
		// achievement unlocked.
		for (int i = 0; i < count; i++)
			Records.TallyKillStat(type);
	}

	/// <summary>
	/// The scene's notification queue, with one slot.
	/// </summary>
	private static GameObject NewNotificationQueuePrefab()
	{
		GameObject root = EngineLoop.NewPrefab("Notifications");
		GameObject slot = TestGame.NewChild(root, "Notification");
		HUDNotification notification = slot.AddComponent<HUDNotification>();
		// These fill the serialized fields the notification reads, as a scene would; miscGraphics
		// is left empty.
		TestGame.Set(notification, "m_icon", TestGame.NewChild(slot, "Icon").AddComponent<Image>());
		TestGame.Set(notification, "m_text", TestGame.NewChild(slot, "Text").AddComponent<Text>());
		TestGame.Set(notification, "subText", TestGame.NewChild(slot, "Sub Text").AddComponent<Text>());
		TestGame.Set(notification, "miscGraphics", new Graphic[0]);
		TestGame.Set(root.AddComponent<HUDNotificationQueue>(), "notifications", new[] { notification });
		return root;
	}

	private static HUDNotification NotificationSlot()
	{
		// The queue instance booted from NewNotificationQueuePrefab has exactly one child, the
		// slot built there.
		return UnityEngine.Object.FindObjectOfType<HUDNotificationQueue>().transform.GetChild(0).GetComponent<HUDNotification>();
	}

	private static GameObject NewLeaderboardManagerPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Leaderboard Manager");
		go.AddComponent<LeaderboardManager>();
		return go;
	}

	/// <summary>
	/// An entity's prefab root: its avatar, drawn by a child sprite.
	/// </summary>
	private static GameObject NewEntityPrefab(string name)
	{
		GameObject go = EngineLoop.NewPrefab(name);
		TestGame.Set(go.AddComponent<Avatar>(), "spriteRenderer", TestGame.NewChild(go, "Graphic").AddComponent<SpriteRenderer>());
		return go;
	}

	/// <summary>
	/// A prop of the given type and health in the scene.
	/// </summary>
	private static Prop NewProp(EntityType type, int health)
	{
		// Fields are set on the prefab, then it is copied; the copy is returned and given one
		// frame to start before the test uses it.
		Prop prop = NewEntityPrefab(type.ToString()).AddComponent<Prop>();
		TestGame.Set(prop, "entityType", type);
		TestGame.Set(prop, "health", health);
		prop = UnityEngine.Object.Instantiate(prop);
		TestGame.Frames(1);
		return prop;
	}

	/// <summary>
	/// A character prefab, tagged as the player prefabs are.
	/// </summary>
	private static Player NewPlayerPrefab(string name)
	{
		GameObject go = NewEntityPrefab(name);
		go.tag = "Player";
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<InputHandler_InControl>();
		Player player = go.AddComponent<Player>();
		TestGame.Set(player, "playerName", name);
		TestGame.Set(player, "health", 100);
		return player;
	}

	/// <summary>
	/// Plays a game of the mode to its end: the players join and the stage's player manager makes
	/// their characters; when it is over each has its kills, deaths and stages, and the score
	/// tally names them with their initials and saves the leaderboard.
	/// </summary>
	private static void PlayGame(GameMode mode, params (string initials, int kills, int deaths, int stages)[] results)
	{
		// The mode is set before any player joins or the player manager starts.
		GameManager.SetGameMode(mode);
		for (int i = 0; i < results.Length; i++)
		{
			// Each result i gets its own pad and player info with index i, so results[i] later
			// maps to PlayerSingleton.Players[i]; this holds only when no players are left from an
			// earlier game.
			InputDevice pad = new InputDevice("Pad " + i);
			InControl.InputManager.AttachDevice(pad);
			PlayerSingleton.CreatePlayerInfo(i, i, pad);
		}
		GameObject playerManager = EngineLoop.NewPrefab("Player Manager");
		TestGame.Set(playerManager.AddComponent<PlayerManager>(), "playerPrefab", new[] { NewPlayerPrefab("Grey"), NewPlayerPrefab("Cheeks"), NewPlayerPrefab("Red") });
		UnityEngine.Object.Instantiate(playerManager);
		// Three frames for the player manager to spawn a character for each player.
		TestGame.Frames(3);

		for (int i = 0; i < results.Length; i++)
		{
			PlayerSingleton.Players[i].stats.kills = results[i].kills;
			PlayerSingleton.Players[i].stats.deaths = results[i].deaths;
			PlayerSingleton.Players[i].stats.stagesCleared = results[i].stages;
			PlayerSingleton.Players[i].UpdatePlayerName(results[i].initials);
		}
		// The game-over frame runs the score tally; Save is then called so the board is on disk
		// before any Restart.
		EventManager.QueueGlobalEvent(new GameOverEvent(null));
		TestGame.Frames(1);
		CallInternal(Singleton<LeaderboardManager>.instance, "Save");
	}

	private static string[] Names(GameMode mode)
	{
		// Entries come back in stored order, which the tests compare as rank order.
		return LeaderboardManager.GetScores(mode).GetAllInfo().Select(p => p.Name).ToArray();
	}

	private static int[] Points(GameMode mode)
	{
		return LeaderboardManager.GetScores(mode).GetAllInfo().Select(p => p.Points).ToArray();
	}

	private static string[] Board(params string[] names)
	{
		// Pads to ten slots: Board("BBB", "AAA") gives those two then eight NO_NAME, and Board()
		// gives ten NO_NAME. More than ten names make the repeat count negative, and
		// Enumerable.Repeat throws ArgumentOutOfRangeException.
		return names.Concat(Enumerable.Repeat(NO_NAME, 10 - names.Length)).ToArray();
	}

	/// <summary>
	/// Opens the debug console if it is closed, types a line into it and submits it.
	/// </summary>
	private static void Submit(string line)
	{
		Briralio.Console console = Singleton<Briralio.Console>.instance;
		// The toggle key is pressed and released over two frames only when the console is not
		// already the game state, so a console left open by an earlier Submit stays open.
		if (GameManager.m_GameState != GameStateType.Console)
		{
			Input.SetKey(KeyCode.BackQuote, true);
			TestGame.Frames(1);
			Input.SetKey(KeyCode.BackQuote, false);
			TestGame.Frames(1);
		}
		console.GetComponentInChildren<InputField>().text = line;
		// The field's text is set and OnSubmit called directly; one frame lets the command take
		// effect.
		console.OnSubmit();
		TestGame.Frames(1);
	}
	#endregion

	#region Jobs
	[Fact]
	public void Achievement_UnlocksOnItsRecords_IsNotifiedAndSaved_KeptOnTheNextStart_AndGivesItsPerk()
	{
		TestGame.Reset();
		TestGame.Boot(NewNotificationQueuePrefab());
		Player grey = UnityEngine.Object.Instantiate(NewPlayerPrefab("Grey"));
		Prop beaver = NewProp(EntityType.Beaver, 10);
		beaver.Hit(new DamageInfo(grey, beaver, 1));
		// Before the unlock a hit of 1 takes 1 health: 10 goes to 9.
		Assert.Equal(9, beaver.Health);

		Kill(EntityType.Beaver, 100);
		TestGame.Frames(1);

		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_BEAVERS));
		Assert.False(Achievements.IsUnlocked(AchievementID.KILL_MICE));
		HUDNotification notification = NotificationSlot();
		Assert.True(notification.enabled);
		Assert.Contains("Achievement", notification.GetComponentsInChildren<Text>()[0].text);
		Assert.True(File.Exists(Path.Combine(SaveFolder, "Achievements.xml")));

		// Booted without the notification queue: the unlock must come back from Achievements.xml.
		Restart();

		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_BEAVERS));
		Assert.False(Achievements.IsUnlocked(AchievementID.KILL_MICE));
		grey = UnityEngine.Object.Instantiate(NewPlayerPrefab("Grey"));
		beaver = NewProp(EntityType.Beaver, 10);
		beaver.Hit(new DamageInfo(grey, beaver, 1));
		// The same hit now takes 3 (10 to 7), the beaver perk of the unlocked achievement.
		Assert.Equal(7, beaver.Health);
	}

	[Fact]
	public void Achievement_WithSteamRunning_IsSetAndStoredOnSteam()
	{
		TestGame.Reset();
		// Set before Boot so this boot starts Steam, and cleared in finally so later tests boot
		// without it even when an assertion fails.
		Environment.SetEnvironmentVariable("BRIRALIO_STEAM", "1");
		try
		{
			TestGame.Boot();
			string stored = null;
			// Records the name Steam reports as stored, to check the achievement was stored and
			// not just set.
			Callback<UserAchievementStored_t>.Create(e => stored = e.m_rgchAchievementName);

			// A single gray squirrel kill is enough to unlock KILL_GRAY_SQUIRREL.
			Kill(EntityType.GraySquirrel, 1);
			TestGame.Frames(2);

			bool achieved;
			Assert.True(SteamUserStats.GetAchievement("KILL_GRAY_SQUIRREL", out achieved));
			Assert.True(achieved);
			Assert.Equal("KILL_GRAY_SQUIRREL", stored);
		}
		finally
		{
			Environment.SetEnvironmentVariable("BRIRALIO_STEAM", null);
		}
	}

	[Fact]
	public void EraseData_EmptiesTheAchievementsAndLeaderboards_AndTheNextStartBeginsEmpty()
	{
		TestGame.Reset();
		TestGame.Boot(NewLeaderboardManagerPrefab());
		Kill(EntityType.Mole, 100);
		TestGame.Frames(1);
		PlayGame(GameMode.Classic, ("AAA", 10, 0, 1));
		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_MOLES));
		Assert.Equal(Board("AAA"), Names(GameMode.Classic));

		Achievements.EraseData();
		// The leaderboard's EraseData is static, so the Type itself is passed as target.
		CallInternal(typeof(LeaderboardManager), "EraseData");
		// The restart shows the erase reached the files, not only memory.
		Restart(NewLeaderboardManagerPrefab());

		Assert.False(Achievements.IsUnlocked(AchievementID.KILL_MOLES));
		Assert.Equal(Board(), Names(GameMode.Classic));
	}

	[Fact]
	public void Leaderboard_ScoresTheFinishedGamesPlayers_KeepsThemInOrder_AndReadsThemBackOnTheNextStart()
	{
		TestGame.Reset();
		TestGame.Boot(NewLeaderboardManagerPrefab());

		PlayGame(GameMode.Classic, ("AAA", 10, 1, 2), ("BBB", 30, 0, 3));

		// BBB joined second but ranks first: 600 points against AAA's 250, highest first.
		Assert.Equal(Board("BBB", "AAA"), Names(GameMode.Classic));
		Assert.Equal(new[] { 600, 250 }, Points(GameMode.Classic).Take(2));
		Assert.All(PlayerSingleton.Players, p => Assert.True(p.stats.isHighscore));
		// Scoring a Classic game leaves the Onslaught board empty.
		Assert.Equal(Board(), Names(GameMode.Onslaught));

		Restart(NewLeaderboardManagerPrefab());

		Assert.Equal(Board("BBB", "AAA"), Names(GameMode.Classic));
		Assert.Equal(new[] { 600, 250 }, Points(GameMode.Classic).Take(2));
	}
	#endregion

	#region Rules
	[Fact]
	public void Achievement_BelowItsGoal_StaysLockedWithoutPerk_AndUnlocksOnlyOnce()
	{
		TestGame.Reset();
		TestGame.Boot(NewNotificationQueuePrefab());
		// One kill below the goal: still locked, perk 0 and no notification; the hundredth kill
		// unlocks it with perk 2.
		Kill(EntityType.MouseThief, 99);
		TestGame.Frames(1);

		Assert.False(Achievements.IsUnlocked(AchievementID.KILL_MICE));
		Assert.Equal(0, Achievements.GetPerkValue(AchievementID.KILL_MICE));
		Assert.False(NotificationSlot().enabled);

		Kill(EntityType.MouseThief, 1);
		TestGame.Frames(1);
		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_MICE));
		Assert.Equal(2, Achievements.GetPerkValue(AchievementID.KILL_MICE));

		// Once unlocked it is not announced or saved again.
		File.Delete(Path.Combine(SaveFolder, "Achievements.xml"));
		TestGame.Frames(1);
		Assert.False(File.Exists(Path.Combine(SaveFolder, "Achievements.xml")));
	}

	[Fact]
	public void CharacterClears_RaiseThatCharactersMaxHealth_AndNoOtherOne()
	{
		TestGame.Reset();
		TestGame.Boot();
		Prop grey = NewProp(EntityType.Grey, 40);
		Prop cheeks = NewProp(EntityType.Cheeks, 40);

		Records.TallyRecord(RecordType.CLASSIC_CLEARS_GREY);
		TestGame.Frames(1);
		// Health stays at 40 while the max rises: 40 to 45 after the Classic clear, to 55 after
		// the Classic Plus clear, so Health01 goes 40/45 then 40/55; the Cheeks prop stays at
		// 40/40.
		Assert.Equal(40f / 45f, grey.Health01, 3);

		Records.TallyRecord(RecordType.CLASSIC_PLUS_CLEARS_GREY);
		TestGame.Frames(1);
		Assert.Equal(40f / 55f, grey.Health01, 3);
		Assert.Equal(1f, cheeks.Health01);
	}

	[Fact]
	public void Achievements_SavedInTheOlderFolder_AreMovedToTheNewOne()
	{
		TestGame.Reset();
		TestGame.Boot();
		AchievementsData old = new AchievementsData();
		old.unlocked.Add(AchievementID.KILL_RACCOONS);
		// Written straight into the data folder root, the older place, and the Vanilla folder
		// deleted, so only the old copy exists.
		ServiceLocator<SerializationProvider>.GetService().SerializeToFile(old, "Achievements", Application.persistentDataPath);
		Directory.Delete(Path.Combine(Application.persistentDataPath, "Vanilla"), true);

		Restart();
		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_RACCOONS));

		File.Delete(Path.Combine(Application.persistentDataPath, "Achievements.xml"));
		// With the old file gone the unlock still loads, so it came from the moved copy.
		Restart();
		Assert.True(Achievements.IsUnlocked(AchievementID.KILL_RACCOONS));
	}

	[Fact]
	public void Leaderboard_FoundInTheOlderFolder_IsMovedToTheNewOne()
	{
		TestGame.Reset();
		TestGame.Boot();
		string oldFolder = Path.Combine(Application.persistentDataPath, "Leaderboards");
		Directory.CreateDirectory(oldFolder);
		PlayerData old = new PlayerData("OLD", 5, 0);
		ServiceLocator<SerializationProvider>.GetService().SerializeToFile(new[] { old }, "Classic Leaderboard", oldFolder);

		Restart(NewLeaderboardManagerPrefab());
		// The board read from the old file holds its one entry, not ten padded slots.
		Assert.Equal(new[] { "OLD" }, Names(GameMode.Classic));
		Assert.True(File.Exists(Path.Combine(SaveFolder, "Leaderboards", "Classic Leaderboard.xml")));

		Directory.Delete(oldFolder, true);
		Restart(NewLeaderboardManagerPrefab());
		Assert.Equal(new[] { "OLD" }, Names(GameMode.Classic));
	}

	[Fact]
	public void Leaderboard_WhenFull_TakesOnlyAScoreAboveItsLowest_InPlaceOfIt()
	{
		TestGame.Reset();
		TestGame.Boot(NewLeaderboardManagerPrefab());
		// Ten entries P1 to P10 fill the board; the later assertion shows P1 as the lowest.
		LeaderboardManager.GetScores(GameMode.Onslaught).SetInfos(Enumerable.Range(1, 10).Select(i => new PlayerData("P" + i, i, 0)).ToArray());

		PlayGame(GameMode.Onslaught, ("LOW", 1, 0, 0));
		Assert.False(PlayerSingleton.Players[0].stats.isHighscore);
		// LOW does not beat the lowest entry, so the full board is unchanged and LOW is not a high
		// score.
		Assert.DoesNotContain("LOW", Names(GameMode.Onslaught));

		PlayerSingleton.Clear();
		PlayGame(GameMode.Onslaught, ("TOP", 15, 1, 1));
		Assert.True(PlayerSingleton.Players[0].stats.isHighscore);
		// TOP replaces P1, the lowest, and goes in at the top, leaving ten entries.
		Assert.Equal(new[] { "TOP", "P10", "P9", "P8", "P7", "P6", "P5", "P4", "P3", "P2" }, Names(GameMode.Onslaught));
	}

	[Fact]
	public void ConsoleClearCommands_EmptyOneModesLeaderboard_OrThemAll()
	{
		TestGame.Reset();
		TestGame.Boot(NewLeaderboardManagerPrefab());
		PlayGame(GameMode.Classic, ("AAA", 10, 0, 1));
		PlayerSingleton.Clear();
		PlayGame(GameMode.Onslaught, ("BBB", 10, 0, 1));

		Submit("clear leaderboard Classic");
		Assert.Equal(Board(), Names(GameMode.Classic));
		// The single-mode command empties Classic at once and leaves Onslaught alone.
		Assert.Equal(Board("BBB"), Names(GameMode.Onslaught));

		Submit("clear leaderboards");
		// Checked after a restart, so clearing all boards also reaches the files.
		Restart(NewLeaderboardManagerPrefab());
		Assert.Equal(Board(), Names(GameMode.Classic));
		Assert.Equal(Board(), Names(GameMode.Onslaught));
	}

	[Fact]
	public void DuelAndDemo_KeepNoLeaderboard()
	{
		TestGame.Reset();
		TestGame.Boot(NewLeaderboardManagerPrefab());

		PlayGame(GameMode.Duel, ("AAA", 10, 0, 1), ("BBB", 5, 1, 0));
		PlayerSingleton.Clear();
		PlayGame(GameMode.Demo, ("CCC", 10, 0, 1));

		// Duel and Demo have no board at all, not an empty one.
		Assert.Null(LeaderboardManager.GetScores(GameMode.Duel));
		Assert.Null(LeaderboardManager.GetScores(GameMode.Demo));
		Assert.Equal(Board(), Names(GameMode.Classic));
		// Ordinal ordering makes the file list comparable; only the three scored modes have files.
		Assert.Equal(new[] { "Classic Leaderboard.xml", "ClassicPlus Leaderboard.xml", "Onslaught Leaderboard.xml" },
			Directory.GetFiles(Path.Combine(SaveFolder, "Leaderboards")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
	}

	[Fact]
	public void Leaderboards_FirstMadeDuringTheDemo_StillKeepTheScoredModes()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameManager.SetGameMode(GameMode.Demo);
		// The manager is created while the mode is Demo, yet the Classic game played next is still
		// scored.
		UnityEngine.Object.Instantiate(NewLeaderboardManagerPrefab());

		PlayGame(GameMode.Classic, ("AAA", 10, 0, 1));

		Assert.Equal(Board("AAA"), Names(GameMode.Classic));
	}
	#endregion
}
