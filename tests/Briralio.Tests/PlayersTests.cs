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
		var heard = new List<T>();
		EventManager.AddGlobalListener<T>(e => heard.Add(e));
		return heard;
	}

	private static InputDevice AttachPad(string name = "Pad")
	{
		var pad = new InputDevice(name);
		InControl.InputManager.AttachDevice(pad);
		return pad;
	}

	/// <summary>
	/// Presses and releases a control, a frame each.
	/// </summary>
	private static void Press(InputDevice device, InputControlType control)
	{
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
		TestGame.Frames(Mathf.CeilToInt(seconds * 60f));
	}

	private static T NewUI<T>(GameObject parent, string name) where T : Component
	{
		return TestGame.NewChild(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// A character prefab: graphic child, body, collider, avatar, its input handler and the player.
	/// </summary>
	private static Player NewPlayerPrefab(string name)
	{
		GameObject go = EngineLoop.NewPrefab(name);
		go.tag = "Player";
		SpriteRenderer graphic = NewUI<SpriteRenderer>(go, "Graphic");
		graphic.sprite = new Sprite();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>();
		Avatar avatar = go.AddComponent<Avatar>();
		TestGame.Set(avatar, "spriteRenderer", graphic);
		go.AddComponent<InputHandler_InControl>();
		Player player = go.AddComponent<Player>();
		TestGame.Set(player, "playerName", name);
		TestGame.Set(player, "health", 100);
		TestGame.Set(player, "attackSet", NewAttackSet());
		return player;
	}

	/// <summary>
	/// One normal attack, and a plain attack for each special kind.
	/// </summary>
	private static AttackSet NewAttackSet()
	{
		var data = new AttackSetData();
		var jab = new AttackDataEntry();
		TestGame.Set(jab, "entry", NewAttackData());
		data.Attacks.Add(jab);
		foreach (string kind in new[] { "powerAttack", "jumpAttack", "groundPoundAttack", "slideAttack", "lungeAttack", "swiftKickAttack", "heftableHurl" })
			TestGame.Set(data, kind, NewAttackData());
		AttackSet set = ScriptableObject.CreateInstance<AttackSet>();
		TestGame.Set(set, "attackSetData", data);
		return set;
	}

	private static AttackData NewAttackData()
	{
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
		TestGame.Set(select, "playerSetups", setups);
		TestGame.Set(select, "modeText", NewUI<Text>(go, "Mode"));
		TestGame.Set(select, "exitText", NewUI<Text>(go, "Exit"));
		TestGame.Set(select, "countdownText", NewUI<Text>(go, "Countdown"));
		TestGame.Set(select, "playerPrefabs", NewCharacterPrefabs());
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

		Press(pad, InputControlType.Action1);
		Assert.Equal(1, PlayerManager.LocalPlayerCount);
		Assert.Equal(5, PlayerManager.Continues);
		Assert.Equal("Grey", select.PlayerSetups[0].playerChoiceNameText.text);

		var names = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			Press(pad, InputControlType.DPadRight);
			names.Add(select.PlayerSetups[0].playerChoiceNameText.text);
		}
		Assert.Equal(new[] { "Cheeks", "Red", "Grey" }, names);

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
	public void PlayerSelect_WithNobodyJoined_TheLeaveQueryReturnsToTitle()
	{
		TestGame.Reset();
		TestGame.Boot();
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		NewPlayerSelect();
		TestGame.Frames(1);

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
		GameManager.SetGameMode(mode);
		List<QuerySceneChangeEvent> sceneQueries = Heard<QuerySceneChangeEvent>();
		NewPlayerSelect();
		InputDevice[] pads = { AttachPad("Pad 1"), AttachPad("Pad 2") };
		TestGame.Frames(1);

		Press(pads[0], InputControlType.Action1);
		Seconds(0.2f);
		Press(pads[0], InputControlType.Action1);
		Seconds(4f);
		if (players == 2)
		{
			// Duel does not start with one player.
			Assert.Empty(sceneQueries);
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
	/// The persistent scene manager with its loading canvas prefab (a fading image and an audio
	/// listener).
	/// </summary>
	private static GameObject NewSceneManagerPrefab()
	{
		GameObject canvas = EngineLoop.NewPrefab("Loading Canvas");
		HUDLoadingCanvas loading = canvas.AddComponent<HUDLoadingCanvas>();
		TestGame.Set(loading, "graphics", new Graphic[] { NewUI<Image>(canvas, "Fade") });
		TestGame.Set(loading, "audioListener", canvas.AddComponent<AudioListener>());

		GameObject go = EngineLoop.NewPrefab("Scene Manager");
		TestGame.Set(go.AddComponent<Briralio.SceneManager>(), "loadingCanvasPrefab", loading);
		return go;
	}

	/// <summary>
	/// Runs frames until the scene change ends, returning the active scenes seen on the way.
	/// </summary>
	private static List<string> RunSceneChange(out float lowestTimeScale)
	{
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
		TestGame.Boot(NewSceneManagerPrefab());
		List<StageReadyEvent> ready = Heard<StageReadyEvent>();
		List<SceneChangeEndEvent> ended = Heard<SceneChangeEndEvent>();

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
		TestGame.Boot(NewSceneManagerPrefab());

		CUDLR.Console.Run("scene Nowhere");
		TestGame.Frames(2);
		Assert.False(Briralio.SceneManager.IsLoading);
		Assert.Contains("Nowhere is not a valid SceneID", TestGame.Log);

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
		TestGame.Set(go.AddComponent<PlayerManager>(), "playerPrefab", NewCharacterPrefabs());
		return go;
	}

	private static HUDHealth_Player NewPlayerHealthPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Player Health");
		HUDHealth_Player hud = go.AddComponent<HUDHealth_Player>();
		Image fill = NewUI<Image>(go, "Fill");
		TestGame.Set(hud, "fillImage", fill);
		TestGame.Set(hud, "graphics", new Graphic[] { fill });
		TestGame.Set(hud, "nameText", NewUI<Text>(go, "Name"));
		TestGame.Set(hud, "livesText", NewUI<Text>(go, "Lives"));
		return hud;
	}

	private static UIPlayerSelect_GameScene NewDropInPanelPrefab()
	{
		GameObject go = EngineLoop.NewPrefab("Drop In");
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
		TestGame.Set(hudSetup, "healthHudLeft", NewPlayerHealthPrefab());
		TestGame.Set(hudSetup, "healthHudRight", NewPlayerHealthPrefab());

		GameObject special = EngineLoop.NewPrefab("Special");
		HUDSpecial specialHud = special.AddComponent<HUDSpecial>();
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
	/// A booted game in a stage: the HUD and the player manager, which creates a character for
	/// each player that joined (one per pad, as the player select leaves them).
	/// </summary>
	private static InputDevice[] EnterStage(params int[] choices)
	{
		TestGame.Boot();
		var pads = new InputDevice[choices.Length];
		for (int i = 0; i < choices.Length; i++)
		{
			pads[i] = AttachPad("Pad " + (i + 1));
			PlayerSingleton.CreatePlayerInfo(i, choices[i], pads[i]);
		}
		TestGame.Frames(1);
		Object.Instantiate(NewHUDSetupPrefab());
		Object.Instantiate(NewPlayerManagerPrefab());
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

		player.SetStats(1, 0.25f, 3);
		TestGame.Frames(1);
		Assert.Equal(0.25f, fill.fillAmount, 2);
		Assert.All(points, p => Assert.Equal(Color.white, p.color));
		player.SetStats(1, 0.25f, 0);
		TestGame.Frames(1);
		Assert.All(points, p => Assert.NotEqual(Color.white, p.color));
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
		System.Action<string> hear = a => { if (!heard.Contains(a)) heard.Add(a); };
		player.OnSprinting += (s, e) => { if (e.Value) hear("sprint"); };
		player.OnRoll += (s, e) => hear("roll");
		player.OnJump += (s, e) => hear("jump");
		player.OnAttack += (s, e) => hear("attack");

		float startX = player.transform.position.x;
		pad.SetControl(InputControlType.LeftStickRight, true);
		Seconds(0.5f);
		pad.SetControl(InputControlType.LeftStickRight, false);
		Seconds(0.5f);
		Assert.True(player.transform.position.x > startX + 0.5f);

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
	#endregion
}
