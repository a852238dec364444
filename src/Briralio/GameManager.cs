/*
 * Persistent singleton that starts the game. On awake it builds the GameInstance on the Steam
 * platform controller, falls back to the desktop controller when Steam setup fails, and then picks
 * a supported language. Each frame it drives GameInstance with unscaled time and passes pause,
 * focus and quit notifications on to it. Static setters change frame rate, vsync, friendly fire
 * and aspect, and swap the audio, particle and popup services in the ServiceLocator between full
 * and base-class providers; most of these are exposed as cheat-gated console commands. Save and
 * load paths are built under the persistent data path in a per-platform folder.
 */
using System.IO;
using UnityEngine;

using Steamworks;
using CUDLR;
using System;
namespace Briralio
{
	/// <summary>
	/// Controller responsible for persistent game service providers and cleaning.
	/// </summary>
	public sealed class GameManager : PersistentSingleton<GameManager>
	{
		#region System Properties
		/// <summary>
		/// The running game instance.
		/// </summary>
		public static GameInstance GameInstance { get; private set; }
		/// <summary>
		/// Current selected game mode.
		/// </summary>
		public static GameMode m_GameMode { get { return instance.gameMode; } }
		/// <summary>
		/// Current game state.
		/// </summary>
		public static GameStateType m_GameState { get { return GameInstance != null ? GameInstance.State : GameStateType.None; } }
		/// <summary>
		/// Whether debug console is available, aka is cheevs locked?
		/// </summary>
		private static bool IsConsoleAvailable { get { return GameInstance.IsConsoleAvailable; } }
		/// <summary>
		/// Looked up from the ServiceLocator on every read, so it always returns whichever provider
		/// is registered at that moment.
		/// </summary>
		private NotificationProvider MessageProvider { get { return ServiceLocator<NotificationProvider>.GetService(); } }
		#endregion

		#region Debug
		/// <summary>
		/// Set in the inspector and changed at run time only through SetGameMode; the static
		/// m_GameMode property reads it through the singleton instance.
		/// </summary>
		[SerializeField]
		private GameMode gameMode;

		/// <summary>
		/// For debugging, if OnGUI should draw.
		/// </summary>
		public static bool shouldDrawOnGui;
		#endregion

		#region System Variables
		/// <summary>
		/// Whether friendly fire is enabled.
		/// </summary>
		public static bool friendlyFire = true;
		/// <summary>
		/// Gets the language picked by the player.
		/// </summary>
		public static UnityEngine.SystemLanguage CurrentLanguage { get; private set; }
		#endregion

		private const string LOG_TAG = "Game Manager";
		/// <summary>
		/// Platform folder used in save and load paths when the controller is not the Steam one.
		/// </summary>
		private const string VERSION_DIR = "Vanilla";
		private const string EMPTY = "";
		/// <summary>
		/// Number of frames GameInstance is asked to skip after resume, refocus and quit.
		/// </summary>
		private const int FRAME_SKIP = 1;
		private float previousTimeScale = 1f;

		protected override void AwakeSetup()
		{
			base.AwakeSetup();

			GameInstance = new GameInstance_Briralio();
			// A false return means the Steam controller could not be set up, and the same
			// GameInstance is then started again on the desktop controller.
			if(!GameInstance.Begin(new GamePlatformController_Steam()))
			{
				Debug.unityLogger.LogWarning(LOG_TAG, "Failed to initialize Steam Platform Controller.\nFalling back to default desktop...");
				GameInstance.Begin(new GamePlatformController_Desktop());
			}

			// SetLanguage rejects unsupported languages and the language already set, so a French
			// system, for example, logs "not supported" and English is applied instead.
			if(!SetLanguage(UnityEngine.Application.systemLanguage))
			{
				SetLanguage(SystemLanguage.English);
			}
		}

		protected override void Destroy()
		{

		}

		private void Update()
		{
			// Unscaled time keeps GameInstance updating even when Time.timeScale is zero.
			float deltaTime = Time.unscaledDeltaTime;

			GameInstance.Update(deltaTime);
		}
		public string GetFSMState()
		{
			return GameInstance.State.ToString();
		}

		protected override void Enable()
		{
		}
		protected override void Disable()
		{
		}

		public static void SetGameMode(GameMode mode)
		{
			// Returning early on the same mode avoids a repeated log line.
			if(mode == instance.gameMode)
				return;

			instance.gameMode = mode;

			Debug.unityLogger.Log(LOG_TAG, $"Game mode now {mode}");
		}
		private static bool SetLanguage(SystemLanguage lang)
		{
			// Returns false before the singleton is initialized or when the language is unchanged;
			// callers treat false as the signal to fall back.
			if(!IsInited || CurrentLanguage == lang)
				return false;

			if(lang == SystemLanguage.Unknown)
			{
				Debug.unityLogger.Log("Unknown language...");
				return false;
			}

			// English is the only accepted case; every other language is logged and rejected
			// without changing CurrentLanguage.
			switch(lang)
			{
				case SystemLanguage.English:
					CurrentLanguage = lang;
					break;

				default:
					Debug.unityLogger.Log(lang + " is not supported.");
					return false;
			}

			Debug.unityLogger.Log(LOG_TAG, string.Format("Current language now {0}.", lang.ToString()));
			// Listeners are told through a queued global event, and only after CurrentLanguage has
			// actually changed.
			EventManager.QueueGlobalEvent(new LanguageChangeEvent(instance));

			return true;
		}

