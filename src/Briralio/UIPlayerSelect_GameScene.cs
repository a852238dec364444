/*
 * Runs a join prompt for one player slot. It sits inactive until a PlayerInfoAddedEvent arrives
 * for its playerId, then binds that player's input device and shows a portrait. With that device
 * the player cycles characters with up and down, confirms to create the player, or cancels. Update
 * closes the prompt once the player exists or the device is gone. It also cancels the join when
 * the DURATION countdown runs out or no continues remain. Every close goes through OnDisable,
 * which queues a game-over check, and detaching the bound device cancels a pending join.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
using System;

namespace Briralio {
public class UIPlayerSelect_GameScene : MonoBehaviour {
	/// <summary>
	/// Scales deltaTime for the shine ping-pong, so one sweep from 0 to 1 takes about 0.1 seconds.
	/// </summary>
	private const float PING_PONG_MULTIPLIER = 10f;
	/// <summary>
	/// Seconds before an unanswered join is cancelled; OnEnable restarts the count.
	/// </summary>
	private const float DURATION = 10f;

	private SpriteTypeDictionaryDatabase iconDatabase;

	/// <summary>
	/// choice indexes both this array and PlayerColors, so it has to stay within 0 to 3.
	/// </summary>
	private static readonly SpriteType[] spriteTypeLookup = new SpriteType[] {
			SpriteType.Grey,
			SpriteType.Cheeks,
			SpriteType.Red,
			SpriteType.Chuckles
		};

	[SerializeField] private Graphic[] graphics;
	[SerializeField] private GameObject activateGO;

	[Space]
	[SerializeField] private Image portraitImage;
	[SerializeField] private Image portraitBGImage;
	[SerializeField] private Graphic[] shineGraphics;
	private Color highlightColor = new Color (1f, 0.5f, 0.25f, 1f);

	private float timer = DURATION;
	private float colorPingPong;
	private int pingPongDirection = 1;

	private int playerId;
	private int choice;

	private Color defaultTextColor;
	private InputDevice inputDevice;

	private void Awake () {
		// The object is deactivated at once, but the global listener added next still reaches it,
		// and that is how HandleOnPlayerInfoAdded wakes it.
		Activate (false);
		InControl.InputManager.OnDeviceDetached += InputManager_OnDeviceDetached;
		EventManager.AddGlobalListener<PlayerInfoAddedEvent> (HandleOnPlayerInfoAdded);
	}

	private void OnDestroy () {
		InControl.InputManager.OnDeviceDetached -= InputManager_OnDeviceDetached;
		EventManager.RemoveGlobalListener<PlayerInfoAddedEvent> (HandleOnPlayerInfoAdded);
	}

	private void OnEnable () {
		timer     = DURATION;
		// ToggleChoice in HandleOnPlayerInfoAdded overwrites this with the stored choice right
		// after activation.
		choice    = PlayerSingleton.GetFirstFreeChoice (playerId);

		activateGO.SetActive (true);
		SetGraphicsVisible (true);

		SubscribeInputEvents (true);
	}

	private void OnDisable () {
		activateGO.SetActive (false);
		SetGraphicsVisible (false);

		SubscribeInputEvents (false);
		// Every close, whether by timeout, cancel or a finished join, asks for the game-over state
		// to be checked again.
		CheckGameOver ();
	}

	private void Activate (bool value) {
		gameObject.SetActive (value);
		enabled = value;
	}

	private void CheckGameOver () {
		EventManager.QueueGlobalEvent (new GameOverCheckEvent (this, 0f));
	}

	private void SubscribeInputEvents (bool value) {
	}

	private void Update () {
		PlayerInfo playerInfo = PlayerSingleton.GetPlayerInfoOfID (playerId);

		// If the player already exists or the device is lost, the prompt closes without
		// CancelJoin, so the PlayerInfo is kept.
		if ((playerInfo != null && playerInfo.m_Player) || inputDevice == null || inputDevice == InputDevice.Null) {
			Activate (false);
			return;
		}

		HandleInput ();
		UpdateColorPingPong (PING_PONG_MULTIPLIER * Time.deltaTime);
		timer -= Time.deltaTime;

		// A timeout or running out of continues goes through CancelJoin, which removes the
		// PlayerInfo.
		if (timer <= 0f || Continues <= 0) {
			CancelJoin ();
			Activate (false);
		}
	}

	private void SetGraphicsVisible (bool value) {
		for (int i = 0; i < graphics.Length; i++) {
			graphics[i].enabled = value;
		}
	}

	public void SetTargetActor (int id) {
		PlayerInfo playerInfo = PlayerSingleton.GetPlayerInfoOfID (id);
		if (playerInfo != null) {
			inputDevice = playerInfo.inputDevice;
		}
		playerId = id;
	}

	private void UpdateColorPingPong (float deltaTime) {
		// With direction 1, value 0.95 and a step of 0.1, the value clamps to 1, which equals
		// Max(1, 0), so the direction flips to -1. Moving down, it flips again on reaching 0.
		colorPingPong = Mathf.Clamp01 (colorPingPong + (pingPongDirection * deltaTime));
		if (Mathf.Approximately (colorPingPong, Mathf.Max (pingPongDirection, 0))) {
			pingPongDirection *= -1;
		}

		for (int i = 0; i < shineGraphics.Length; i++) {
			// The colour swings between highlightColor and twice its value.
			shineGraphics[i].color = Color.Lerp (highlightColor, highlightColor * 2f, colorPingPong);
		}
	}

	private void AnimateNewChoice () {
		iTween.Stop (portraitBGImage.gameObject);
		portraitBGImage.transform.localScale = Vector3.one;
		iTween.PunchScale (portraitBGImage.gameObject, Vector3.one * 1.1f, 1f);
	}

	private void HandleInput () {
		// In arcade mode the null-device check is skipped.
		if (!InputManager.IsInArcade) {
			if (inputDevice == null || inputDevice == InputDevice.Null) {
				return;
			}
		}

		// Only one action runs per frame, and up has priority over down, confirm and cancel.
		if (inputDevice.HasUpInput ()) {
			ToggleChoice (1);
		}
		else if (inputDevice.HasDownInput ()) {
			ToggleChoice (-1);
		}
		else if (inputDevice.HasConfirmInput ()) {
			Singleton<PlayerManager>.instance.CreatePlayerFor (playerId);
		}
		else if (inputDevice.HasCancelInput ()) {
			CancelJoin ();
		}
	}

	private void HandleOnPlayerInfoAdded (PlayerInfoAddedEvent e) {
		if (e.m_ID != playerId) {
			return;
		}

		SetTargetActor (e.m_ID);
		Activate (true);
		// Passing 0 reads back the stored choice and applies its colour and portrait.
		ToggleChoice (0);
	}

	private void InputManager_OnDeviceDetached (InputDevice obj) {
		PlayerInfo playerInfo = PlayerSingleton.GetPlayerInfoOfID (playerId);
		
		// Once the player exists, losing the device no longer cancels anything here.
		if (playerInfo != null && playerInfo.m_Player) {
			return;
		}

		if (inputDevice == obj) {
			// Set to Null first, which is the same state Update treats as a lost device.
			inputDevice = InputDevice.Null;
			CancelJoin ();
			Activate (false);
		}
	}

	private void InputHandler_OnUp (object sender, EventArgs e) {
		// Input is ignored while time is stopped.
		if (Time.timeScale <= 0f) {
			return;
		}

		ToggleChoice (1);
		AnimateNewChoice ();
	}

	private void InputHandler_OnDown (object sender, EventArgs e) {
		if (Time.timeScale <= 0f) {
			return;
		}

		ToggleChoice (-1);
		AnimateNewChoice ();
	}

	private void InputHandler_OnConfirm (object sender, EventArgs e) {
		if (Time.timeScale <= 0f) {
			return;
		}

		// A negative choice is treated as backing out of the join.
		if (choice >= 0) {
			PlayConfirmSound ();
		}
		else {
			CancelJoin ();
		}

		Activate (false);
	}

	private void ToggleChoice (int input) {
		PlayerSingleton.IncrementPlayerChoiceId (playerId, input);
		// choice is read back from the PlayerInfo after the increment, so this expects a
		// PlayerInfo to exist for playerId.
		choice = PlayerSingleton.GetPlayerInfoOfID (playerId).playerChoiceId;

		portraitBGImage.color = PlayerSingleton.PlayerColors[choice];
		portraitImage.sprite  = IconDatabase.GetElementAt (spriteTypeLookup[choice]);
	}

	private void CancelJoin () {
		PlayerSingleton.RemovePlayer (playerId);
		PlayCancelSound ();
		Activate (false);
	}

	private void PlayConfirmSound () {
		ServiceLocator<SFXProvider>.GetService ().EnqueueSound (SoundType.MenuConfirm, 1f, 1f);
	}

	private void PlayCancelSound () {
		ServiceLocator<SFXProvider>.GetService ().EnqueueSound (SoundType.MenuCancel, 1f, 1f);
	}

	private GameMode m_GameMode {
		get {
			return GameManager.m_GameMode;
		}
	}

	private int Continues {
		get {
			return PlayerSingleton.Continues;
		}
	}
	private SpriteTypeDictionaryDatabase IconDatabase {
		get {
			// Loaded once from the Resources path "Sprites" and then cached in iconDatabase.
			if (!iconDatabase) {
				iconDatabase = Resources.Load<SpriteTypeDictionaryDatabase> ("Sprites");
			}
			return iconDatabase;
		}
	}
}
}
