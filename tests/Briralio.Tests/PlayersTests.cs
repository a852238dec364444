/*
 * Drives players, menus and stages end to end on the headless engine. Helpers build each prefab in
 * code: characters, player select, HUD, pause menu, end screens, score tally and camera. They fill
 * the private serialized fields by name through TestGame.Set and instantiate the result. The tests
 * then feed InControl pad controls or keyboard keys frame by frame and check texts, events, time
 * scale and player records. Seconds turns time into frames at sixty a second, so each wait is a
 * fixed frame count. EnterStage is the shared stage setup: it boots, gives each pad a player
 * record, then builds the HUD and the player manager, which spawns the characters.
 */
using System.Collections.Generic;
using Briralio;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Players, input, HUD, menus and the scene flow: the player select, scene changes behind the
/// loading canvas, players and their HUD in a stage, death and continue, drop-in, pause, stage
/// clear, score tally, the debug console and the camera's atmosphere.
/// </summary>
public class PlayersTests
{
	#region Helpers
	/// <summary>
	/// Every event of type T dispatched from now on.
	/// </summary>
	private static List<T> Heard<T>() where T : GameEvent
	{
		// Subscribe before triggering anything: events dispatched earlier are not in the list,
		// while every later one of type T is added.
		var heard = new List<T>();
		EventManager.AddGlobalListener<T>(e => heard.Add(e));
		return heard;
	}

	private static InputDevice AttachPad(string name = "Pad")
	{
		// Each call attaches a new device. Names tell the pads apart in multi-pad tests.
		var pad = new InputDevice(name);
		InControl.InputManager.AttachDevice(pad);
		return pad;
	}

	/// <summary>
	/// Presses and releases a control, a frame each.
	/// </summary>
	private static void Press(InputDevice device, InputControlType control)
	{
		// Down for one frame and up the next gives exactly one press edge. A menu or selector
		// therefore moves one step per call.
		device.SetControl(control, true);
		TestGame.Frames(1);
		device.SetControl(control, false);
		TestGame.Frames(1);
	}

	private static void PressKey(KeyCode key)
	{
		Input.SetKey(key, true);
		TestGame.Frames(1);
		Input.SetKey(key, false);
		TestGame.Frames(1);
	}

	private static void Seconds(float seconds)
	{
		// Assumes sixty frames a second and rounds up. For example, 0.2 s is 12 frames, 1.2 s is
		// 72, 3.5 s is 210 and 10.5 s is 630.
		TestGame.Frames(Mathf.CeilToInt(seconds * 60f));
	}