		/// <summary>
		/// Sets targeted framerate to the given value. Clamps to between min(16) and max(120).
		/// </summary>
		public static void SetTargetFPS(int value)
		{
			value = Mathf.Clamp(value, 16, 120);

			Application.targetFrameRate = value;

			Debug.unityLogger.Log(LOG_TAG, $"Target Framerate now {value.ToString()}.");
		}
		public static void SetVSyncCount(int value)
		{
			// Unity reads 0 as not waiting for vertical blank, and 1 or 2 as waiting that many
			// blanks per frame; an input of 5 becomes 2.
			value = Mathf.Clamp(value, 0, 2);

			QualitySettings.vSyncCount = value;

			Debug.unityLogger.Log(LOG_TAG, $"VSync Count now {value.ToString()}.");
		}

		#region Debugging Commands
		[Command("target fps", "sets the target frames per second", requiresCheat: true)]
		public static void SetTargetFPS(string[] args)
		{
			if(args.Length < 1)
			{
				CUDLR.Console.Log("expected : object print <Target FPS int>");
				return;
			}

			int fps;
			// A failed parse leaves fps at 0, which SetTargetFPS then clamps to 16; "target fps
			// 300" ends at 120.
			int.TryParse(args[0], out fps);

			SetTargetFPS(fps);
		}

		[Command("vsync", "sets the vsync count (0-2)", requiresCheat: true)]
		public static void SetVSyncCount(string[] args)
		{
			if(args.Length < 1)
			{
				CUDLR.Console.Log("expected : object print <int>");
				return;
			}

			int count;
			// A failed parse leaves count at 0, which turns vsync off.
			int.TryParse(args[0], out count);

			SetVSyncCount(count);
		}

		[Command("language", "sets the current language", requiresCheat: true)]
		public static void SetLanguage(string[] args)
		{
			if(args.Length < 1)
			{
				CUDLR.Console.Log("expected : object print <Language>");
				return;
			}

			string str = args[0];

			try
			{
				// Enum.Parse matches member names case-sensitively and also accepts numeric
				// strings; any exception, including one for a name that is not a member, is caught
				// below and logged.
				SystemLanguage language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), str);

