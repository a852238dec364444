/*
 * Runs the player-select menu: devices join into a fixed set of UI slots, each joined player
 * cycles through character choices and confirms, and a countdown starts the game once every local
 * player is ready. Each frame, Update animates the arrows and then, unless time is paused, runs
 * one of two states: Normal, which handles joining and the ready countdown, or LeaveQuery, which
 * asks whether to go back to the title screen. Confirm, cancel, left and right presses come in as
 * events from each slot's input handler, which are subscribed in Start and removed in OnDestroy.
 * The shared state is the slot array, where playerId -1 marks an empty slot, the readyPlayers set
 * of input handlers, and ignoreJoinLookup, which Normal-state frames clear after the join and
 * ready checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;
using InControl;

namespace Briralio
{
	public class UIPlayerSelect_MenuScene : MonoBehaviour
	{
		private enum PlayerSelectState
		{
			Normal,
			LeaveQuery
		}

		/// <summary>
		/// One selection slot on screen, with its input handler, its widgets and its animation
		/// state. A playerId of -1 means no player holds the slot.
		/// </summary>
		[Serializable]
		public class PlayerSetup
		{
			public enum PlayerSetupState
			{
				Empty,
				Idle,
				Ready
			}

			public PlayerSetupState state;
			
			public int playerId = -1;
		
			[Space]
			
			public InputHandler_InControl inputHandler;
		
			[Space]
			
			public Image playerChoiceDisplay;
			
			public Image maskImage;

			[SerializeField]
			private Text playerDeviceText;

			/// <summary>
			/// Returns the text currently shown in the device label.
			/// </summary>
			public string PlayerDeviceString {
				get {
					return playerDeviceText.text;
				}
			}
		
			/// <summary>
			/// Unscaled time before which IsReadyForInput is false. SetInputDelay sets it a short
			/// delay into the future so that one press cannot trigger two actions.
			/// </summary>
			public float inputDelayTimer;

			[Space]
			
			public Transform playerParent;
		
			[Space]
		
			public Text playerChoiceNameText;

			public Text playerChoiceInfoLabelsText;
		
			public Text playerChoiceInfoValuesText;

			public Text playerChoiceQuoteText;

			public Text rightArrow;
			public Text leftArrow;

			/// <summary>
			/// World position of the character image at rest, captured once by
			/// UpdateDefaultPlayerImagePos; the slide-in animation rises to it.
			/// </summary>
			private Vector3 defaultPlayerImagePosition;

			/// <summary>
			/// Time.time of the last choice change; UpdatePlayerImagePos measures the slide from
			/// it.
			/// </summary>
			private float lastChangeTime;
			private const float BOUNCE = 1.5f;
			private const float SPEED = 5.0f;

			/// <summary>
			/// Sets the label text and colour and enables the label, which ResetPlayerDisplay and
			/// the create methods rely on to show the slot's caption.
			/// </summary>
			public void UpdateDeviceText (string s, Color color)
			{
				playerDeviceText.text = s;
				playerDeviceText.color = color;
				playerDeviceText.enabled = true;
			}
			
			/// <summary>
			/// Changes only the colour and leaves the text as it is; Update uses it to flash the
			/// "Waiting for input" caption of empty slots.
			/// </summary>
			public void UpdateDeviceText(Color color)
			{
				playerDeviceText.color = color;
			}

			/// <summary>
			/// Ready turns the label green and hides the mask and both arrows, and Idle reverses
			/// that. Empty clears the id and device but leaves the widgets alone, so RemovePlayer
			/// follows it with ResetPlayerDisplay.
			/// </summary>
			public void SetState(PlayerSetupState state)
			{
				switch (state)
				{
					case PlayerSetupState.Ready:
						playerDeviceText.color = selectedColor;
						maskImage.enabled = false;
						rightArrow.enabled = false;
						leftArrow.enabled = false;
						break;
					case PlayerSetupState.Empty:
						playerId = -1;
						inputHandler.SetInputDevice(null);
						break;
					case PlayerSetupState.Idle:
						playerDeviceText.color = Color.white;
						maskImage.enabled = true;
						rightArrow.enabled = true;
						leftArrow.enabled = true;
						break;
				}
			}
			
			public void UpdateChangeTime()
			{
				lastChangeTime = Time.time;
			}

			/// <summary>
			/// Enlarges the arrow to 1.5 times its size; LerpArrowScale then shrinks it back, which
			/// gives a bounce on each choice change.
			/// </summary>
			public void BounceRightArrow()
			{
				rightArrow.transform.localScale = Vector3.one * BOUNCE;
			}

			public void BounceLeftArrow()
			{
				leftArrow.transform.localScale = Vector3.one * BOUNCE;
			}

			/// <summary>
			/// Vector3.Lerp clamps t to 0..1, so with SPEED 5 the image rises one unit from below
			/// its rest point over 0.2 s after UpdateChangeTime. For example, 0.1 s after a change
			/// it sits half a unit low, and from 0.2 s on it stays at rest.
			/// </summary>
			public void UpdatePlayerImagePos()
			{
				playerChoiceDisplay.transform.position = Vector3.Lerp(defaultPlayerImagePosition-Vector3.up, defaultPlayerImagePosition, (Time.time - lastChangeTime) * SPEED);
			}

			/// <summary>
			/// Moves each arrow scale a fraction 10*deltaTime of the way back to one. At 60 fps
			/// that is about 17% per frame, and with a frame time of 0.1 s or more it snaps
			/// straight to one.
			/// </summary>
			public void LerpArrowScale(float deltaTime)
			{
				leftArrow.transform.localScale = Vector3.Lerp(leftArrow.transform.localScale, Vector3.one, 10*deltaTime);
				rightArrow.transform.localScale = Vector3.Lerp(rightArrow.transform.localScale, Vector3.one, 10*deltaTime);
			}

			public void UpdateDefaultPlayerImagePos()
			{
				defaultPlayerImagePosition = playerChoiceDisplay.transform.position;
			}

			/// <summary>
			/// Compared against unscaled time, so the delay still runs out while the game is
			/// paused.
			/// </summary>
			public bool IsReadyForInput ()
			{
				return inputDelayTimer < Time.unscaledTime;
			}
		}
		
		[Space]
		[SerializeField]
		private Text modeText;

		[Space]
		[SerializeField]
		private PlayerSetup[] playerSetups;

		[Space]
		[SerializeField]
		private Text exitText;

		[SerializeField]
		private Text countdownText;

		/// <summary>
		/// Last whole second shown by the countdown; -1 forces the next displayed value to count as
		/// a change, so it plays a tick.
		/// </summary>
		private int lastCountdownValue = -1;

		[Space]
		[SerializeField]
		private Player[] playerPrefabs;
		private Player[] playerInstances;

		private PlayerSelectState state;
		private float exitTimer;
		
		/// <summary>
		/// Seconds left before the game starts, counted down in unscaled time by ReadyCheck and
		/// reset to COUNTDOWN whenever not all players are ready.
		/// </summary>
		private float countdownTime = COUNTDOWN;
		
		/// <summary>
		/// Devices whose join or exit presses are skipped. RemovePlayer marks a device here so the
		/// press that removed it is not read again as a join, and the Normal state clears the map
		/// at the end of each frame.
		/// </summary>
		private Dictionary<InputDevice, bool> ignoreJoinLookup = new Dictionary<InputDevice, bool>();
		
		/// <summary>
		/// Holds the input handler objects of slots that have confirmed; its count is compared to
		/// LocalPlayerCount to start the countdown.
		/// </summary>
		private HashSet<object> readyPlayers = new HashSet<object>();
		public HashSet<object> ReadyPlayers
		{
			get
			{
				return readyPlayers;
			}
		}
		
		public PlayerSetup[] PlayerSetups
		{
			get
			{
				return playerSetups;
			}
		}
		
		private GameMode m_GameMode
		{
			get
			{
				return GameManager.m_GameMode;
			}
		}

		private const float INPUT_DELAY = 0.1f;
		private const float LEAVE_WINDOW = 1f;
		private const float ITWEEN_COUNTDOWN_DURATION = 0.5f;
		private const float ITWEEN_DURATION = 0.5f;
		private const float ITWEEN_BOUNCE = 1.1f;
		private const string ARCADE_P1 = "Arcade P1";
		private const string ARCADE_P2 = "Arcade P2";
		private const string SPEED_SUFFIX = " m/s";
		private const int COUNTDOWN = 3;

		private static readonly string[] QUOTES =  
		{ 
			"\"Balance is Key\"",   
			"\"Size matters\"",
			"\"Fire and fury!\""
		};
		
		private static readonly Color selectedColor = Color.green;
		
		private const string DESKTOP = "Desktop";
		
		private const int MAX_PLAYERS = 2;
		private int LocalPlayerCount
		{
			get
			{
				return PlayerManager.LocalPlayerCount;
			}
		}
		private InputDevice DesktopInputDevice
		{
			get
			{
				return PlayerManager.DesktopInputDevice;
			}
		}

		/// <summary>
		/// Only logs a mismatch. The rest of the code loops over playerSetups.Length, but the
		/// arcade path indexes slots 0 and 1 directly.
		/// </summary>
		private void Awake()
		{
			if (playerSetups.Length != MAX_PLAYERS)
			{
				Debug.LogError ("Player setup array length differs from max player count!", this);
			}
		}

		/// <summary>
		/// Each slot's rest position is recorded here, at InitPlayerDisplay, before any choice
		/// change moves the image.
		/// </summary>
		private void Start()
		{
			modeText.text = m_GameMode.GetLocalizedText();
			SubscribeEvents (true);
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				InitPlayerDisplay (i);
			}

			// Unlocks the cursor under this object as owner, and OnDestroy locks it again with the
			// same owner.
			ServiceLocator<CursorProvider>.GetService().UnlockCursor(this);
		}

		private void OnDestroy()
		{
			ServiceLocator<CursorProvider>.GetService().LockCursor(this);
			SubscribeEvents (false);
		}

		/// <summary>
		/// Uses one routine for adding and removing handlers so that the device-detach and
		/// input-handler subscriptions stay paired.
		/// </summary>
		private void SubscribeEvents (bool value)
		{
			if (value)
			{
				InControl.InputManager.OnDeviceDetached += OnDeviceDetached;
			}
			else 
			{
				InControl.InputManager.OnDeviceDetached -= OnDeviceDetached;
			}
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				SubscribeInputHandlerEvents (playerSetups[i].inputHandler, value);
			}
		}

		private void SubscribeInputHandlerEvents (InputHandler inputHandler, bool value)
		{
			// Slots with no input handler assigned are skipped.
			if (!inputHandler)
			{
				return;
			}

			if (value) 
			{
				inputHandler.OnConfirm += HandleOnConfirm;
				inputHandler.OnCancel += HandleOnCancel;
				inputHandler.OnLeft += HandleOnDecrement;
				inputHandler.OnRight += HandleOnIncrement;
			}
			else {
				inputHandler.OnConfirm -= HandleOnConfirm;
				inputHandler.OnCancel -= HandleOnCancel;
				inputHandler.OnLeft -= HandleOnDecrement;
				inputHandler.OnRight -= HandleOnIncrement;
			}
		}

		public void Update()
		{
			// Runs before the pause check and uses unscaled time, so the arrows keep settling
			// while time is stopped.
			AnimateArrows (Time.unscaledDeltaTime);

			if (Time.timeScale <= 0)
			{
				return;
			}

			switch (state)
			{
				case PlayerSelectState.LeaveQuery:
					// PingPong on unscaled time gives a white-to-red flash that repeats every two
					// seconds on every empty slot.
					Color color = Color.Lerp(Color.white, Color.red, Mathf.PingPong(Time.unscaledTime, 1));
					for (int i = 0; i < playerSetups.Length; i++) 
					{
						if (playerSetups [i].playerId >= 0)
						{
							continue;
						}
	
						playerSetups[i].UpdateDeviceText(color);
					}
					// The first frame in this state only shows the exit text. Because the exit
					// press that opened the query was a key-down on an earlier frame, it cannot
					// confirm the exit as well. On later frames an exit press leaves for the title
					// screen and a join press goes back to Normal.
					if(exitText.enabled)
					{
						if(ExitButtonWasPressedOnDesktop() || ExitButtonWasPressedOnAnyDevice())
						{
							ReturnToTitleScreen();
						}
						else if(JoinButtonWasPressedOnDesktop() || JoinButtonWasPressedOnAnyDevice())
						{
							state = PlayerSelectState.Normal;
						}
					}
					else
					{
						exitText.enabled = true;
					}
					break;
				case PlayerSelectState.Normal:
					// Exit is offered only while nobody has joined; with players present, cancel
					// presses go to HandleOnCancel instead.
					if(LocalPlayerCount == 0)
					{
						if (ExitButtonWasPressedOnAnyDevice() || ExitButtonWasPressedOnDesktop())
						{
							state = PlayerSelectState.LeaveQuery;
							SetExitWindow(LEAVE_WINDOW);
							return;
						}
					}
					exitText.enabled = false;
					
					RevealBriralio (Time.deltaTime);
					
					// Joining is polled only while a slot remains free; empty slots flash white
					// and yellow meanwhile.
					if (LocalPlayerCount < MAX_PLAYERS) 
					{
						color = Color.Lerp(Color.white, Color.yellow, Mathf.PingPong(Time.unscaledTime, 1));
						for (int i = 0; i < playerSetups.Length; i++) 
						{
							if (playerSetups [i].playerId >= 0)
							{
								continue;
							}
							
							playerSetups[i].UpdateDeviceText(color);
						}
						
						if (!InputManager.IsInArcade)
						{
							JoinCheck();
						}
						else
						{
							JoinCheck_Arcade();
						}
					}

					ReadyCheck ();
	
					ClearJoinIgnores ();
					break;
			}
		}

		/// <summary>
		/// Clears the ignore marks so that a removed device can join again after the frame in which
		/// it was removed.
		/// </summary>
		private void ClearJoinIgnores ()
		{
			ignoreJoinLookup.Clear ();
		}

		private void AnimateArrows (float deltaTime)
		{
			for (int i = 0; i < playerSetups.Length; i++)
			{
				playerSetups[i].LerpArrowScale (deltaTime);
			}
		}

		private void RevealBriralio (float deltaTime)
		{
			for (int i = 0; i < playerSetups.Length; i++)
			{
				playerSetups[i].UpdatePlayerImagePos ();
			}
		}
		
		/// <summary>
		/// Returns a slot to its unjoined look: the waiting caption, with the arrows, the image and
		/// all choice texts hidden.
		/// </summary>
		private void ResetPlayerDisplay (int i)
		{
			playerSetups[i].UpdateDeviceText ("\nWaiting for input...", Color.white);
			playerSetups[i].leftArrow.enabled = false;
			playerSetups[i].rightArrow.enabled = false;
		
			playerSetups[i].playerChoiceDisplay.enabled = false;
			
			playerSetups[i].playerChoiceInfoValuesText.enabled = false;
			playerSetups[i].playerChoiceInfoLabelsText.enabled = false;
			playerSetups[i].playerChoiceNameText.enabled = false;
			playerSetups[i].playerChoiceQuoteText.enabled = false;
		}

		private void InitPlayerDisplay(int i)
		{
			ResetPlayerDisplay(i);
			playerSetups[i].UpdateDefaultPlayerImagePos ();
		}

		/// <summary>
		/// In arcade mode the keys 1 and 2 claim fixed slots 0 and 1, each with a newly made named
		/// device.
		/// </summary>
		private void JoinCheck_Arcade()
		{
			if (!IsPlayerIDInUse (0))
			{
				if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
				{
					CreateArcadePlayer(0, new InputDevice(ARCADE_P1));
				}
			}
			if (!IsPlayerIDInUse (1))
			{
				if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
				{
					CreateArcadePlayer(1, new InputDevice(ARCADE_P2));
				}
			}
		}

		/// <summary>
		/// The desktop is checked first and returns right after creating a player, so at most one
		/// desktop join happens per frame. Devices marked in ignoreJoinLookup are skipped, and the
		/// player-count test is repeated inside the loop because each join raises the count.
		/// </summary>
		private void JoinCheck ()
		{
			bool ignoreDesktop;
			if ((!ignoreJoinLookup.TryGetValue (DesktopInputDevice, out ignoreDesktop)) || (!ignoreDesktop)) 
			{
				if (JoinButtonWasPressedOnDesktop () && !IsPlayerUsingDevice (DesktopInputDevice)) 
				{
					CreatePlayer (GetEmptyPlayerSetupIndex (), DesktopInputDevice);
	
					return;
				}
			}

			ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
			
			// Count backwards because we allow desktop controller but the list of devices returned seems backwards...
			for (int i = devices.Count - 1; i >= 0; i--)
			{
				bool ignoreDevice;
				if (ignoreJoinLookup.TryGetValue (devices [i], out ignoreDevice) && ignoreDevice) 
				{
					continue;
				}
				
				if (JoinButtonWasPressedOnDevice(devices[i]))
				{
					if (!IsPlayerUsingDevice (devices [i]) && LocalPlayerCount < MAX_PLAYERS)
					{	
						CreatePlayer (GetEmptyPlayerSetupIndex (), devices [i]);
					}
				}
			}
		}

		/// <summary>
		/// Duel needs at least two local players to start, and other modes need one; in both, every
		/// local player must be in readyPlayers.
		/// </summary>
		private void ReadyCheck ()
		{
			switch (GameManager.m_GameMode)
			{
				case GameMode.Duel:
				{
					if (LocalPlayerCount > 1 && readyPlayers.Count == LocalPlayerCount) 
					{
						countdownText.enabled = true;
						countdownTime -= Time.unscaledDeltaTime;
						// At zero the game starts and the component disables itself, which stops
						// any further Update calls.
						if (countdownTime <= 0)
						{
							BeginGame ();
							enabled = false;
							return;
						}
					}
					else 
					{
						countdownText.enabled = false;
						countdownTime = COUNTDOWN;
						lastCountdownValue = -1;
					}
				}
				break;
				default:
				{
					if (LocalPlayerCount > 0 && readyPlayers.Count == LocalPlayerCount) 
					{
						countdownText.enabled = true;
						countdownTime -= Time.unscaledDeltaTime;
						if (countdownTime <= 0)
						{
							BeginGame ();
							enabled = false;
							return;
						}
					}
					else 
					{
						countdownText.enabled = false;
						countdownTime = COUNTDOWN;
						lastCountdownValue = -1;
					}
				}
				break;
				
			}
			
			// The display changes whenever the rounded-up time changes. Starting at 3.0, the first
			// frame gives ceil(2.98)=3, which plays a tick and shows "3"; later the time 1.99
			// shows "2" and 0.99 shows "1". Zero never shows, because BeginGame returns before
			// this point.
			if (countdownText.enabled)
			{
				int currentCountdownValue = Mathf.CeilToInt(countdownTime);
				if (lastCountdownValue != currentCountdownValue)
				{
					lastCountdownValue = currentCountdownValue;
					ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.CountdownTick, 1f, 1f);	
					countdownText.text = lastCountdownValue.ToString();
					AnimateCountdownText();
				}
			}
		}

		/// <summary>
		/// Stops any running tween and resets the scale first, so each punch starts from normal
		/// size.
		/// </summary>
		private void AnimateCountdownText()
		{
			iTween.Stop(countdownText.gameObject);
			countdownText.transform.localScale = Vector3.one;
			iTween.PunchScale(countdownText.gameObject, Vector3.one * ITWEEN_BOUNCE, ITWEEN_COUNTDOWN_DURATION);
		}

		/// <summary>
		/// Callers pass GetEmptyPlayerSetupIndex() as id, and the lookup below runs before any
		/// playerId is set, so the player id and the slot index are the same number.
		/// </summary>
		private void CreatePlayer (int id, InputDevice inputDevice)
		{
			SetInputDelay (id, INPUT_DELAY);
			PlaySound_PlayerJoin();

			int emptySlotIndex = GetEmptyPlayerSetupIndex ();
			playerSetups[emptySlotIndex].playerId = id;
			
			PlayerSingleton.CreatePlayerInfo (id, 0, inputDevice);

			UpdatePlayerDisplay (playerSetups[id].playerId, id);

			playerSetups[emptySlotIndex].playerChoiceDisplay.enabled = true;
			
			playerSetups[emptySlotIndex].inputHandler.SetInputDevice(inputDevice);

			playerSetups[emptySlotIndex].leftArrow.enabled = true;
			playerSetups[emptySlotIndex].rightArrow.enabled = true;

			playerSetups[emptySlotIndex].UpdateDeviceText(string.Format("Player {0}\n{1}", (id + 1).ToString(), inputDevice.Name), Color.white);
		}
		
		/// <summary>
		/// Arcade players use their id as the slot index; the caller has already checked that the
		/// id is free.
		/// </summary>
		private void CreateArcadePlayer (int id, InputDevice inputDevice)
		{
			SetInputDelay (id, INPUT_DELAY);
			PlaySound_PlayerJoin();

			int emptySlotIndex = id;
			playerSetups[emptySlotIndex].playerId = id;
			
			PlayerSingleton.CreatePlayerInfo (id, 0, inputDevice);

			UpdatePlayerDisplay (playerSetups[id].playerId, id);

			playerSetups[emptySlotIndex].playerChoiceDisplay.enabled = true;
			
			playerSetups[emptySlotIndex].inputHandler.SetArcadeInputDevice(inputDevice, id);

			playerSetups[emptySlotIndex].leftArrow.enabled = true;
			playerSetups[emptySlotIndex].rightArrow.enabled = true;

			playerSetups[emptySlotIndex].UpdateDeviceText(string.Format("Player {0}\n{1}", (id + 1).ToString(), inputDevice.Name), Color.white);
		}

		/// <summary>
		/// The device is marked as ignored for joining before the slot is cleared, so the same
		/// frame's join checks skip it.
		/// </summary>
		private void RemovePlayer (int id, InputDevice inputDevice)
		{
			if (!ignoreJoinLookup.ContainsKey (inputDevice))
			{
				ignoreJoinLookup.Add (inputDevice, true);
			}
			else 
			{
				ignoreJoinLookup [inputDevice] = true;
			}
			
			SetInputDelay (id, INPUT_DELAY);

			PlaySound_PlayerDeselect();

			playerSetups [id].SetState (PlayerSetup.PlayerSetupState.Empty);

			PlayerSingleton.RemovePlayer (id);
		
			ResetPlayerDisplay (id);
		}

		/// <summary>
		/// Walks the slots backwards. A ready slot is first set back to idle so its ready entry and
		/// visuals are undone, and then the player is removed.
		/// </summary>
		private void OnDeviceDetached (InputDevice inputDevice)
		{
			for (int i = playerSetups.Length - 1; i >= 0; i--) 
			{
				if (inputDevice == playerSetups[i].inputHandler.Device)
				{
					if (readyPlayers.Remove(playerSetups[i].inputHandler))
					{
						SetPlayerIdle(i);
					}
					RemovePlayer (i, inputDevice);
				}
			}
		}

		/// <summary>
		/// Presses are ignored on empty slots and during the input delay. HashSet.Add returns false
		/// for a handler that is already ready, so a repeated confirm plays no sound.
		/// </summary>
		private void HandleOnConfirm (object sender, EventArgs e)
		{
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				if (playerSetups[i].playerId < 0)
				{
					continue;
				}
				
				if (sender.Equals (playerSetups[i].inputHandler))
				{
					if (!playerSetups [i].IsReadyForInput ()) 
					{
						continue;
					}
					
					if (readyPlayers.Add (sender))
					{
						SetPlayerReady (i);
					}
				}
			}
		}

		/// <summary>
		/// A first cancel takes a ready player back to idle, and a second removes the player; the
		/// input delay set here stops one press from doing both. Cancels are ignored while the
		/// leave query is open.
		/// </summary>
		private void HandleOnCancel (object sender, EventArgs e)
		{
			if (state != PlayerSelectState.Normal)
			{
				return;
			}
			
			for (int i = playerSetups.Length - 1; i >= 0; i--) 
			{
				if (sender.Equals (playerSetups[i].inputHandler))
				{
					if (!playerSetups [i].IsReadyForInput ()) 
					{
						continue;
					}
					
					SetInputDelay (i, INPUT_DELAY);

					if (readyPlayers.Remove (sender))
					{
						SetPlayerIdle (i);
					}
					else 
					{
						if (playerSetups[i].playerId < 0)
						{
							continue;
						}
						RemovePlayer (i, playerSetups[i].inputHandler.Device);
					}
				}
			}
		}
		
		/// <summary>
		/// Choices cannot change once a player is ready. The loop stops at the first slot matching
		/// the sender, so each press moves the choice by one step.
		/// </summary>
		private void HandleOnDecrement (object sender, EventArgs e)
		{
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				if (playerSetups[i].playerId < 0)
				{
					continue;
				}
				
				if (!readyPlayers.Contains (sender) && sender.Equals (playerSetups[i].inputHandler)) 
				{
					PlaySound_PlayerNavigate();
			
					PlayerSingleton.IncrementPlayerChoiceId(playerSetups[i].playerId, -1);
					playerSetups[i].UpdateChangeTime();
					playerSetups[i].BounceLeftArrow ();
					UpdatePlayerDisplay(playerSetups [i].playerId, i);
					break;
				}
			}
		}

		/// <summary>
		/// Mirror of HandleOnDecrement with a step of +1 and the right arrow bouncing.
		/// </summary>
		private void HandleOnIncrement (object sender, EventArgs e)
		{
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				if (playerSetups[i].playerId < 0)
				{
					continue;
				}

				if (!readyPlayers.Contains (sender) && sender.Equals (playerSetups[i].inputHandler)) 
				{
					PlaySound_PlayerNavigate();
					
					PlayerSingleton.IncrementPlayerChoiceId(playerSetups[i].playerId, 1);
					playerSetups[i].UpdateChangeTime();
					playerSetups[i].BounceRightArrow ();
					UpdatePlayerDisplay(playerSetups [i].playerId, i);
					break;
				}
			}
		}

		private void SetPlayerReady (int i)
		{
			SetInputDelay (i, INPUT_DELAY);

			PlaySound_PlayerSelect();
		
			playerSetups[i].SetState (PlayerSetup.PlayerSetupState.Ready);
		}
		
		private void SetPlayerIdle (int i)
		{
			PlaySound_PlayerDeselect();
		
			playerSetups[i].SetState (PlayerSetup.PlayerSetupState.Idle);

		}
		
		/// <summary>
		/// Only stores the duration in exitTimer.
		/// </summary>
		private void SetExitWindow (float duration = LEAVE_WINDOW)
		{
			exitTimer = duration;
		}

		/// <summary>
		/// Stores an absolute unscaled time, which IsReadyForInput compares against.
		/// </summary>
		private void SetInputDelay (int id, float duration = INPUT_DELAY)
		{
			playerSetups [id].inputDelayTimer = Time.unscaledTime + duration;
		}

		/// <summary>
		/// The first argument is the player id and the second the slot to draw into; nothing
		/// happens when no info exists for that id. The choice id indexes both playerPrefabs and
		/// QUOTES, so it must lie within both arrays, and QUOTES has three entries.
		/// </summary>
		private void UpdatePlayerDisplay (int i, int displayIndex)
		{
			PlayerInfo playerInfo = PlayerSingleton.GetPlayerInfoOfID(i);
			
			if (playerInfo == null)
			{
				return;
			}
			
			int playerChoiceId = playerInfo.playerChoiceId;
			
			Player player = playerPrefabs[playerChoiceId];
			// The preview sprite comes from the first SpriteRenderer under the prefab.
			var sprite = player.GetComponentInChildren<SpriteRenderer>().sprite;
			
			playerSetups [displayIndex].playerChoiceDisplay.sprite = sprite;

			playerSetups [displayIndex].playerChoiceNameText.text = player.PlayerName;
			playerSetups [displayIndex].playerChoiceNameText.enabled = true;

			playerSetups [displayIndex].playerChoiceInfoLabelsText.text = "Health\nPower\nSpeed\nSpecial";
			playerSetups [displayIndex].playerChoiceInfoLabelsText.enabled = true;

			playerSetups [displayIndex].playerChoiceInfoValuesText.text = player.GetMaxHealthString() + "\n" + player.GetAttackPowerString() + "\n" + player.Speed + SPEED_SUFFIX + "\n" + player.MaxSpecialPoints;
			playerSetups [displayIndex].playerChoiceInfoValuesText.enabled = true;

			playerSetups [displayIndex].playerChoiceQuoteText.text = QUOTES[playerChoiceId];
			playerSetups [displayIndex].playerChoiceQuoteText.enabled = true;
		}
		
		/// <summary>
		/// Counts as an exit when any device not marked in ignoreJoinLookup has a cancel input.
		/// </summary>
		private bool ExitButtonWasPressedOnAnyDevice()
		{
			ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
			
			// Count backwards because we allow desktop controller...

			for(int i = devices.Count - 1; i >= 0; i--)
			{	
				bool ignoreDevice;
				if (ignoreJoinLookup.TryGetValue (devices [i], out ignoreDevice) && ignoreDevice) 
				{
					continue;
				}
				
				if (ExitButtonWasPressedOnDevice (devices [i]))
				{
					return true;
				}
			}

			return false;
		}
		
		private bool ExitButtonWasPressedOnDevice (InputDevice inputDevice)
		{
			return inputDevice.HasCancelInput();
		}
		
		/// <summary>
		/// Arcade mode and desktop mode use different key sets for exit.
		/// </summary>
		private bool ExitButtonWasPressedOnDesktop()
		{
			if (InputManager.IsInArcade)
			{
				return Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.Tab);
			}
			else 
			{
				return Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete);
			}
		}
		
		private bool JoinButtonWasPressedOnAnyDevice()
		{
			ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
			
			// Count backwards because we allow desktop controller...

			for(int i = devices.Count - 1; i >= 0; i--)
			{	
				bool ignoreDevice;
				if (ignoreJoinLookup.TryGetValue (devices [i], out ignoreDevice) && ignoreDevice) 
				{
					continue;
				}
				
				if (JoinButtonWasPressedOnDevice (devices [i]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// For an unknown device layout, any button counts as a join except Button6, which is
		/// excluded whether it was pressed, is held or repeated. Known layouts join with Command or
		/// with Action1, Action3 or Action4.
		/// </summary>
		private bool JoinButtonWasPressedOnDevice (InputDevice inputDevice)
		{
			if (inputDevice.IsUnknown)
			{
				return inputDevice.AnyButtonWasPressed && !inputDevice.GetControl(InputControlType.Button6).WasPressed && !inputDevice.GetControl(InputControlType.Button6).IsPressed && !inputDevice.GetControl(InputControlType.Button6).WasRepeated;
			}

			return inputDevice.CommandWasPressed || inputDevice.Action1.WasPressed || inputDevice.Action3.WasPressed || inputDevice.Action4.WasPressed;
		
		}

		/// <summary>
		/// Any key going down counts as a join, or a left mouse click. The backquote key is
		/// excluded, and if it goes down in the same frame as another key the keyboard press is not
		/// counted.
		/// </summary>
		private bool JoinButtonWasPressedOnDesktop ()
		{
			return (!Input.GetKeyDown(KeyCode.BackQuote) && InControl.InputManager.AnyKeyIsPressed && Input.anyKeyDown) ||
				Input.GetMouseButtonDown (0);
		}
		
		/// <summary>
		/// Searches the first LocalPlayerCount entries of PlayerManager.Players and returns the
		/// first whose device matches, or null when none does.
		/// </summary>
		private PlayerInfo FindPlayerUsingDevice (InputDevice inputDevice)
		{
			for (int i = 0; i < LocalPlayerCount; i++)
			{
				PlayerInfo player = PlayerManager.Players[i];
				if ((player.inputDevice == inputDevice) && (!(player.inputDevice.Name == DESKTOP) || inputDevice.Name == DESKTOP))
				{
					return player;
				}
			}
			
			return null;
			
		}

		private bool IsPlayerUsingDevice (InputDevice inputDevice)
		{
			return FindPlayerUsingDevice (inputDevice) != null;
		}
		
		private bool IsDesktopPlayer()
		{
			return FindPlayerUsingDevice(DesktopInputDevice) != null;
		}

		private void PlaySound_PlayerNavigate()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerNavigate, 1f, 1f);	
		}
		
		private void PlaySound_PlayerJoin()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerJoin, 1f, 1f);
		}
		
		private void PlaySound_PlayerSelect()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerSelect, 1f, 1f);	
		}
		
		private void PlaySound_PlayerDeselect()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerDeselect, 1f, 1f);	
		}
		
		/// <summary>
		/// Picks the scene from the game mode: Onslaught and Duel have their own scenes, and any
		/// other mode starts the first classic stage.
		/// </summary>
		public void BeginGame()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.GameSessionBegin, 1f, 1f);	
			
			switch (GameManager.m_GameMode)
			{
				case GameMode.Onslaught:
					EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(this, SceneID.Onslaught, 0f));
					break;
				case GameMode.Duel:
					EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(this, SceneID.Duel, 0f));
					break;
				default:
					EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(this, SceneID.ClassicStage1_1, 0f));
					break;
			}
		}

		/// <summary>
		/// Disables this component before queuing the scene change, so later frames queue no
		/// further requests.
		/// </summary>
		public void ReturnToTitleScreen ()
		{
			enabled = false;
			EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(this, SceneID.Title, 0f));
		}

		/// <summary>
		/// Returns the lowest id from 0 to MAX_PLAYERS-1 that no slot holds. For example, with ids
		/// {0,-1}, id 0 is found and the counter becomes 1; id 1 is then not found, the counter
		/// still equals 1, and 1 is returned. With {0,1} the result is 2.
		/// </summary>
		private int GetFirstAvailableSlot ()
		{
			int id = 0;
			for (int i = 0; i < MAX_PLAYERS; i++) 
			{
				for (int j = 0; j < playerSetups.Length; j++)
				{
					if (playerSetups[j].playerId < 0)
					{
						continue;
					}
					
					if (playerSetups[j].playerId == i)
					{
						id++;
						break;
					}
				}

				if (id == i)
				{
					return id;
				}
			}

			return id;
		}

		/// <summary>
		/// Returns the first slot with a negative playerId, or 0 when every slot is taken.
		/// </summary>
		private int GetEmptyPlayerSetupIndex ()
		{
			for (int i = 0; i < playerSetups.Length; i++)
			{
				if (playerSetups[i].playerId < 0)
				{
					return i;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Matches on the exact id in every slot; ids are never negative here, so empty slots never
		/// match.
		/// </summary>
		private bool IsPlayerIDInUse (int id)
		{
			for (int i = 0; i < playerSetups.Length; i++) 
			{
				if (playerSetups[i].playerId == id)
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
