/*
 * Runs the end-of-game results screen. After initialDelay it counts up each local player's kills,
 * deaths and stages cleared in parallel coroutines. Next, each player holding a highscore picks
 * three-character initials. Then it saves names to the leaderboard, posts a saved notification and
 * asks for the title scene. Start keeps this order by polling IsDone before initials entry and
 * IsInputingInitials before saving. PlayerReferences holds each slot's UI and initials state,
 * which the input handlers for slots 0 and 1 edit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Briralio
{
	public class HUDScores : MonoBehaviour
	{
		/// <summary>
		/// The initials characters.
		/// </summary>
		private static readonly char[] INITIALS_CHARACTERS = new char[]{ 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };


		/// <summary>
		/// One player slot, filled in the inspector; it also owns the initials being edited, stored
		/// as three indices into INITIALS_CHARACTERS that all start at 0, so a fresh entry reads A
		/// A A.
		/// </summary>
		[System.Serializable]
		public class PlayerReferences
		{
			public InputHandler inputHandler;
			[Space]
			public Image playerGraphic;
			[Space]
			public Text labelsText;
			public Text valuesText;
			public Text initialsText;
			public Text highscoreText;


			/// <summary>
			/// Blink state for the highlighted initial: shouldSwell flips whenever timer drops
			/// below zero.
			/// </summary>
			private float timer = 0f;
			private bool shouldSwell = false;

			const float SWELL_DURATIONS = .25f;
			
			int[] initials = new int[3];


			/// <summary>
			/// Turns the three indices into spaced characters; indices 0, 1 and 26 give A B 0.
			/// </summary>
			public string GetInitialsString ()
			{
				return string.Format("{0} {1} {2}", INITIALS_CHARACTERS[initials[0]], INITIALS_CHARACTERS[initials[1]], INITIALS_CHARACTERS[initials[2]]);
			}


			/// <summary>
			/// Once timer goes negative it flips the highlight and redraws; the swell look then
			/// holds for 0.25 and the plain look for 0.5 of passed time. Because timer starts at 0,
			/// the first flip comes on the second call.
			/// </summary>
			public void Update (float deltaTime)
			{
				if (timer < 0f)
				{
					shouldSwell = !shouldSwell;
					timer = (shouldSwell == true) ? SWELL_DURATIONS : .5f;
					UpdateInitialsDisplay();
				}
				else
				{
					timer -= deltaTime;
				}
			}


			public bool HasEnteredInitials { get; set; }
			public bool IsDone { get; set; }
			/// <summary>
			/// Slot being edited; NextCharacter can push it to 3, one past the last slot, which
			/// also sets HasEnteredInitials, so no edit method reads initials at that index.
			/// </summary>
			private int CurrentCharacterIndex { get; set; }



			/// <summary>
			/// Any positive dir steps forward and any other value, zero included, steps back,
			/// wrapping at both ends: index 35 plus one becomes 0 (A), and 0 minus one becomes 35.
			/// Sound and redraw follow every change.
			/// </summary>
			public void ChangeCurrentCharacter (int dir)
			{
				if (HasEnteredInitials)
				{
					return;
				}
				
				if (dir > 0)
				{
					// Add
					initials[CurrentCharacterIndex] += 1;
					if (initials[CurrentCharacterIndex] >= INITIALS_CHARACTERS.Length)
					{
						initials[CurrentCharacterIndex] = 0;
					}
				}
				else
				{
					// Subtract
					initials[CurrentCharacterIndex] -= 1;
					if (initials[CurrentCharacterIndex] < 0)
					{
						initials[CurrentCharacterIndex] = INITIALS_CHARACTERS.Length - 1;
					}
				}

				ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.InitialsEntryChangeCharacter, 1f, 1f);
				UpdateInitialsDisplay();
			}

			public void NextCharacter ()
			{
				if (HasEnteredInitials)
				{
					return;
				}

				// Clamped to 0..3 rather than 0..2 so confirming the last slot can step past it;
				// from 2 it becomes 3, entry is marked finished, the text punches and the done
				// sound plays.
				CurrentCharacterIndex = Mathf.Clamp(CurrentCharacterIndex + 1, 0, initials.Length);

				if (CurrentCharacterIndex >= initials.Length)
				{
					HasEnteredInitials = true;
					iTween.PunchScale(initialsText.gameObject, Vector3.one * 1.1f, 0.5f);

					ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.InitialsEntryDone, 1f, 1f);
				}
				else
				{
					ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.InitialsEntryAdvance, 1f, 1f);
				}

				UpdateInitialsDisplay();
			}

			public void PreviousCharacter ()
			{
				if (HasEnteredInitials)
				{
					return;
				}
				
				// Clamped to 0..2, so going back from the first slot stays at 0 yet still plays
				// the back sound.
				CurrentCharacterIndex = Mathf.Clamp(CurrentCharacterIndex - 1, 0, initials.Length - 1);
				ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.InitialsEntryBack, 1f, 1f);
				UpdateInitialsDisplay();
			}

			/// <summary>
			/// Hides the initials and highscore texts until Start's routines enable them, and draws
			/// the current initials so the text is ready.
			/// </summary>
			public void Reset ()
			{
				initialsText.enabled = false;
				highscoreText.enabled = false;
				UpdateInitialsDisplay();
			}

			/// <summary>
			/// Builds rich text with a space after every character; only the slot at
			/// CurrentCharacterIndex is coloured, yellow and bold while swelling, green otherwise.
			/// With the index at 3 none is coloured.
			/// </summary>
			private void UpdateInitialsDisplay ()
			{
				string s = string.Empty;
				for (int i = 0; i < initials.Length; i++)
				{
					if (i == CurrentCharacterIndex)
					{
						if (shouldSwell == true)
						{
							s += string.Format("<color=yellow><b>{0} </b></color>", INITIALS_CHARACTERS[initials[i]]);
						}
						else
						{
							s += string.Format("<color=green>{0} </color>", INITIALS_CHARACTERS[initials[i]]);
						}
					}
					else
					{
						s += string.Format("{0} ", INITIALS_CHARACTERS[initials[i]]);
					}
				}

				initialsText.text = s;
			}
		}



		[SerializeField] private PlayerReferences[] playerRefs;

		/// <summary>
		/// Resets every slot, shows the completion or the game-over object depending on whether the
		/// game was cleared, then wires input before Start runs.
		/// </summary>
		void Awake ()
		{
			for (int i = 0; i < playerRefs.Length; i++)
			{
				playerRefs[i].Reset();
			}

			completeGO.SetActive(PlayerSingleton.HasPlayerClearedGame());
			gameOverGO.SetActive(!PlayerSingleton.HasPlayerClearedGame());

			SetupInputHandlers();
		}

		/// <summary>
		/// Gives the first LocalPlayerCount handlers their player's device, adding the player id in
		/// arcade mode. Events are hooked for slots 0 and 1 whatever the player count, so
		/// playerRefs needs at least two entries; right acts like confirm and left like cancel.
		/// </summary>
		void SetupInputHandlers ()
		{
			for (int i = 0; i < playerRefs.Length; i++)
			{
				if (i >= LocalPlayerCount)
				{
					break;
				}

				// Cache InputDevice
				if (IsInArcade)
				{
					(playerRefs[i].inputHandler as InputHandler_InControl).SetArcadeInputDevice(Players[i].inputDevice, Players[i].id);
				}
				else
				{
					(playerRefs[i].inputHandler as InputHandler_InControl).SetInputDevice(Players[i].inputDevice);
				}
			}

			playerRefs[0].inputHandler.OnUp += InputHandler_OnUp1;
			playerRefs[0].inputHandler.OnDown += InputHandler_OnDown1;
			playerRefs[0].inputHandler.OnRight += InputHandler_OnConfirm1;
			playerRefs[0].inputHandler.OnLeft += InputHandler_OnCancel1;
			playerRefs[0].inputHandler.OnConfirm += InputHandler_OnConfirm1;
			playerRefs[0].inputHandler.OnCancel += InputHandler_OnCancel1;

			playerRefs[1].inputHandler.OnUp += InputHandler_OnUp2;
			playerRefs[1].inputHandler.OnDown += InputHandler_OnDown2;
			playerRefs[1].inputHandler.OnRight += InputHandler_OnConfirm2;
			playerRefs[1].inputHandler.OnLeft += InputHandler_OnCancel2;
			playerRefs[1].inputHandler.OnConfirm += InputHandler_OnConfirm2;
			playerRefs[1].inputHandler.OnCancel += InputHandler_OnCancel2;
		}

		/// <summary>
		/// Undoes the subscriptions made in SetupInputHandlers; OnDestroy calls it.
		/// </summary>
		void CleanupInputHandlers ()
		{
			playerRefs[0].inputHandler.OnUp -= InputHandler_OnUp1;
			playerRefs[0].inputHandler.OnDown -= InputHandler_OnDown1;
			playerRefs[0].inputHandler.OnRight -= InputHandler_OnConfirm1;
			playerRefs[0].inputHandler.OnLeft -= InputHandler_OnCancel1;
			playerRefs[0].inputHandler.OnConfirm -= InputHandler_OnConfirm1;
			playerRefs[0].inputHandler.OnCancel -= InputHandler_OnCancel1;

			playerRefs[1].inputHandler.OnUp -= InputHandler_OnUp2;
			playerRefs[1].inputHandler.OnDown -= InputHandler_OnDown2;
			playerRefs[1].inputHandler.OnRight -= InputHandler_OnConfirm2;
			playerRefs[1].inputHandler.OnLeft -= InputHandler_OnCancel2;
			playerRefs[1].inputHandler.OnConfirm -= InputHandler_OnConfirm2;
			playerRefs[1].inputHandler.OnCancel -= InputHandler_OnCancel2;
		}


		/// <summary>
		/// playerGraphics and playerCompleteGraphics are both indexed by a player's playerChoiceId.
		/// </summary>
		[Space]
		[SerializeField] private Player[] playerGraphics;
		[SerializeField] private Sprite[] playerCompleteGraphics;

		[Space]
		[SerializeField] private Graphic[] graphics;
		
		[Space]
		[SerializeField] private float initialDelay = 1f;
		[SerializeField] private float completionDelay = 4f;

		/// <summary>
		/// Order: wait, tally, wait for all tallies, start initials entry, poll until entry ends,
		/// save, then queue the title scene after completionDelay.
		/// </summary>
		IEnumerator Start ()
		{
			yield return YieldUtility.Get(initialDelay);

			for (int i = 0; i < playerRefs.Length; i++)
			{
				if (PlayerSingleton.LocalPlayerCount <= i)
				{
					break;
				}
				StartCoroutine(TallyRoutine(i));
			}

			while (!IsDone())
			{
				yield return null;
			}

			// Slots with no matching player or no highscore are marked as entered up front, so
			// IsInputingInitials waits only for players who type initials.
			for (int i = 0; i < playerRefs.Length; i++)
			{
				if (PlayerSingleton.Players == null || PlayerSingleton.Players.Count <= i || PlayerSingleton.Players[i].stats.isHighscore == false)
				{
					playerRefs[i].HasEnteredInitials = true;
				}
				else
				{
					StartCoroutine(EnterInitialsRoutine(i));
				}
			}

			// Poll
			while (IsInputingInitials())
			{
				// Any input, a pause or lost focus restarts the idle count; otherwise it grows by
				// scaled frame time toward IDLE_TIMEOUT.
				if (ShouldResetIdleTimer())
				{
					ResetIdleTimer();
				}
				else
				{
					timer += Time.deltaTime;
				}

				yield return null;
			}

			// Save...
			SaveData();

			ServiceLocator<NotificationProvider>.GetService().EnqueueMessage(MessageType.GameSaved, 4f, 0f);

			// Back to title
			EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(this, SceneID.Title, completionDelay));
		}


		void OnDestroy ()
		{
			CleanupInputHandlers();
		}

		
		
		/// <summary>
		/// Counts up one step per frame to the larger of kills and deaths, capping each shown value
		/// at its own total and playing the tally sound each step. With kills 5, deaths 2 and
		/// stages 3 it shows 0/0/0, 1/1/1, 2/2/2, 3/2/3, 4/2/3, then the final totals with the
		/// score.
		/// </summary>
		IEnumerator TallyRoutine (int i)
		{
			if (PlayerSingleton.LocalPlayerCount <= i)
			{
				yield break;
			}

			// Copies the sprite from the child SpriteRenderer of the character prefab at
			// playerChoiceId.
			Player nextPlayer = playerGraphics[PlayerSingleton.Players[i].playerChoiceId];
			SpriteRenderer spriteRenderer = nextPlayer.GetComponentInChildren<SpriteRenderer>();
			playerRefs[i].playerGraphic.sprite = spriteRenderer.sprite;
			playerRefs[i].playerGraphic.enabled = true;

			int kills = PlayerSingleton.Players[i].stats.kills;
			int deaths = PlayerSingleton.Players[i].stats.deaths;
			int stagesCleared = PlayerSingleton.Players[i].stats.stagesCleared;

			// Use the completion graphic
			if (stagesCleared >= STAGE_COUNT)
			{
				playerRefs[i].playerGraphic.sprite = playerCompleteGraphics[PlayerSingleton.Players[i].playerChoiceId];
			}

			int count = 0;
			while (count < Mathf.Max(kills, deaths))
			{
				playerRefs[i].valuesText.text =
					string.Format("{0}\n{1}\n{2}\n---\n{3}", Mathf.Min(count, kills), Mathf.Min(count, deaths), Mathf.Min(count, stagesCleared), string.Empty);

				count += 1;

				PlayTallySound();

				yield return null;
			}

			yield return null;

			// Final totals: zero deaths and a full STAGE_COUNT of 8 cleared stages show in green,
			// and the score line comes from LeaderboardManager.
			playerRefs[i].valuesText.text =
				string.Format("{0}\n{1}\n{2}\n---\n{3}", kills, deaths == 0 ? string.Format("<color=green>{0}</color>", deaths.ToString()) : deaths.ToString(), (stagesCleared >= STAGE_COUNT) ? string.Format("<color=green>{0}</color>", stagesCleared.ToString()) : stagesCleared.ToString(), GetScore(kills, deaths, stagesCleared));

			if (PlayerSingleton.Players[i].stats.isHighscore == true)
			{
				PlayHighScoreSound();
				playerRefs[i].highscoreText.enabled = true;

				Bounce(playerRefs[i].highscoreText.gameObject);
			}

			// Setting IsDone lets Start's wait loop move on once every local slot is done.
			playerRefs[i].IsDone = true;
		}


		/// <summary>
		/// Waits one frame, reveals and bounces the initials text, then ticks the blink timer each
		/// frame until the player finishes entry.
		/// </summary>
		IEnumerator EnterInitialsRoutine (int i)
		{
			yield return null;

			playerRefs[i].initialsText.enabled = true;

			Bounce(playerRefs[i].initialsText.gameObject);

			while (!playerRefs[i].HasEnteredInitials)
			{
				playerRefs[i].Update(Time.deltaTime);
				yield return null;
			}
		}


		/// <summary>
		/// Writes each local player's current initials as their name, players without a highscore
		/// included, then saves the leaderboard.
		/// </summary>
		void SaveData ()
		{
			for (int i = 0; i < PlayerSingleton.LocalPlayerCount; i++)
			{
				PlayerSingleton.Players[i].UpdatePlayerName(playerRefs[i].GetInitialsString());
			}

			Singleton<LeaderboardManager>.instance.Save();
		}


		[Space]
		[SerializeField] private GameObject completeGO;
		[SerializeField] private GameObject gameOverGO;

		/// <summary>
		/// The is paused.
		/// </summary>
		private bool isPaused = false;
		/// <summary>
		/// Is quitting?
		/// </summary>
		private bool isQuitting = false;
		/// <summary>
		/// The is focused.
		/// </summary>
		private bool isFocused = true;

		/// <summary>
		/// Restart session after this much idle time has elapsed.
		/// </summary>
		private const float IDLE_TIMEOUT = 120f;
		/// <summary>
		/// In HUDStageDisplay as well...
		/// </summary>
		private const int STAGE_COUNT = 8;
		/// <summary>
		/// The timer.
		/// </summary>
		private float timer = 0f;

		void ResetIdleTimer ()
		{
			timer = 0f;
		}

		/// <summary>
		/// Counts as activity any key, nonzero movement or mouse axis, a paused app or lost focus;
		/// returns false whenever isQuitting is set.
		/// </summary>
		bool ShouldResetIdleTimer ()
		{
			return (!isQuitting
			        && (Input.anyKey || isPaused || !isFocused || InControl.InputManager.AnyKeyIsPressed || !Mathf.Approximately(Input.GetAxis(HORIZONTAL), 0f) || !Mathf.Approximately(Input.GetAxis(VERTICAL), 0f) || !Mathf.Approximately(Input.GetAxis(MOUSE_X), 0f) || !Mathf.Approximately(Input.GetAxis(MOUSE_Y), 0f)));
		}


		void OnEnable ()
		{
			EnableGraphics(true);
		}

		void OnDisable ()
		{
			EnableGraphics(false);
		}


		/// <summary>
		/// Enables all graphics.
		/// </summary>
		/// <param name="value">If set to <c>true</c> value.</param>
		private void EnableGraphics (bool value)
		{
			for (int i = 0; i < graphics.Length; i++)
			{
				graphics[i].enabled = value;
			}
		}


		#region Leaderboard
		/// <summary>
		/// Gets the score.
		/// </summary>
		/// <returns>The score.</returns>
		/// <param name="kills">Kills.</param>
		/// <param name="deaths">Deaths.</param>
		/// <param name="stagesCleared">Stages cleared.</param>
		private int GetScore (int kills, int deaths, int stagesCleared)
		{
			return LeaderboardManager.GetScore(kills, deaths, stagesCleared);
		}
		#endregion


		#region Util
		/// <summary>
		/// Gets the a reference to all graphics in it's children.
		/// </summary>
		[ContextMenu("Get Graphics In Children")]
		void GetGraphicsInChildren ()
		{
			graphics = GetComponentsInChildren<Graphic>();
		}

		/// <summary>
		/// Bounce the specified go.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="magnitude">Magnitude.</param>
		private void Bounce (GameObject go, float magnitude = 8f)
		{
			iTween.PunchScale(go, Vector3.one * magnitude, 0.6f);
		}
		#endregion


		#region Sounds
		/// <summary>
		/// Plays the tally sound.
		/// </summary>
		private void PlayTallySound ()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.ScoreTally, 1f, 1f);
		}

		/// <summary>
		/// Plays the high score sound.
		/// </summary>
		private void PlayHighScoreSound ()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Applause, 1f, 1f);
		}
		#endregion


		#region Input Events
		/// <summary>
		/// Slot 0: confirm moves to the next initial, cancel to the previous, up and down change
		/// the current character.
		/// </summary>
		private void InputHandler_OnConfirm1 (object sender, System.EventArgs e)
		{
			playerRefs[0].NextCharacter();
		}

		private void InputHandler_OnCancel1 (object sender, System.EventArgs e)
		{
			playerRefs[0].PreviousCharacter();
		}

		private void InputHandler_OnUp1 (object sender, System.EventArgs e)
		{
			playerRefs[0].ChangeCurrentCharacter(1);
		}

		private void InputHandler_OnDown1 (object sender, System.EventArgs e)
		{
			playerRefs[0].ChangeCurrentCharacter(-1);
		}



		/// <summary>
		/// Same mapping for slot 1.
		/// </summary>
		private void InputHandler_OnConfirm2 (object sender, System.EventArgs e)
		{
			playerRefs[1].NextCharacter();
		}

		private void InputHandler_OnCancel2 (object sender, System.EventArgs e)
		{
			playerRefs[1].PreviousCharacter();
		}

		private void InputHandler_OnUp2 (object sender, System.EventArgs e)
		{
			playerRefs[1].ChangeCurrentCharacter(1);
		}

		private void InputHandler_OnDown2 (object sender, System.EventArgs e)
		{
			playerRefs[1].ChangeCurrentCharacter(-1);
		}

		/// <summary>
		/// Returns the first of the two slots whose handler matches, or -1 when none does.
		/// </summary>
		int GetPlayerIndex (InputHandler test)
		{
			for (int i = 0; i < MAX_PLAYERS; i++)
			{
				if (playerRefs[i].inputHandler == test)
				{
					return i;
				}
			}
			return -1;
		}
		#endregion


		#region Util
		/// <summary>
		/// Determines whether this instance is done.
		/// </summary>
		/// <returns><c>true</c> if this instance is done; otherwise, <c>false</c>.</returns>
		bool IsDone ()
		{
			// Slots at or past LocalPlayerCount are ignored, so a missing second player never
			// holds up the screen.
			for (int i = 0; i < playerRefs.Length; i++)
			{
				if (playerRefs[i].IsDone == false && i < LocalPlayerCount)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether this instance is inputing initials.
		/// </summary>
		/// <returns><c>true</c> if this instance is inputing initials; otherwise, <c>false</c>.</returns>
		bool IsInputingInitials ()
		{
			// In arcade mode 120 seconds without activity ends entry even if someone hasn't
			// finished; otherwise it waits for every slot's HasEnteredInitials.
			if (IsInArcade && timer >= IDLE_TIMEOUT)
			{
				return false;
			}

			for (int i = 0; i < playerRefs.Length; i++)
			{
				if (playerRefs[i].HasEnteredInitials == false)
				{
					return true;
				}
			}
			return false;
		}
		#endregion


		#region Unity Callbacks
		void OnApplicationPause (bool pause)
		{
			isPaused = pause;
		}

		void OnApplicationFocus (bool focus)
		{
			isFocused = focus;
		}
		#endregion


		#region Constants
		/// <summary>
		/// The horizontal.
		/// </summary>
		private const string HORIZONTAL = "Horizontal";
		/// <summary>
		/// The vertical.
		/// </summary>
		private const string VERTICAL = "Vertical";
		/// <summary>
		/// The mouse x.
		/// </summary>
		private const string MOUSE_X = "Mouse X";
		/// <summary>
		/// The mouse y.
		/// </summary>
		private const string MOUSE_Y = "Mouse Y";
		#endregion


		#region Properties
		const int MAX_PLAYERS = 2;

		public static List<PlayerInfo> Players
		{
			get { return PlayerSingleton.Players; }
		}

		/// <summary>
		/// Counts every entry in PlayerSingleton.Players; SetupInputHandlers, IsDone and SaveData
		/// use it as the number of active slots.
		/// </summary>
		public static int LocalPlayerCount
		{
			get { return PlayerSingleton.Players.Count; }
		}

		private bool IsInArcade
		{
			get { return InputManager.IsInArcade; }
		}
		#endregion
	}
}