	private static T NewUI<T>(GameObject parent, string name) where T : Component
	{
		// Each UI piece gets its own named child under parent.
		return TestGame.NewChild(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// A character prefab: graphic child, body, collider, avatar, its input handler and the player.
	/// </summary>
	private static Player NewPlayerPrefab(string name)
	{
		// A template for later Instantiate calls. The tag, sprite, physics parts and serialized
		// fields are set on it, so every clone carries them.
		GameObject go = EngineLoop.NewPrefab(name);
		go.tag = "Player";
		SpriteRenderer graphic = NewUI<SpriteRenderer>(go, "Graphic");
		graphic.sprite = new Sprite();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		Avatar avatar = go.AddComponent<Avatar>();
		// Private serialized fields are written by their string names. Renaming one of these
		// fields in the game breaks the matching string here.
		TestGame.Set(avatar, "spriteRenderer", graphic);
		go.AddComponent<InputHandler_InControl>();
		Player player = go.AddComponent<Player>();
		TestGame.Set(player, "playerName", name);
		// Full health and a complete attack set, so the spawned character can take hits and attack
		// in the control tests.
		TestGame.Set(player, "health", 100);
		TestGame.Set(player, "attackSet", NewAttackSet());
		return player;
	}

	/// <summary>
	/// One normal attack, and a plain attack for each special kind.
	/// </summary>
	private static AttackSet NewAttackSet()
	{
		// One normal entry in Attacks and the same data for each named special field, so every
		// attack kind the player can start has data.
		var data = new AttackSetData();
		var jab = new AttackDataEntry();
		TestGame.Set(jab, "entry", NewAttackData());
		data.Attacks.Add(jab);
		// These strings must match the AttackSetData field names exactly.
		foreach (string kind in new[] { "powerAttack", "jumpAttack", "groundPoundAttack", "slideAttack", "lungeAttack", "swiftKickAttack", "heftableHurl" })
			TestGame.Set(data, kind, NewAttackData());
		AttackSet set = ScriptableObject.CreateInstance<AttackSet>();
		TestGame.Set(set, "attackSetData", data);
		return set;
	}

	private static AttackData NewAttackData()
	{
		// Small timings: a 0.1 s windup, a 0.2 s attack and a 0.1 s cooldown, so each attack
		// finishes within a few tenths of a second.
		var attack = new AttackData();
		TestGame.Set(attack, "power", 10);
		TestGame.Set(attack, "reach", 1f);
		TestGame.Set(attack, "attackLength", 0.2f);
		TestGame.Set(attack, "windupDuration", 0.1f);
		TestGame.Set(attack, "cooldown", 0.1f);
		return attack;
	}

	private static Player[] NewCharacterPrefabs()
	{
		// This order fixes the choice ids: 0 is Grey, 1 is Cheeks and 2 is Red. The tests check
		// these by name.
		return new Player[] { NewPlayerPrefab("Grey"), NewPlayerPrefab("Cheeks"), NewPlayerPrefab("Red") };
	}
	#endregion

	#region Player select
	/// <summary>
	/// The player select scene's object: two player slots, each with its input handler and texts.
	/// </summary>
	private static UIPlayerSelect_MenuScene NewPlayerSelect()
	{
		GameObject go = EngineLoop.NewPrefab("Player Select");
		UIPlayerSelect_MenuScene select = go.AddComponent<UIPlayerSelect_MenuScene>();
		// Two slots, so at most two pads get a seat and a third finds none.
		var setups = new UIPlayerSelect_MenuScene.PlayerSetup[2];
		for (int i = 0; i < setups.Length; i++)
		{
			GameObject slot = TestGame.NewChild(go, "Slot " + i);
			var setup = new UIPlayerSelect_MenuScene.PlayerSetup();
			setup.inputHandler = slot.AddComponent<InputHandler_InControl>();
			setup.playerChoiceDisplay = NewUI<Image>(slot, "Portrait");
			setup.maskImage = NewUI<Image>(slot, "Mask");
			TestGame.Set(setup, "playerDeviceText", NewUI<Text>(slot, "Device"));
			setup.playerParent = slot.transform;
			setup.playerChoiceNameText = NewUI<Text>(slot, "Name");
			setup.playerChoiceInfoLabelsText = NewUI<Text>(slot, "Labels");
			setup.playerChoiceInfoValuesText = NewUI<Text>(slot, "Values");
			setup.playerChoiceQuoteText = NewUI<Text>(slot, "Quote");
			setup.rightArrow = NewUI<Text>(slot, "Right");
			setup.leftArrow = NewUI<Text>(slot, "Left");
			setups[i] = setup;
		}
		// playerSetups is private, so it is set by name.
		TestGame.Set(select, "playerSetups", setups);
		TestGame.Set(select, "modeText", NewUI<Text>(go, "Mode"));
		TestGame.Set(select, "exitText", NewUI<Text>(go, "Exit"));
		TestGame.Set(select, "countdownText", NewUI<Text>(go, "Countdown"));
		TestGame.Set(select, "playerPrefabs", NewCharacterPrefabs());
		// The returned clone is the live select screen. Assertions read its PlayerSetups, not the
		// template's.
		return Object.Instantiate(select);
	}

	[Fact]
	public void PlayerSelect_APadJoinsCyclesAndReadies_ThenTheCountdownQueuesTheFirstStage()
	{
		TestGame.Reset();
		TestGame.Boot();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		UIPlayerSelect_MenuScene select = NewPlayerSelect();
		InputDevice pad = AttachPad();
		TestGame.Frames(1);

		// The first Action1 joins the pad. That makes one local player, leaves 5 continues, and
		// the slot shows choice 0, Grey.
		Press(pad, InputControlType.Action1);
		Assert.Equal(1, PlayerManager.LocalPlayerCount);
		Assert.Equal(5, PlayerManager.Continues);
		Assert.Equal("Grey", select.PlayerSetups[0].playerChoiceNameText.text);

		var names = new List<string>();
		// Three DPadRight presses wrap through the three characters: Cheeks, Red, then back to
		// Grey.
		for (int i = 0; i < 3; i++)
		{
			Press(pad, InputControlType.DPadRight);
			names.Add(select.PlayerSetups[0].playerChoiceNameText.text);
		}
		Assert.Equal(new[] { "Cheeks", "Red", "Grey" }, names);

		// The second Action1 readies the player. The countdown must not queue a scene by 2 s (120
		// frames), but must have queued exactly one by 3.2 s (192 frames).
		Press(pad, InputControlType.Action1);
		Assert.Single(select.ReadyPlayers);
		Seconds(2f);
		Assert.Empty(sceneQueries);
		Seconds(1.2f);

		Assert.Equal(SceneID.ClassicStage1_1, Assert.Single(sceneQueries).TargetSceneID);
	}
	[Fact]
	public void PlayerSelect_CancelUnreadiesAndThenLeaves_RefundingTheContinue()
	{
		TestGame.Reset();
		TestGame.Boot();
		UIPlayerSelect_MenuScene select = NewPlayerSelect();
		InputDevice pad = AttachPad();
		TestGame.Frames(1);
		Press(pad, InputControlType.Action1);
		Seconds(0.2f);
		Press(pad, InputControlType.Action1);
		Seconds(0.2f);

		// The first cancel only unreadies, and the player stays joined. A second cancel after a
		// wait leaves: the slot is freed (playerId -1) and the continue spent on joining is
		// refunded, 5 back to 6.
		Press(pad, InputControlType.Action2);
		Assert.Empty(select.ReadyPlayers);
		Assert.Equal(1, PlayerManager.LocalPlayerCount);

		Seconds(0.2f);
		Press(pad, InputControlType.Action2);
		Assert.Equal(0, PlayerManager.LocalPlayerCount);
		Assert.Equal(6, PlayerManager.Continues);
		Assert.Equal(-1, select.PlayerSetups[0].playerId);
	}

	[Fact]
	public void PlayerSelect_ReadyingAgainAfterACancelledCountdown_TicksAndPunchesTheCountdown()
	{
		TestGame.Reset();
		TestGame.Boot();
		UIPlayerSelect_MenuScene select = NewPlayerSelect();
		// Found by name among the clone's Text children, so its scale can be read after the punch.
		Transform countdown = System.Array.Find(select.GetComponentsInChildren<Text>(), t => t.name == "Countdown").transform;
		InputDevice pad = AttachPad();
		TestGame.Frames(1);
		Press(pad, InputControlType.Action1);
		Seconds(0.2f);
		Press(pad, InputControlType.Action1);
		Seconds(0.2f);
		Press(pad, InputControlType.Action2);
		Seconds(1f);

		// Readying after a cancelled countdown restarts it. After a frame it reads 3 and is scaled
		// above 1.
		Press(pad, InputControlType.Action1);
		TestGame.Frames(1);

		Assert.Equal("3", countdown.GetComponent<Text>().text);
		Assert.True(countdown.localScale.x > 1f);
	}

	[Fact]
	public void PlayerSelect_PadsJoiningAFullSelectFindNoSlot_AndAnUnpluggedPadLeavesItsSlot()
	{
		TestGame.Reset();
		TestGame.Boot();
		UIPlayerSelect_MenuScene select = NewPlayerSelect();
		InputDevice[] pads = { AttachPad("Pad 1"), AttachPad("Pad 2"), AttachPad("Pad 3") };
		TestGame.Frames(1);
		Press(pads[0], InputControlType.Action1);
		Seconds(0.2f);

		// Pads 2 and 3 press in the same frame. Only one can take the one free slot, so there are
		// two players, and pad 1 still holds slot 0 and player 0.
		pads[1].SetControl(InputControlType.Action1, true);
		pads[2].SetControl(InputControlType.Action1, true);
		TestGame.Frames(1);
		pads[1].SetControl(InputControlType.Action1, false);
		pads[2].SetControl(InputControlType.Action1, false);
		TestGame.Frames(1);
		Assert.Equal(2, PlayerManager.LocalPlayerCount);
		Assert.Same(pads[0], select.PlayerSetups[0].inputHandler.Device);
		Assert.Same(pads[0], PlayerSingleton.GetPlayerInfoOfID(0).inputDevice);

		Seconds(0.2f);
		// Pad 1 joined but never readied, so one cancel takes it out.
		Press(pads[0], InputControlType.Action2);
		// Read back from the slot, because the test does not fix which of pads 2 and 3 won it.
		InputDevice remaining = select.PlayerSetups[1].inputHandler.Device;
		// Unplugging that pad must free slot 1 too, leaving no local players.
		InControl.InputManager.DetachDevice(remaining);
		TestGame.Frames(1);

		Assert.Equal(0, PlayerManager.LocalPlayerCount);
		Assert.Equal(-1, select.PlayerSetups[1].playerId);
	}

	[Fact]
	public void PlayerSelect_WithNobodyJoined_TheLeaveQueryReturnsToTitle()
	{
		TestGame.Reset();
		TestGame.Boot();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		NewPlayerSelect();
		TestGame.Frames(1);

		// With nobody joined, the first Escape queues nothing and the second queues Title, so
		// leaving takes two presses.
		PressKey(KeyCode.Escape);
		Assert.Empty(sceneQueries);
		PressKey(KeyCode.Escape);

		Assert.Equal(SceneID.Title, Assert.Single(sceneQueries).TargetSceneID);
	}

	[Theory]
	[InlineData(GameMode.ClassicPlus, 1, SceneID.ClassicStage1_1)]
	[InlineData(GameMode.Onslaught, 1, SceneID.Onslaught)]
	[InlineData(GameMode.Duel, 2, SceneID.Duel)]
	public void PlayerSelect_StartsTheModesFirstScene_OnceEnoughPlayersAreReady(GameMode mode, int players, SceneID first)
	{
		TestGame.Reset();
		TestGame.Boot();
		// The mode set before the select is built decides the first scene queued.
		GameManager.SetGameMode(mode);
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		NewPlayerSelect();
		InputDevice[] pads = { AttachPad("Pad 1"), AttachPad("Pad 2") };
		TestGame.Frames(1);

		Press(pads[0], InputControlType.Action1);
		Seconds(0.2f);
		Press(pads[0], InputControlType.Action1);
		// 4 s (240 frames) is past the 3.2 s the countdown needed in the first select test.
		Seconds(4f);
		if (players == 2)
		{
			// Duel does not start with one player.
			Assert.Empty(sceneQueries);
			// Duel has just been shown not to start with one player, so the second pad joins and
			// readies now.
			Press(pads[1], InputControlType.Action1);
			Seconds(0.2f);
			Press(pads[1], InputControlType.Action1);
			Seconds(4f);
		}

		Assert.Equal(first, Assert.Single(sceneQueries).TargetSceneID);
	}
	#endregion
	#region Scene change
	/// <summary>
	/// Runs frames until the scene change ends, returning the active scenes seen on the way.
	/// </summary>
	private static List<string> RunSceneChange(out float lowestTimeScale)
	{
		// Two frames first let the queued query start the load, so IsLoading is true when the loop
		// begins. The 1000-frame cap ends a stuck load instead of hanging the test. Each active
		// scene name is kept once, along with the lowest time scale seen.
		var scenes = new List<string>();
		lowestTimeScale = Time.timeScale;
		TestGame.Frames(2);
		for (int i = 0; i < 1000 && Briralio.SceneManager.IsLoading; i++)
		{
			string name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			if (!scenes.Contains(name))
				scenes.Add(name);
			lowestTimeScale = Mathf.Min(lowestTimeScale, Time.timeScale);
			TestGame.Frames(1);
		}
		return scenes;
	}

	[Fact]
	public void SceneChange_RunsThroughTheLoadingScreen_WithTimePaused_ToTheTargetScene()
	{
		TestGame.Reset();
		TestGame.Boot(Host.FirstScene.NewSceneManagerPrefab());
		List<StageReadyEvent> ready = Heard<StageReadyEvent>();
		List<SceneChangeEndEvent> ended = Heard<SceneChangeEndEvent>();

		// The change must pass through the Loading Screen with time at 0 somewhere on the way. It
		// must end in stage 1_2 with time back at 1, after exactly one StageReadyEvent and one
		// SceneChangeEndEvent.
		EventManager.QueueGlobalEvent(new QuerySceneChangeEvent(null, SceneID.ClassicStage1_2));
		float lowestTimeScale;
		List<string> scenes = RunSceneChange(out lowestTimeScale);

		Assert.Contains("Loading Screen", scenes);
		Assert.Equal(0f, lowestTimeScale);
		Assert.False(Briralio.SceneManager.IsLoading);
		Assert.Equal(SceneID.ClassicStage1_2, Briralio.SceneManager.GetCurrentSceneID());
		TestGame.Frames(2);
		Assert.Single(ready);
		Assert.Single(ended);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SceneCommand_ChangesToTheNamedScene_AndAnswersAnUnknownId()
	{
		TestGame.Reset();
		TestGame.Boot(Host.FirstScene.NewSceneManagerPrefab());

		PressKey(KeyCode.BackQuote);
		// An unknown id is answered in the console and starts no load. The console is then shut
		// with BackQuote before the valid command runs.
		CUDLR.Console.Run("scene Nowhere");
		TestGame.Frames(2);
		Assert.False(Briralio.SceneManager.IsLoading);
		Assert.True(ConsoleShows("Nowhere is not a valid SceneID"));
		PressKey(KeyCode.BackQuote);

		CUDLR.Console.Run("scene ClassicStage1_2");
		float lowestTimeScale;
		RunSceneChange(out lowestTimeScale);
		Assert.Equal(SceneID.ClassicStage1_2, Briralio.SceneManager.GetCurrentSceneID());
	}
	#endregion
	#region Stage: players and HUD
	private static GameObject NewPlayerManagerPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Player Manager");
		// The manager gets the three character templates, and choice ids index into them: choice 1
		// spawns Cheeks.
		TestGame.Set(go.AddComponent<PlayerManager>(), "playerPrefab", NewCharacterPrefabs());
		return go;
	}

	private static HUDHealth_Player NewPlayerHealthPrefab(string name)
	{
		GameObject go = EngineLoop.NewPrefab(name);
		HUDHealth_Player hud = go.AddComponent<HUDHealth_Player>();
		// The fill's fillAmount is read by the tests as the player's health fraction.
		Image fill = NewUI<Image>(go, "Fill");
		TestGame.Set(hud, "fillImage", fill);
		TestGame.Set(hud, "graphics", new Graphic[] { fill });
		TestGame.Set(hud, "nameText", NewUI<Text>(go, "Name"));
		// The lives text is the panel's second Text, which reads x1 for one life.
		TestGame.Set(hud, "livesText", NewUI<Text>(go, "Lives"));
		return hud;
	}

	private static UIPlayerSelect_GameScene NewDropInPanelPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Drop In");
		// The panel the HUD shows when a free pad drops in. The drop-in tests expect it gone after
		// confirm, cancel or timeout.
		UIPlayerSelect_GameScene panel = go.AddComponent<UIPlayerSelect_GameScene>();
		Image portrait = NewUI<Image>(go, "Portrait");
		TestGame.Set(panel, "graphics", new Graphic[] { portrait });
		TestGame.Set(panel, "activateGO", TestGame.NewChild(go, "Panel"));
		TestGame.Set(panel, "portraitImage", portrait);
		TestGame.Set(panel, "portraitBGImage", NewUI<Image>(go, "Portrait BG"));
		TestGame.Set(panel, "shineGraphics", new Graphic[0]);
		return panel;
	}

	/// <summary>
	/// The stage's HUD: two slots of vertical and horizontal layouts, and the per-player prefabs.
	/// </summary>
	private static GameObject NewHUDSetupPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("HUD");
		HUDSetup hudSetup = go.AddComponent<HUDSetup>();

		// HUDParents is not reachable by type from here, so it is fetched by name and filled
		// through reflection. Slot i's vertical parent is where player i's health panel is
		// expected.
		System.Type parentsType = typeof(HUDSetup).Assembly.GetType("Briralio.HUDParents");
		System.Array parents = System.Array.CreateInstance(parentsType, 2);
		for (int i = 0; i < 2; i++)
		{
			object slot = System.Activator.CreateInstance(parentsType);
			TestGame.Set(slot, "verticalLayoutParent", TestGame.NewChild(go, "Vertical " + i).transform);
			TestGame.Set(slot, "horizontalLayoutParent", TestGame.NewChild(go, "Horizontal " + i).transform);
			parents.SetValue(slot, i);
		}
		TestGame.Set(hudSetup, "hudParents", parents);

		TestGame.Set(hudSetup, "playerSelectUI", NewDropInPanelPrefab());
		TestGame.Set(hudSetup, "healthHudLeft", NewPlayerHealthPrefab("Health Left"));
		TestGame.Set(hudSetup, "healthHudRight", NewPlayerHealthPrefab("Health Right"));

		GameObject special = EngineLoop.NewPrefab("Special");
		HUDSpecial specialHud = special.AddComponent<HUDSpecial>();
		// Three point images. The special test expects all three white at 3 points and none white
		// at 0.
		TestGame.Set(specialHud, "pointImages", new Image[] { NewUI<Image>(special, "1"), NewUI<Image>(special, "2"), NewUI<Image>(special, "3") });
		TestGame.Set(hudSetup, "abilityHud", specialHud);

		GameObject continuePrompt = EngineLoop.NewPrefab("Continue");
		UIContinue continueUI = continuePrompt.AddComponent<UIContinue>();
		TestGame.Set(continueUI, "activateGO", TestGame.NewChild(continuePrompt, "Prompt"));
		TestGame.Set(continueUI, "countdownText", NewUI<Text>(continuePrompt, "Countdown"));
		TestGame.Set(hudSetup, "continueUI", continueUI);

		GameObject records = EngineLoop.NewPrefab("Records");
		HUDDebugRecords recordsHud = records.AddComponent<HUDDebugRecords>();
		TestGame.Set(recordsHud, "recordsText", NewUI<Text>(records, "Records"));
		TestGame.Set(hudSetup, "debugRecordsHud", recordsHud);

		GameObject noDevice = EngineLoop.NewPrefab("No Device");
		HUDNoInputDevice noDeviceHud = noDevice.AddComponent<HUDNoInputDevice>();
		TestGame.Set(noDeviceHud, "graphics", new Graphic[] { NewUI<Image>(noDevice, "Warning") });
		TestGame.Set(hudSetup, "noDeviceHud", noDeviceHud);
		return go;
	}

