/*
 * Runs a persistent in-game console on top of the CUDLR command system. The component's enabled
 * state is its open or closed flag: enabling it shows the panel, unlocks the cursor and pauses
 * time, and disabling it reverses each step. Lines from this console's OnConsoleChange event and
 * from the remote CUDLR console are queued, then written out as pooled, time-stamped text lines,
 * but only while the console is open. Submitted input is passed to CUDLR.Console.Run and kept so
 * Backslash can recall it.
 */
namespace Briralio
{
	public class Console : PersistentSingleton<Console>
	{
		#region Public_Events
		public static event System.EventHandler<EventArgs<string>> OnConsoleChange;
		public static event System.EventHandler OnEnterConsoleGlobal;
		public static event System.EventHandler OnExitConsoleGlobal;
		#endregion

		#region Private_Fields
		[UnityEngine.SerializeField]
		private CUDLR.Server cudlrServer = null;

		[UnityEngine.Space]

		[UnityEngine.SerializeField]
		private TextPool textPoolPanel = null;
		[UnityEngine.Space]

		[UnityEngine.SerializeField]
		private UnityEngine.UI.Scrollbar scrollbar = null;

		[UnityEngine.SerializeField]
		private UnityEngine.UI.Text typeText = null;

		[UnityEngine.SerializeField]
		private UnityEngine.UI.InputField inputField = null;

		private bool shouldDisplayTypeCursor = true;
		private UnityEngine.Color defaultTextColor;

		/// <summary>
		/// Holds lines that arrive while the console is closed until OpenConsole or a change
		/// handler flushes them in arrival order.
		/// </summary>
		private System.Collections.Generic.Queue<string> consoleEntries;
		private int inputIndex;
		private string consoleString;
		private string lastCommandString;

		// some ascii reference table helpers
		private static UnityEngine.ILogger m_Logger = new UnityEngine.Logger(UnityEngine.Debug.unityLogger);
		/// <summary>
		/// Appended by UpdateTypeText as a visible cursor after the typed text.
		/// </summary>
		private const string SPLIT = "<color=cyan>|</color>";
		private const char APOSTROPHE = (char)(39);
		private const char SPACE = (char)(32);
		private const char BACKSPACE = (char)(8);
		private const char NEW_LINE = (char)(10);
		private const char RETURN = (char)(13);
		private const string LOG_TAG = "Console";
		#endregion

		#region Public_Properties
		/// <summary>
		/// m_Logger is switched off in the constructor, so the Enable and Disable log lines stay
		/// silent unless logEnabled is turned back on.
		/// </summary>
		private static bool ShouldLog => m_Logger.logEnabled;

		public static bool IsOpen => IsInited && instance.enabled;

		/// <summary>
		/// The first child holds the visible panel that OpenConsole and CloseConsole show and hide.
		/// </summary>
		public UnityEngine.GameObject ActivateGO => instance.transform.GetChild(0).gameObject;
		#endregion

		public Console()
		{
			m_Logger.logEnabled = false;
		}

		protected override void AwakeSetup()
		{
			base.AwakeSetup();

			Instantiate(cudlrServer, transform);

			consoleEntries = new System.Collections.Generic.Queue<string>();

			defaultTextColor = typeText.color;

			// Subscribing here and not in Enable lets messages queue while the console is closed.
			SubscribeLifetimeEvents(true);
			// Starts closed; ToggleConsole or setting enabled to true opens it.
			enabled = false;
		}

		protected override void Destroy()
		{
			SubscribeLifetimeEvents(false);
		}

		protected override void Enable()
		{
			if (ShouldLog)
				m_Logger.Log(LOG_TAG, "OnEnable");

			// The console passes itself to the cursor and timescale services when opening and
			// again in Disable when closing.
			ServiceLocator<CursorProvider>.GetService().UnlockCursor(this);
			ServiceLocator<TimescaleProvider>.GetService().Pause(this);

			OpenConsole();
		}

		protected override void Disable()
		{
			if (ShouldLog)
				m_Logger.Log(LOG_TAG, "OnDisable");

			CloseConsole();

			ServiceLocator<CursorProvider>.GetService().LockCursor(this);
			ServiceLocator<TimescaleProvider>.GetService().Resume(this);
		}

		private void SubscribeLifetimeEvents(bool subscribe)
		{
			if (subscribe)
			{
				CUDLR.Console.OnChange += HandleOnConsoleChangeExternally;
				CUDLR.Console.OnClear += HandleOnConsoleClear;

				OnConsoleChange += HandleOnConsoleChange;
			}
			else
			{
				CUDLR.Console.OnChange -= HandleOnConsoleChangeExternally;
				CUDLR.Console.OnClear -= HandleOnConsoleClear;

				OnConsoleChange -= HandleOnConsoleChange;
			}
		}