				// The bool result is ignored, so a valid but unsupported language produces only
				// SetLanguage's own log line.
				SetLanguage(language);
			}
			catch
			{
				UnityEngine.Debug.unityLogger.LogError(LOG_TAG, str + " is not a valid SystemLanguage");
			}
		}

		[Command("print game mode", "prints current game mode", requiresCheat: true)]
		public static void PrintGameMode()
		{
			CUDLR.Console.Log("Game Mode = " + m_GameMode);
		}
		[Command("print friendly fire", "prints friendly fire setting", requiresCheat: true)]
		public static void PrintFriendlyFire()
		{
			CUDLR.Console.Log("Friendly Fire = " + friendlyFire);
		}

		[Command("friendly fire", "toggles friendly fire", requiresCheat: true)]
		public static void ToggleFriendlyFire()
		{
			SetFriendlyFire(!friendlyFire);
		}

		[Command("sfx", "toggle soundfx", requiresCheat: true)]
		public static void ToggleSFX()
		{
			// A null or default registration counts as off, so this installs the full provider;
			// otherwise it registers a plain base-class instance. The popup, particle and music
			// toggles below follow the same pattern.
			if(ServiceLocator<SFXProvider>.IsNullOrDefaultService())
				SetSFX(true);
			else
				SetSFX(false);
		}
		[Command("popups", "toggle popups", requiresCheat: true)]
		public static void TogglePopups()
		{
			if(ServiceLocator<PopupProvider>.IsNullOrDefaultService())
				SetPopups(true);
			else
				SetPopups(false);
		}
		[Command("particlefx", "toggle particlefx", requiresCheat: true)]
		public static void ToggleParticleFX()
		{
			if(ServiceLocator<ParticleFXProvider>.IsNullOrDefaultService())
				SetVFX(true);
			else
				SetVFX(false);
		}

		[Command("music", "toggle music, turning back ON doesn't resume music...", requiresCheat: true)]
		public static void ToggleMusic()
		{
			if(ServiceLocator<MusicProvider>.IsNullOrDefaultService())
				SetMusic(true);
			else
				SetMusic(false);
		}

		[Command("ongui", "toggles OnGUI debug display", requiresCheat: true)]
		public static void ToggleOnGUI()
		{
			shouldDrawOnGui = !shouldDrawOnGui;
		}
		#endregion

		#region Mods
		public static void SetFriendlyFire(bool value)
		{
			// Nothing is printed when the value is unchanged; the toggle command always flips the
			// value, so it always prints.
			if(friendlyFire == value)
				return;

			friendlyFire = value;

			PrintFriendlyFire();
		}

		public static void SetEnforceAspect(bool value)
		{
			if(ResolutionManager.FixedAspectRatio == value)
				return;

			ResolutionManager.FixedAspectRatio = value;

			Debug.unityLogger.Log(LOG_TAG, "Fixed Aspect now " + value);
		}

		public static void SetSFX(bool value)
		{
			// Each call registers a new provider instance, even when the same kind is already
			// registered.
			if(value)
			{
				SFXProvider provider = new SFXProvider_Standard();
				ServiceLocator<SFXProvider>.Provide(provider);
			}
			else
			{
				SFXProvider provider = new SFXProvider();
				ServiceLocator<SFXProvider>.Provide(provider);
			}
		}
		public static void SetVFX(bool value)
		{
			if(value)
			{
				ParticleFXProvider provider = new ParticleFXProvider_Standard();
				ServiceLocator<ParticleFXProvider>.Provide(provider);
			}
			else
			{
				ParticleFXProvider provider = new ParticleFXProvider();
				ServiceLocator<ParticleFXProvider>.Provide(provider);
			}
		}
		public static void SetPopups(bool value)
		{
			if(value)
			{
				PopupProvider provider = new PopupProvider_Standard();
				ServiceLocator<PopupProvider>.Provide(provider);
			}
			else
			{
				PopupProvider provider = new PopupProvider();
				ServiceLocator<PopupProvider>.Provide(provider);
			}
		}

		public static void SetMusic(bool value)
		{
			if(value)
			{
				// Uses the same volume argument as the startup provider in GamePlatformController.
				MusicProvider provider = new MusicProvider_Standard(1f);
				ServiceLocator<MusicProvider>.Provide(provider);
			}
			else
			{
				MusicProvider provider = new MusicProvider();
				ServiceLocator<MusicProvider>.Provide(provider);
			}
		}
		#endregion

		public static string GetLegacyLoadDirectory(string appendDir = EMPTY)
		{
			// Unlike GetLoadDirectory, this adds no platform folder and does not create the
			// directory.
			string path = Application.persistentDataPath;

			if(!appendDir.IsNullOrEmpty())
				path = Path.Combine(path, appendDir);

			return path;
		}
		public static string GetLoadDirectory(params string[] appendDir)
		{
			string path = Application.persistentDataPath;
			string vanillaPath = path;

			// Steam accounts get a folder named after the Steam ID, so SteamUser must be usable
			// whenever the Steam controller is active.
			if(GameInstance.PlatformController is GamePlatformController_Steam)
			{
				vanillaPath = Path.Combine(vanillaPath, Path.Combine("Steam", SteamUser.GetSteamID().m_SteamID.ToString()));
			}
			else
				vanillaPath = Path.Combine(vanillaPath, VERSION_DIR);

			// vanilla files take priority
			if(Directory.Exists(vanillaPath))
				path = vanillaPath;

			// On desktop with no Vanilla folder, GetLoadDirectory("Saves") returns and creates
			// persistentDataPath/Saves; once Vanilla exists, it returns
			// persistentDataPath/Vanilla/Saves. Null or empty parts are skipped.
			foreach(var dir in appendDir)
			{
				if(!dir.IsNullOrEmpty())
					path = Path.Combine(path, dir);
			}
			if(!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return path;
		}
		public static string GetSaveDirectory(params string[] appendDir)
		{
			string path = Application.persistentDataPath;

			// Unlike GetLoadDirectory, the platform folder is always used here, whether or not it
			// already exists.
			if(GameInstance.PlatformController is GamePlatformController_Steam)
			{
				path = Path.Combine(path, Path.Combine("Steam", SteamUser.GetSteamID().m_SteamID.ToString()));
			}
			else
				path = Path.Combine(path, VERSION_DIR);

			foreach(var dir in appendDir)
			{
				if(!dir.IsNullOrEmpty())
					path = Path.Combine(path, dir);
			}
			// The whole chain is created if it is missing, so callers can write straight into the
			// returned path.
			if(!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return path;
		}

		private void UpdateCursorState()
		{
			// Asks the current cursor provider to reapply the cursor state once the app regains
			// control.
			ServiceLocator<CursorProvider>.GetService().UpdateCursorState();
		}

		#region Event Listeners
		public void OnApplicationPause(bool isPaused)
		{
			// Only resuming does anything; pausing is ignored here.
			if(!isPaused)
			{
				GameInstance.QueueFrameSkips(FRAME_SKIP);
				UpdateCursorState();
			}
		}
		public void OnApplicationFocus(bool hasFocus)
		{
			if(hasFocus)
			{
				GameInstance.QueueFrameSkips(FRAME_SKIP);
				UpdateCursorState();
			}
		}
		public void OnApplicationQuit()
		{
			// GameInstance is ended before any components are disabled.
			GameInstance.QueueFrameSkips(FRAME_SKIP);
			GameInstance.End();

			// Disabling every returned component stops their Update calls during shutdown.
			MonoBehaviour[] list = FindObjectsOfType<MonoBehaviour>();
			foreach(MonoBehaviour b in list)
			{
				b.enabled = false;
			}
		}
		#endregion
	}
}