	/// <summary>
	/// A booted game in a stage: the leaderboards, the HUD and the player manager, which creates a character for
	/// each player that joined (one per pad, as the player select leaves them).
	/// </summary>
	private static InputDevice[] EnterStage(params int[] choices)
	{
		// Passes no stage prefab, so nothing extra is instantiated before the players.
		return EnterStage(null, choices);
	}

	/// <summary>
	/// The same, with the stage's own objects (a camera...) made before the players.
	/// </summary>
	private static InputDevice[] EnterStage(GameObject stagePrefab, params int[] choices)
	{
		TestGame.Boot();
		Singleton<LeaderboardManager>.Init();
		if (stagePrefab)
			Object.Instantiate(stagePrefab);
		var pads = new InputDevice[choices.Length];
		for (int i = 0; i < choices.Length; i++)
		{
			pads[i] = AttachPad("Pad " + (i + 1));
			// Player i gets choices[i] and pad i, as the player select leaves them. A frame passes
			// before the HUD and the manager are made.
			PlayerSingleton.CreatePlayerInfo(i, choices[i], pads[i]);
		}
		TestGame.Frames(1);
		Object.Instantiate(NewHUDSetupPrefab());
		Object.Instantiate(NewPlayerManagerPrefab());
		// Three frames for the HUD and the manager to start and spawn the characters.
		TestGame.Frames(3);
		return pads;
	}

