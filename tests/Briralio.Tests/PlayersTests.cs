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
		return player;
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
	#endregion
}