		private void Update()
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
			{
				if (inputField.text.IsNullOrEmpty() || inputField.text.Length == 0)
				{
					inputField.text = "exit";
					consoleString = inputField.text;
					// The index is 4, the length of the word "exit", so it points to the end of
					// the typed command.
					inputIndex = 4;
				}
				else
				{
					// Escape on a line that already has text clears the line.
					inputIndex = 0;
					inputField.text = string.Empty;
					consoleString = string.Empty;
				}
			}
			else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Backslash))
			{
				// Backslash puts the last submitted command back into the input field.
				consoleString = lastCommandString;
				inputField.text = consoleString;
			}
		}

		private void ClearTypeText()
		{
			consoleString = string.Empty;
			UpdateTypeText();
		}

		private void UpdateTypeText()
		{
			typeText.text = (shouldDisplayTypeCursor) ? consoleString + SPLIT : consoleString;
			// Puts the input index at the end of the text, or at 0 when the text is empty.
			inputIndex = consoleString.IsNullOrEmpty() ? 0 : consoleString.Length;
		}

		private void UpdateConsoleString(string s)
		{
			consoleEntries.Enqueue(s);
		}

		private void UpdateConsoleText()
		{
			while (consoleEntries.Count > 0)
				WriteLine(consoleEntries.Dequeue());
		}

		public void OpenConsole()
		{
			ActivateGO.SetActive(true);
			UpdateConsoleText();

			if (UnityEngine.EventSystems.EventSystem.current != null)
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(inputField.gameObject);

			OnEnterConsoleGlobal.Fire(this, System.EventArgs.Empty);
		}

		public void CloseConsole()
		{
			ActivateGO.SetActive(false);
			OnExitConsoleGlobal.Fire(this, System.EventArgs.Empty);
		}

		#region Event_Handlers
		public static void ToggleConsole() => instance.enabled = !instance.enabled;

		// Escape on an empty line types this command.
		[CUDLR.Command("exit", "closes the console")]
		public static void ExitConsole() => instance.enabled = false;

		// from our own console
		private void HandleOnConsoleChange(object sender, EventArgs<string> e)
		{
			UpdateConsoleString(e.Value);
			if (enabled)
				UpdateConsoleText();
		}

		// from remote CUDLR console
		private void HandleOnConsoleChangeExternally(string s)
		{
			UpdateConsoleString(s);
			if (enabled)
				UpdateConsoleText();
		}

		private void HandleOnConsoleClear(object sender, System.EventArgs e)
		{
			// Clearing drops both the queued lines and the lines already shown.
			consoleEntries.Clear();
			textPoolPanel.DeactivateAllPoolables();
		}
		#endregion

		#region Unity_Button_Callbacks
		public void OnSubmit()
		{
			consoleString = inputField.text;
			CUDLR.Console.Run(consoleString);
			lastCommandString = consoleString;

			// The feedback coroutines start only while the panel is active.
			if (ActivateGO.activeInHierarchy)
				StartCoroutine(SubmitRoutine());
		}

		private System.Collections.IEnumerator SubmitRoutine()
		{
			// The green flash runs alongside the scroll, and the routine waits only for the
			// scroll.
			StartCoroutine(ColorFlashRoutine(UnityEngine.Color.green));
			yield return StartCoroutine(ScrollDownRoutine());
		}

		private System.Collections.IEnumerator ColorFlashRoutine(UnityEngine.Color c)
		{
			typeText.color = c;
			yield return null;
			// The text returns to its default color after one frame.
			typeText.color = defaultTextColor;
		}

		private System.Collections.IEnumerator ScrollDownRoutine()
		{
			if (scrollbar == false) yield break;
			while (scrollbar.value > 0)
			{
				// Unscaled time is used because the console pauses the timescale; at 5 per second,
				// a full scrollbar at 1 reaches the bottom in 0.2 seconds.
				scrollbar.value -= 5 * UnityEngine.Time.unscaledDeltaTime;
				yield return null;
			}

			scrollbar.value = 0;
		}

		private UnityEngine.UI.Text GenerateTextObject(string content)
		{
			var result = textPoolPanel.GetPooledComponent();
			// When the pool gives no text object, the line is dropped.
			if (result == null)
				return null;

			result.text = content;
			result.transform.SetParent(textPoolPanel.transform, false);
			result.transform.localScale = UnityEngine.Vector3.one;
			result.gameObject.SetActive(true);

			return result;
		}
		#endregion

		#region Public_Methods
		public void WriteLine(string content, params object[] args)
		{
			WriteLine(string.Format(content, args));
		}

		public void WriteLine(string content)
		{
			// Each line starts with a bullet and the current short time in italics inside angle
			// brackets, followed by the content.
			GenerateTextObject(string.Format("•<<i>{0}</i>> {1}", System.DateTime.Now.ToShortTimeString(), content));
		}
		#endregion
	}

}