	[Fact]
	public void Stage_CreatesEachJoinedPlayerWithItsStats_AndTheHUDFollowsHealthAndSpecial()
	{
		TestGame.Reset();
		TestGame.Boot();
		InputDevice pad = AttachPad();
		PlayerSingleton.CreatePlayerInfo(0, 1, pad);
		// Stats set before the manager spawns the character: 1 life, half health, 2 special points
		// and 0 stages cleared. The character and its HUD must both show these.
		PlayerSingleton.Players[0].stats = new PlayerStats(1, 0.5f, 2, 0);
		List<PlayerAddedEvent> added = Heard<PlayerAddedEvent>();
		TestGame.Frames(1);
		Object.Instantiate(NewHUDSetupPrefab());
		Object.Instantiate(NewPlayerManagerPrefab());
		TestGame.Frames(3);

		Player player = PlayerSingleton.Players[0].m_Player;
		Assert.Equal("Cheeks", player.PlayerName);
		Assert.Same(pad, player.GetComponent<InputHandler_InControl>().Device);
		Assert.Equal(1, player.Lives);
		Assert.Equal(0.5f, player.Health01, 2);
		Assert.Equal(2, player.SpecialPoints);
		Assert.Same(player, Assert.Single(added).m_Player);

		HUDHealth_Player health = Object.FindObjectOfType<HUDHealth_Player>();
		HUDSpecial special = Object.FindObjectOfType<HUDSpecial>();
		Image fill = health.GetComponentInChildren<Image>();
		Image[] points = special.GetComponentsInChildren<Image>();
		Assert.Equal(0.5f, fill.fillAmount, 2);
		Assert.Equal("x1", health.GetComponentsInChildren<Text>()[1].text);

		// SetStats takes lives, a health fraction and special points. A frame later the fill reads
		// 0.25, and the points turn all white at 3 and none white at 0.
		player.SetStats(1, 0.25f, 3);
		TestGame.Frames(1);
		Assert.Equal(0.25f, fill.fillAmount, 2);
		Assert.All(points, p => Assert.Equal(Color.white, p.color));
		player.SetStats(1, 0.25f, 0);
		TestGame.Frames(1);
		Assert.All(points, p => Assert.NotEqual(Color.white, p.color));
	}

	[Fact]
	public void Stage_TheFirstPlayerGetsTheLeftHealthPanel_AndTheSecondTheRight()
	{
		TestGame.Reset();
		EnterStage(0, 1);
		HUDHealth_Player[] panels = Object.FindObjectsOfType<HUDHealth_Player>();

		Assert.Equal(2, panels.Length);
		// Player 0 takes the left panel under Vertical 0 and player 1 the right panel under
		// Vertical 1. The names carry Unity's (Clone) suffix on the template names.
		Assert.Contains(panels, p => p.transform.parent.name == "Vertical 0" && p.name == "Health Left(Clone)");
		Assert.Contains(panels, p => p.transform.parent.name == "Vertical 1" && p.name == "Health Right(Clone)");
	}

	[Fact]
	public void BossHealthBar_AppearsWithTheBoss_FollowsItsHealth_AndGoes()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameObject go = EngineLoop.NewPrefab("Boss HUD");
		HUDBossHealth bossHud = go.AddComponent<HUDBossHealth>();
		GameObject barPrefab = EngineLoop.NewPrefab("Boss Bar");
		HUDHealth bar = barPrefab.AddComponent<HUDHealth>();
		Image barFill = NewUI<Image>(barPrefab, "Fill");
		TestGame.Set(bar, "fillImage", barFill);
		TestGame.Set(bar, "graphics", new Graphic[] { barFill });
		TestGame.Set(bossHud, "bossHealthPrefab", bar);
		TestGame.Set(bossHud, "miscGraphics", new Graphic[] { NewUI<Image>(go, "Frame") });
		Object.Instantiate(go);
		Player boss = Object.Instantiate(NewPlayerPrefab("Boss"));
		TestGame.Frames(2);

		// A true BossAppearEvent shows the bar, which then tracks the boss's health fraction, 0.3
		// here. A false one hides both the bar and its fill.
		EventManager.QueueGlobalEvent(new BossAppearEvent(null, boss, true));
		TestGame.Frames(2);
		HUDHealth shown = Object.FindObjectOfType<HUDHealth>();
		Image fill = shown.GetComponentInChildren<Image>();
		Assert.True(shown.enabled && fill.enabled);
		boss.SetStats(0, 0.3f, 0);
		TestGame.Frames(1);
		Assert.Equal(0.3f, fill.fillAmount, 2);

		EventManager.QueueGlobalEvent(new BossAppearEvent(null, boss, false));
		TestGame.Frames(2);
		Assert.False(shown.enabled || fill.enabled);
	}
	#endregion
	#region Controls
	[Fact]
	public void Player_MovesSprintsRollsJumpsAndAttacks_FromItsDevice()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		Player player = PlayerSingleton.Players[0].m_Player;
		Seconds(2f);
		Assert.True(player.IsInState(ActionType.Idle));
		// Each action once, however many frames it reports itself.
		var heard = new List<string>();
		// Records each action once, in order of first occurrence, so actions that report
		// themselves over several frames count once.
		System.Action<string> hear = a => { if (!heard.Contains(a)) heard.Add(a); };
		player.OnSprinting += (s, e) => { if (e.Value) hear("sprint"); };
		player.OnRoll += (s, e) => hear("roll");
		player.OnJump += (s, e) => hear("jump");
		player.OnAttack += (s, e) => hear("attack");

		float startX = player.transform.position.x;
		// Half a second of stick right, then half a second idle. The player must have moved more
		// than 0.5 units.
		pad.SetControl(InputControlType.LeftStickRight, true);
		Seconds(0.5f);
		pad.SetControl(InputControlType.LeftStickRight, false);
		Seconds(0.5f);
		Assert.True(player.transform.position.x > startX + 0.5f);

		// A tap of DPadRight, then a hold, then a double DPadUp, Action1 and Action3, with pauses
		// between. The four actions must be heard in exactly the order sprint, roll, jump, attack.
		Press(pad, InputControlType.DPadRight);
		pad.SetControl(InputControlType.DPadRight, true);
		Seconds(0.3f);
		pad.SetControl(InputControlType.DPadRight, false);
		Seconds(1f);
		Press(pad, InputControlType.DPadUp);
		Press(pad, InputControlType.DPadUp);
		Seconds(1f);
		Press(pad, InputControlType.Action1);
		Seconds(1.5f);
		Press(pad, InputControlType.Action3);
		Seconds(1f);

		Assert.Equal(new[] { "sprint", "roll", "jump", "attack" }, heard);
	}

	/// <summary>
	/// A roll slows sooner the further it leans from the horizontal: a diagonal roll covers less
	/// ground than one straight ahead.
	/// </summary>
	[Fact]
	public void Roll_Diagonal_CoversLessGroundThanStraightAhead()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		Player player = PlayerSingleton.Players[0].m_Player;
		Seconds(2f);
		var distances = new List<float>();

		foreach (bool diagonal in new[] { false, true })
		{
			// The direction is held for a frame before Action2 starts the roll. The loop then
			// steps frames until the Roll state ends and measures the distance.
			pad.SetControl(InputControlType.DPadRight, true);
			pad.SetControl(InputControlType.DPadUp, diagonal);
			TestGame.Frames(1);
			Vector2 start = player.Position;
			pad.SetControl(InputControlType.Action2, true);
			TestGame.Frames(1);
			pad.SetControl(InputControlType.Action2, false);
			pad.SetControl(InputControlType.DPadRight, false);
			pad.SetControl(InputControlType.DPadUp, false);
			Assert.True(player.IsInState(ActionType.Roll));
			while (player.IsInState(ActionType.Roll))
				TestGame.Frames(1);
			distances.Add(Vector2.Distance(start, player.Position));
			Seconds(1f);
		}

		// The diagonal roll must cover less than 83 percent of the straight one.
		Assert.True(distances[1] < 0.83f * distances[0]);
	}
	#endregion
	#region Death, continue and drop-in
	private static GameObject NewGameOverPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Game Over");
		TestGame.Set(go.AddComponent<HUDGameOver>(), "uiGraphics", new Graphic[] { NewUI<Text>(go, "Game Over") });
		return go;
	}

	private static void KnockOut(Player player)
	{
		// 1000 damage against the 100 health set in the prefab, then 4 s (240 frames) before the
		// caller checks.
		player.Hit(new DamageInfo(null, player, 1000));
		Seconds(4f);
	}

	[Fact]
	public void Continue_SpendsAContinueAndRevives_AndWithEveryoneOutTheGameIsOver()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		Object.Instantiate(NewGameOverPrefab());
		List<GameOverEvent> gameOvers = Heard<GameOverEvent>();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		Player player = PlayerSingleton.Players[0].m_Player;
		GameObject prompt = Object.FindObjectOfType<UIContinue>().transform.GetChild(0).gameObject;
		Seconds(2f);

		// Lives set to 0 first, so the knockout leaves -1 lives and the continue prompt shows,
		// with 5 continues still unspent.
		player.SetStats(0, 1f, 0);
		KnockOut(player);
		Assert.Equal(-1, player.Lives);
		Assert.True(prompt.activeSelf);
		Assert.Equal(5, PlayerManager.Continues);

		// Confirming spends one continue (5 to 4) and revives with 2 lives.
		Press(pad, InputControlType.Action1);
		Seconds(3f);
		Assert.Equal(4, PlayerManager.Continues);
		Assert.Equal(2, player.Lives);
		Assert.True(player.IsAlive);
		Assert.False(prompt.activeSelf);
		Assert.Empty(gameOvers);

		player.SetStats(0, 1f, 0);
		KnockOut(player);
		// With no confirm this time, 10 s later the prompt is gone and one game over is raised. 6
		// s after that, exactly one query for the score tally follows.
		Seconds(10f);
		Assert.False(prompt.activeSelf);
		Assert.Single(gameOvers);
		Seconds(6f);
		Assert.Equal(SceneID.ScoreTally, Assert.Single(sceneQueries).TargetSceneID);
	}

	[Fact]
	public void Continue_WithOnePlayerStillIn_DoesNotEndTheGame()
	{
		TestGame.Reset();
		EnterStage(0, 1);
		List<GameOverEvent> gameOvers = Heard<GameOverEvent>();
		Player first = PlayerSingleton.Players[0].m_Player;
		Seconds(2f);

		first.SetStats(0, 1f, 0);
		// Only player 0 is knocked out and left past the prompt. With player 1 alive, no game over
		// may be raised.
		KnockOut(first);
		Seconds(11f);

		Assert.Empty(gameOvers);
		Assert.True(PlayerSingleton.Players[1].m_Player.IsAlive);
	}

	[Fact]
	public void DropIn_AFreePadPressingAButton_PicksACharacterAndConfirmCreatesThePlayer()
	{
		TestGame.Reset();
		EnterStage(0);
		Seconds(1f);
		InputDevice pad = AttachPad("Pad 2");

		// Action3 on a free pad drops it in. A second local player counts at once, a continue is
		// spent (5 to 4), and choice 1 is preselected.
		Press(pad, InputControlType.Action3);
		TestGame.Frames(2);
		Assert.Equal(2, PlayerManager.LocalPlayerCount);
		Assert.Equal(4, PlayerManager.Continues);
		// The joining player has no character yet: only the first one's health counts.
		Assert.False(PlayerManager.IsPlayerLackingHealth());
		UIPlayerSelect_GameScene panel = Object.FindObjectOfType<UIPlayerSelect_GameScene>();
		Assert.NotNull(panel);
		Assert.Equal(1, PlayerSingleton.Players[1].playerChoiceId);

		// DPadUp moves the choice from 1 to 2, Red. Action1 then spawns Red on this pad and
		// removes the panel.
		Press(pad, InputControlType.DPadUp);
		Assert.Equal(2, PlayerSingleton.Players[1].playerChoiceId);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(2);

		Player player = PlayerSingleton.Players[1].m_Player;
		Assert.Equal("Red", player.PlayerName);
		Assert.Same(pad, player.GetComponent<InputHandler_InControl>().Device);
		Assert.Null(Object.FindObjectOfType<UIPlayerSelect_GameScene>());
	}

	[Fact]
	public void DropIn_WhileAnOnslaughtLoopCompletes_TheLoopCountsForThePlayersInTheStage()
	{
		TestGame.Reset();
		EnterStage(0);
		// Onslaught is set after entering, so the loop event counts. Player 1 has no character
		// yet, so it must neither get the clear nor cause a NullReferenceException.
		GameManager.SetGameMode(GameMode.Onslaught);
		Seconds(1f);
		Press(AttachPad("Pad 2"), InputControlType.Action3);
		TestGame.Frames(2);

		EventManager.QueueGlobalEvent(new OnslaughtLoopCompleteEvent(null));
		TestGame.Frames(2);

		Assert.Equal(1, PlayerSingleton.Players[0].stats.stagesCleared);
		Assert.Equal(0, PlayerSingleton.Players[1].stats.stagesCleared);
		Assert.DoesNotContain("NullReferenceException", TestGame.Log);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DropIn_CancelOrTheTimeout_RefundsTheContinue(bool cancel)
	{
		TestGame.Reset();
		EnterStage(0);
		Seconds(1f);
		InputDevice pad = AttachPad("Pad 2");
		Press(pad, InputControlType.Action3);
		TestGame.Frames(2);
		Assert.Equal(4, PlayerManager.Continues);

		// Both paths must drop the joining player and refund the continue: one player, continues
		// back to 5, panel gone. 10.5 s is 630 frames.
		if (cancel)
			Press(pad, InputControlType.Action2);
		else
			Seconds(10.5f);

		Assert.Equal(1, PlayerManager.LocalPlayerCount);
		Assert.Equal(5, PlayerManager.Continues);
		Assert.Null(Object.FindObjectOfType<UIPlayerSelect_GameScene>());
	}
	#endregion

	#region Pause
	private static Briralio.Selectable NewMenuItem(GameObject parent, string name, float y)
	{
		GameObject item = TestGame.NewChild(parent, name);
		RectTransform rect = item.AddComponent<RectTransform>();
		// Items are stacked downward 50 units apart in 200 by 40 rects. childSelectables is empty,
		// so no item has sub-items.
		rect.localPosition = new Vector3(0f, y, 0f);
		rect.sizeDelta = new Vector2(200f, 40f);
		item.AddComponent<Image>();
		Briralio.Selectable selectable = item.AddComponent<Briralio.Selectable>();
		TestGame.Set(selectable, "childSelectables", new Briralio.Selectable[0]);
		return selectable;
	}

	/// <summary>
	/// The stage's pause menu: a canvas with the menu navigation and its input handler, the menu
	/// page (resume, reset devices, quit) and the quit confirmation (yes, no), both closed, and the
	/// buttons wired as the scene wires them.
	/// </summary>
	private static UIPauseMenu NewPauseMenu()
	{
		GameObject go = EngineLoop.NewPrefab("Pause");
		go.AddComponent<RectTransform>();
		go.AddComponent<InputHandler_InControl>();
		MenuNavigationHandler navigation = go.AddComponent<MenuNavigationHandler>();
		GameObject selection = EngineLoop.NewPrefab("Selection");
		selection.AddComponent<RectTransform>();
		NewUI<Image>(selection, "Frame");
		TestGame.Set(navigation, "selectionPrefab", selection.AddComponent<UIMenuNavigationSelection>());
		TestGame.Set(navigation, "selectionColor", Color.cyan);

		UIPauseMenu pause = go.AddComponent<UIPauseMenu>();
		GameObject menu = TestGame.NewChild(go, "Menu");
		GameObject normal = TestGame.NewChild(menu, "Normal");
		GameObject quit = TestGame.NewChild(menu, "Quit Confirm");
		NewMenuItem(normal, "Resume", 0f);
		NewMenuItem(normal, "Reset Devices", -50f);
		NewMenuItem(normal, "Quit", -100f);
		NewMenuItem(quit, "Yes", 0f);
		NewMenuItem(quit, "No", -50f);
		// Both pages start inactive until the pause opens the menu.
		menu.SetActive(false);
		quit.SetActive(false);
		TestGame.Set(pause, "activateGO", menu);
		TestGame.Set(pause, "normalMenuGO", normal);
		TestGame.Set(pause, "quitConfirmGO", quit);
		TestGame.Set(pause, "continuesText", NewUI<Text>(menu, "Continues"));
		TestGame.Set(pause, "stageText", NewUI<Text>(menu, "Stage"));
		TestGame.Set(pause, "gameModeText", NewUI<Text>(menu, "Mode"));
		TestGame.Set(pause, "playerTexts", new Text[] { NewUI<Text>(menu, "P1"), NewUI<Text>(menu, "P2") });

		// The clicks are wired on the clone, so the listeners call the live menu's methods, not
		// the template's.
		UIPauseMenu instance = Object.Instantiate(pause);
		// The walk includes inactive children, which GetComponentsInChildren skips by default. The
		// closed pages' items get wired too.
		foreach (Briralio.Selectable item in SelectablesUnder(instance.transform))
		{
			var onClick = new UnityEngine.Events.UnityEvent();
			switch (item.name)
			{
				case "Resume": onClick.AddListener(instance.Resume); break;
				case "Reset Devices": onClick.AddListener(instance.ResetInputDevices); break;
				case "Quit": onClick.AddListener(instance.EnterQuitConfirmation); break;
				case "Yes": onClick.AddListener(instance.ReturnToTitleScreen); break;
				case "No": onClick.AddListener(instance.ExitQuitConfirmation); break;
			}
			// OnClick is set by field name, replacing the item's own event.
			TestGame.Set(item, "OnClick", onClick);
		}
		return instance;
	}

	/// <summary>
	/// The menu items under t, active or not.
	/// </summary>
	private static List<Briralio.Selectable> SelectablesUnder(Transform t)
	{
		// A depth-first walk from t down through every child, ignoring whether objects are active.
		var items = new List<Briralio.Selectable>();
		Briralio.Selectable item = t.GetComponent<Briralio.Selectable>();
		if (item)
			items.Add(item);
		for (int i = 0; i < t.childCount; i++)
			items.AddRange(SelectablesUnder(t.GetChild(i)));
		return items;
	}

	[Fact]
	public void Pause_ThePauseButtonOpensTheMenu_ItsItemsAreChosenWithUpDownConfirm_AndQuitAsksFirst()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		UIPauseMenu pause = NewPauseMenu();
		MenuNavigationHandler navigation = pause.GetComponent<MenuNavigationHandler>();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		Seconds(2f);

		// Command opens the pause. Three frames let it open and stop time.
		Press(pad, InputControlType.Command);
		TestGame.Frames(3);
		Assert.True(pause.enabled);
		Assert.Equal(0f, Time.timeScale);

		// The first press only places the highlight, on the top item, in the menu's colour.
		Press(pad, InputControlType.DPadDown);
		Assert.Equal("Resume", navigation.CurrentSelection.name);
		Assert.Equal(Color.cyan, pause.GetComponentInChildren<UIMenuNavigationSelection>().GetComponentInChildren<Image>().color);
		// Two more presses move past Reset Devices to Quit. Confirming opens the confirmation with
		// Yes selected, and confirming Yes queues Title.
		Press(pad, InputControlType.DPadDown);
		Press(pad, InputControlType.DPadDown);
		Assert.Equal("Quit", navigation.CurrentSelection.name);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(2);
		Assert.Equal("Yes", navigation.CurrentSelection.name);
		Assert.Empty(sceneQueries);

		Press(pad, InputControlType.Action1);
		TestGame.Frames(2);
		Assert.Equal(SceneID.Title, Assert.Single(sceneQueries).TargetSceneID);
	}

	[Fact]
	public void MenuItem_WithAnAnimator_TriggersHighlightedOnHoverAndNormalOnExit()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameObject menu = EngineLoop.NewPrefab("Menu");
		// The item gets an Animator with a controller. Hovering must set Highlighted, and leaving
		// must set Normal and clear Highlighted.
		NewMenuItem(menu, "Play", 0f).gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		Briralio.Selectable item = Object.Instantiate(menu).GetComponentInChildren<Briralio.Selectable>();
		Animator animator = item.GetComponent<Animator>();
		TestGame.Frames(1);

		item.OnPointerEnter(new UnityEngine.EventSystems.PointerEventData());
		Assert.True(animator.GetBool("Highlighted"));
		item.OnPointerExit(new UnityEngine.EventSystems.PointerEventData());
		Assert.True(animator.GetBool("Normal"));
		Assert.False(animator.GetBool("Highlighted"));
	}

	[Fact]
	public void Pause_ResumeByItemOrByThePauseButton_RestartsTime()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		UIPauseMenu pause = NewPauseMenu();
		Seconds(2f);

		Press(pad, InputControlType.Command);
		TestGame.Frames(3);
		// The first down only places the highlight on Resume, so Action1 resumes.
		Press(pad, InputControlType.DPadDown);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(3);
		Assert.False(pause.enabled);
		Assert.Equal(1f, Time.timeScale);

		// Command toggles the pause: the first press stops time, and a second closes the menu and
		// restarts time.
		Press(pad, InputControlType.Command);
		TestGame.Frames(3);
		Assert.Equal(0f, Time.timeScale);
		Press(pad, InputControlType.Command);
		TestGame.Frames(3);
		Assert.False(pause.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Pause_ResetDevices_LeavesEachPlayerWithoutADevice_UntilItPressesAgain()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		UIPauseMenu pause = NewPauseMenu();
		MenuNavigationHandler navigation = pause.GetComponent<MenuNavigationHandler>();
		InputHandler_InControl handler = PlayerSingleton.Players[0].m_Player.GetComponent<InputHandler_InControl>();
		Graphic warning = Object.FindObjectOfType<HUDNoInputDevice>().GetComponentInChildren<Graphic>();
		Seconds(2f);
		Assert.False(warning.enabled);

		Press(pad, InputControlType.Command);
		TestGame.Frames(3);
		// The first down highlights Resume, and the second moves to Reset Devices.
		Press(pad, InputControlType.DPadDown);
		Press(pad, InputControlType.DPadDown);
		Assert.Equal("Reset Devices", navigation.CurrentSelection.name);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(3);
		Assert.False(pause.enabled);
		// After the reset the player's handler holds InputDevice.Null and the no-device warning
		// shows. An Action1 from the pad half a second later gives the device back and hides the
		// warning.
		Assert.Same(InputDevice.Null, handler.Device);
		Assert.True(warning.enabled);

		Seconds(0.5f);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(2);
		Assert.Same(pad, handler.Device);
		Assert.False(warning.enabled);
	}
	#endregion
	#region Stage clear
	private static void LoadScene(string name)
	{
		// Loads the Unity scene directly, without Briralio.SceneManager or its loading screen. The
		// stage clear then reads this as the current stage.
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);
		TestGame.Frames(1);
	}

	/// <summary>
	/// A stage's end screens: the stage clear overlay and the season calendar.
	/// </summary>
	private static void NewStageEndScreens()
	{
		GameObject clear = EngineLoop.NewPrefab("Stage Clear");
		TestGame.Set(clear.AddComponent<HUDStageClear>(), "uiGraphics", new Graphic[] { NewUI<Text>(clear, "Stage Clear") });
		Object.Instantiate(clear);

		GameObject calendar = EngineLoop.NewPrefab("Calendar");
		HUDCalendar hud = calendar.AddComponent<HUDCalendar>();
		TestGame.Set(hud, "seasonText", NewUI<Text>(calendar, "Season"));
		TestGame.Set(hud, "stageText", NewUI<Text>(calendar, "Stage"));
		TestGame.Set(hud, "seasonImage", NewUI<Image>(calendar, "Season Image"));
		TestGame.Set(hud, "bgImage", NewUI<Image>(calendar, "Background"));
		TestGame.Set(hud, "blurImage", NewUI<Image>(calendar, "Blur"));
		Object.Instantiate(calendar);
	}

	[Fact]
	public void StageClear_ShowsTheClear_ThenTheCalendarsNextSeason_ThenQueuesTheNextStage()
	{
		TestGame.Reset();
		TestGame.Boot();
		// From stage 2_2 the clear must show the next season on the calendar and queue
		// ClassicStage3_1.
		LoadScene("ClassicStage2_2");
		NewStageEndScreens();
		List<CalendarSwapEvent> swaps = Heard<CalendarSwapEvent>();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();

		EventManager.QueueGlobalEvent(new StageCompleteEvent(null));
		TestGame.Frames(2);
		Assert.True(Object.FindObjectOfType<HUDStageClear>().enabled);
		Assert.False(Object.FindObjectOfType<HUDCalendar>().enabled);

		// By 4.5 s the calendar shows Swing Town. 3 s later one CalendarSwapEvent changes it to
		// Autumn Falls and hides the clear. 6 s after that, the next stage is queued.
		Seconds(4.5f);
		Text[] calendarTexts = Object.FindObjectOfType<HUDCalendar>().GetComponentsInChildren<Text>();
		Assert.True(Object.FindObjectOfType<HUDCalendar>().enabled);
		Assert.Equal("Swing Town", calendarTexts[1].text);
		Assert.Empty(swaps);
		Seconds(3f);
		Assert.Single(swaps);
		Assert.False(Object.FindObjectOfType<HUDStageClear>().enabled);
		Assert.Contains("Autumn", calendarTexts[0].text);
		Assert.Equal("Autumn Falls", calendarTexts[1].text);
		Assert.Empty(sceneQueries);

		Seconds(6f);
		Assert.Equal(SceneID.ClassicStage3_1, Assert.Single(sceneQueries).TargetSceneID);
	}

	[Fact]
	public void StageClear_AfterTheLastStage_CompletesTheGameAndGoesToTheScoreTally()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(0)[0];
		// The final Classic stage. Clearing it must raise GameCompleteEvent, mark a player as
		// having cleared the game, and queue the score tally instead of a stage.
		LoadScene("ClassicStage4_2");
		NewStageEndScreens();
		List<GameCompleteEvent> completed = Heard<GameCompleteEvent>();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();

		EventManager.QueueGlobalEvent(new StageCompleteEvent(null));
		Seconds(20f);

		Assert.Single(completed);
		Assert.True(PlayerSingleton.HasPlayerClearedGame());
		Assert.Equal(SceneID.ScoreTally, Assert.Single(sceneQueries).TargetSceneID);
	}
	#endregion

	#region Score tally
	/// <summary>
	/// The score tally scene's screen: two player slots with their input handlers and texts.
	/// </summary>
	private static HUDScores NewScoreTally()
	{
		GameObject go = EngineLoop.NewPrefab("Scores");
		HUDScores scores = go.AddComponent<HUDScores>();
		// Two slots as in the player select. Slot 0 is read as player 0's.
		var refs = new HUDScores.PlayerReferences[2];
		for (int i = 0; i < refs.Length; i++)
		{
			GameObject slot = TestGame.NewChild(go, "Slot " + i);
			refs[i] = new HUDScores.PlayerReferences
			{
				inputHandler = slot.AddComponent<InputHandler_InControl>(),
				playerGraphic = NewUI<Image>(slot, "Graphic"),
				labelsText = NewUI<Text>(slot, "Labels"),
				valuesText = NewUI<Text>(slot, "Values"),
				initialsText = NewUI<Text>(slot, "Initials"),
				highscoreText = NewUI<Text>(slot, "Highscore"),
			};
		}
		TestGame.Set(scores, "playerRefs", refs);
		TestGame.Set(scores, "playerGraphics", NewCharacterPrefabs());
		// One complete-game sprite per character, matching the three character templates.
		TestGame.Set(scores, "playerCompleteGraphics", new Sprite[] { new Sprite(), new Sprite(), new Sprite() });
		TestGame.Set(scores, "graphics", new Graphic[0]);
		TestGame.Set(scores, "completeGO", TestGame.NewChild(go, "Complete"));
		TestGame.Set(scores, "gameOverGO", TestGame.NewChild(go, "Game Over"));
		return Object.Instantiate(scores);
	}

	/// <summary>
	/// A Classic game that ended with one player's stats, flagged a high score at game over.
	/// </summary>
	private static InputDevice EndGame(int kills, int deaths, int stages)
	{
		InputDevice pad = EnterStage(0)[0];
		// Player 0's record gets fixed kills, deaths and stages. The game over queued next ends
		// the game with them.
		PlayerSingleton.Players[0].stats.kills = kills;
		PlayerSingleton.Players[0].stats.deaths = deaths;
		PlayerSingleton.Players[0].stats.stagesCleared = stages;
		EventManager.QueueGlobalEvent(new GameOverEvent(null));
		TestGame.Frames(2);
		return pad;
	}

	[Fact]
	public void ScoreTally_CountsUpScoresTakesInitialsSavesTheLeaderboard_ThenGoesToTitle()
	{
		TestGame.Reset();
		InputDevice pad = EndGame(5, 2, 3);
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		HUDScores scores = NewScoreTally();
		// playerRefs is private, so reflection reads slot 0 from the live clone.
		HUDScores.PlayerReferences slot = ((HUDScores.PlayerReferences[])typeof(HUDScores).GetField("playerRefs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scores))[0];

		Seconds(1.5f);
		// After 1.5 s the values read kills 5, deaths 2, stages 3, a separator, then the total
		// 317, with the high score and initials shown.
		Assert.Equal("5\n2\n3\n---\n317", slot.valuesText.text);
		Assert.True(slot.highscoreText.enabled);
		Assert.True(slot.initialsText.enabled);

		// The leaderboard file is found anywhere under persistentDataPath and deleted. Its
		// presence after the initials are entered proves a fresh save.
		string[] saved = System.IO.Directory.GetFiles(Application.persistentDataPath, "Classic Leaderboard.xml", System.IO.SearchOption.AllDirectories);
		System.IO.File.Delete(Assert.Single(saved));

		// Up, confirm, down, confirm, confirm enters three initials, read back as B 9 A.
		Press(pad, InputControlType.DPadUp);
		Press(pad, InputControlType.Action1);
		Press(pad, InputControlType.DPadDown);
		Press(pad, InputControlType.Action1);
		Press(pad, InputControlType.Action1);
		TestGame.Frames(2);

		Assert.Equal("B 9 A", slot.GetInitialsString());
		Assert.Contains("B 9 A", LeaderboardManager.GetScoresString(GameMode.Classic));
		Assert.True(System.IO.File.Exists(saved[0]));
		Assert.Empty(sceneQueries);
		// The title is queued only 4.5 s after the entry.
		Seconds(4.5f);
		Assert.Equal(SceneID.Title, Assert.Single(sceneQueries).TargetSceneID);
	}

	[Fact]
	public void ScoreTally_TakesInitialsOnlyOnceTheTallyHasCountedUp()
	{
		TestGame.Reset();
		// 120 kills makes the count-up long: the initials stay hidden at 2 s and appear by 3.5 s.
		EndGame(120, 0, 0);
		HUDScores scores = NewScoreTally();
		HUDScores.PlayerReferences slot = ((HUDScores.PlayerReferences[])typeof(HUDScores).GetField("playerRefs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scores))[0];

		Seconds(2f);
		Assert.False(slot.initialsText.enabled);
		Seconds(1.5f);
		Assert.True(slot.initialsText.enabled);
	}
	#endregion
	#region Console
	private static bool ConsoleShows(string line)
	{
		// Checks every Text under the console, including its log output, for the substring.
		foreach (Text text in Singleton<Briralio.Console>.instance.GetComponentsInChildren<Text>())
		{
			if (text.text.Contains(line))
				return true;
		}
		return false;
	}

	[Fact]
	public void Console_BackQuoteOpensItWithTimePausedAndTheCursorFree_ShowsLoggedLines_AndExitOrBackQuoteCloseIt()
	{
		TestGame.Reset();
		TestGame.Boot();
		Briralio.Console console = Singleton<Briralio.Console>.instance;
		// ActivateGO is the console's visible panel, inactive until the console opens.
		Assert.False(console.ActivateGO.activeSelf);

		PressKey(KeyCode.BackQuote);
		TestGame.Frames(2);
		Assert.True(Briralio.Console.IsOpen);
		Assert.True(console.ActivateGO.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// Opening also unlocks and shows the cursor.
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.True(Cursor.visible);

		// A line logged through CUDLR must appear in the open console a frame later.
		CUDLR.Console.Log("a line for the console");
		TestGame.Frames(1);
		Assert.True(ConsoleShows("a line for the console"));

		// Escape on an empty line types exit, which closes the console when submitted.
		PressKey(KeyCode.Escape);
		Assert.Equal("exit", console.ActivateGO.GetComponentInChildren<InputField>().text);
		console.OnSubmit();
		TestGame.Frames(2);
		Assert.False(Briralio.Console.IsOpen);
		Assert.False(console.ActivateGO.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		PressKey(KeyCode.BackQuote);
		Assert.True(Briralio.Console.IsOpen);
		PressKey(KeyCode.BackQuote);
		Assert.False(Briralio.Console.IsOpen);
	}

	[Fact]
	public void FpsCommand_ShowsTheCounterWithTheMeasuredRate()
	{
		TestGame.Reset();
		TestGame.Boot();
		GameObject go = EngineLoop.NewPrefab("FPS");
		HUDFps fps = go.AddComponent<HUDFps>();
		fps.averageFPSText = NewUI<Text>(go, "Average");
		// The private nested FPSColor type is made through reflection. An empty array gives the
		// counter no colour bands.
		TestGame.Set(fps, "coloring", System.Array.CreateInstance(typeof(HUDFps).GetNestedType("FPSColor", System.Reflection.BindingFlags.NonPublic), 0));
		Text average = Object.Instantiate(fps).averageFPSText;
		TestGame.Frames(2);
		Assert.False(average.enabled);

		CUDLR.Console.Run("fps");
		// After 1.5 s of measuring, the shown average must be 59 or 60.
		Seconds(1.5f);

		Assert.True(average.enabled);
		Assert.InRange(int.Parse(average.text), 59, 60);
	}

	[Fact]
	public void FpsCounter_WithoutItsAverageLabel_SaysSoAndStaysOff_EvenAfterTheFpsCommand()
	{
		TestGame.Reset();
		TestGame.Boot();
		// No averageFPSText is set. The counter must log the missing Text and stay disabled, even
		// after the fps command, with no exception logged.
		HUDFps fps = Object.Instantiate(EngineLoop.NewPrefab("FPS").AddComponent<HUDFps>());
		TestGame.Frames(2);

		CUDLR.Console.Run("fps");
		TestGame.Frames(2);

		Assert.Contains("UtilityFramesPerSecond needs a Text component!", TestGame.Log);
		Assert.False(fps.enabled);
		Assert.DoesNotContain("Exception", TestGame.Log);
	}

	[Fact]
	public void DebugRecordsCommand_ShowsEachPlayersRecordsPanel()
	{
		TestGame.Reset();
		EnterStage(0, 1);
		// Player 1's kills are set so one panel must read Kills 7. Both panels stay off until the
		// command.
		PlayerSingleton.Players[1].stats.kills = 7;
		HUDDebugRecords[] panels = Object.FindObjectsOfType<HUDDebugRecords>();
		Assert.Equal(2, panels.Length);
		Assert.All(panels, p => Assert.False(p.enabled));

		CUDLR.Console.Run("debug records");
		TestGame.Frames(1);

		Assert.All(panels, p => Assert.True(p.enabled && p.GetComponentInChildren<Text>().enabled));
		Assert.Contains(panels, p => p.GetComponentInChildren<Text>().text.Contains("Kills 7"));
	}
	#endregion

	#region Camera and atmosphere
	/// <summary>
	/// The stage camera: tracking, the horizontal view lock, the shake, and the light manager.
	/// </summary>
	private static GameObject NewStageCameraPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Main Camera");
		// The MainCamera tag lets Camera.main find it. Orthographic size 3 is the base the view
		// lock starts from.
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographicSize = 3f;
		go.AddComponent<Rigidbody2D>();
		CameraTrackHandler tracking = go.AddComponent<CameraTrackHandler>();
		go.AddComponent<HorizontalFOVLock>();
		// GameCamera's tracking field points at the handler on the same object.
		TestGame.Set(go.AddComponent<GameCamera>(), "tracking", tracking);
		go.AddComponent<LightManager>();
		return go;
	}

	[Fact]
	public void Camera_FollowsThePlayersForward_AndKeepsTheViewWidthOnANarrowerScreen()
	{
		TestGame.Reset();
		InputDevice pad = EnterStage(NewStageCameraPrefab(), 0)[0];
		Camera camera = GameCamera.m_Camera;
		Seconds(2f);
		float startX = camera.transform.position.x;

		pad.SetControl(InputControlType.LeftStickRight, true);
		Seconds(2f);
		pad.SetControl(InputControlType.LeftStickRight, false);
		Seconds(2f);
		// Two seconds of walking right must carry the camera more than one unit, with the size
		// still 3.
		Assert.True(camera.transform.position.x > startX + 1f);
		Assert.Equal(3f, camera.orthographicSize, 3);

		// A 4:3 screen. The test expects the size raised from 3 to 4 to keep the view width, with
		// the 1 unit gained reported as YPosAddOn.
		Screen.SetResolution(1440, 1080, false);
		TestGame.Frames(1);
		Assert.Equal(4f, camera.orthographicSize, 3);
		Assert.Equal(1f, camera.GetComponent<HorizontalFOVLock>().YPosAddOn, 3);
	}

	[Fact]
	public void Light_FadesInFromBlackWhenAStageIsReady()
	{
		TestGame.Reset();
		TestGame.Boot(NewStageCameraPrefab());

		// Two frames after StageReadyEvent the ambient red is under 0.1. Three seconds later it is
		// over 0.9, and the camera background matches the ambient light.
		EventManager.QueueGlobalEvent(new StageReadyEvent(null));
		TestGame.Frames(2);
		float early = RenderSettings.ambientLight.r;
		Seconds(3f);

		Assert.True(early < 0.1f);
		Assert.True(RenderSettings.ambientLight.r > 0.9f);
		Assert.Equal(RenderSettings.ambientLight, Camera.main.backgroundColor);
	}

	[Fact]
	public void Light_FadesToAnAffectorsColour_AndBackWhenItEnds()
	{
		TestGame.Reset();
		TestGame.Boot(NewStageCameraPrefab());
		// Any object can identify the affector, and the end event must carry the same one.
		object affector = new object();

		// Red fades in over 3 s, and the end event fades back until green is high again.
		EventManager.QueueGlobalEvent(new AmbientAffectorBeginEvent(affector, Color.red));
		Seconds(3f);
		Assert.True(RenderSettings.ambientLight.r > 0.9f && RenderSettings.ambientLight.g < 0.1f);

		EventManager.QueueGlobalEvent(new AmbientAffectorEndEvent(affector));
		Seconds(3f);
		Assert.True(RenderSettings.ambientLight.g > 0.9f);
	}

	[Fact]
	public void JukeboxEffect_ReleasesItsMaterialCopy_WhenDestroyed()
	{
		TestGame.Reset();
		GameObject prefab = EngineLoop.NewPrefab("Jukebox");
		TestGame.Set(prefab.AddComponent<JukeboxEffect>(), "spriteRenderer", NewUI<SpriteRenderer>(prefab, "Graphic"));
		GameObject jukebox = Object.Instantiate(prefab);
		TestGame.Frames(2);
		// The renderer's material instance is read after the jukebox starts. Once the jukebox is
		// destroyed, Unity's == null must report that instance destroyed too.
		Material material = jukebox.GetComponentInChildren<SpriteRenderer>().material;

		Object.Destroy(jukebox);
		TestGame.Frames(2);

		Assert.True(material == null);
	}

	[Fact]
	public void Lightning_AnswersItsIdEvent_AndACameraShakeShakesTheCameraAndSwingsTheLanterns()
	{
		TestGame.Reset();
		TestGame.Boot(NewStageCameraPrefab());
		GameObject scenery = EngineLoop.NewPrefab("Scenery");
		Animator lightningAnimator = scenery.AddComponent<Animator>();
		LightningHandler lightning = scenery.AddComponent<LightningHandler>();
		TestGame.Set(lightning, "id", "STORM");
		TestGame.Set(lightning, "animator", lightningAnimator);
		TestGame.Set(lightning, "animationTrigger", "Flash");
		GameObject lanternGo = TestGame.NewChild(scenery, "Lantern");
		Animator lanternAnimator = lanternGo.AddComponent<Animator>();
		LanternSwing lantern = lanternGo.AddComponent<LanternSwing>();
		TestGame.Set(lantern, "animator", lanternAnimator);
		TestGame.Set(lantern, "spriteRenderer", lanternGo.AddComponent<SpriteRenderer>());
		// The lantern starts disabled, and the camera shake must enable it and give it a positive
		// Speed.
		lantern.enabled = false;
		// The animators are fetched again from the clone, because the variables pointed at the
		// template's.
		scenery = Object.Instantiate(scenery);
		lightningAnimator = scenery.GetComponent<Animator>();
		lanternAnimator = scenery.transform.GetChild(0).GetComponent<Animator>();
		TestGame.Frames(2);

		// An IdEvent with another id must leave Flash unset, while STORM must set it.
		EventManager.QueueGlobalEvent(new IdEvent(null, "ELSEWHERE"));
		TestGame.Frames(2);
		Assert.False(lightningAnimator.GetBool("Flash"));
		EventManager.QueueGlobalEvent(new IdEvent(null, "STORM"));
		TestGame.Frames(2);
		Assert.True(lightningAnimator.GetBool("Flash"));

		Vector3 cameraStart = GameCamera.m_Camera.transform.position;
		var cameraPositions = new List<Vector3>();
		// Within ten frames the camera must leave its start. A second later it must be back
		// exactly at the start.
		EventManager.QueueGlobalEvent(new CameraShakeEvent(null, Vector2.zero, 0.3f, 0.5f));
		for (int i = 0; i < 10; i++)
		{
			TestGame.Frames(1);
			cameraPositions.Add(GameCamera.m_Camera.transform.position);
		}
		Assert.Contains(cameraPositions, p => p != cameraStart);
		Assert.True(scenery.transform.GetChild(0).GetComponent<LanternSwing>().enabled);
		Assert.True(lanternAnimator.GetFloat("Speed") > 0f);
		Seconds(1f);
		Assert.Equal(cameraStart, GameCamera.m_Camera.transform.position);
	}
	#endregion
}
