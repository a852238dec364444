namespace Briralio
{
	/// <summary>
	/// Controller responsible for doing platform setup.
	/// </summary>
	public abstract class GamePlatformController
	{
		/// <summary>
		/// Number of seconds to show a 'Game Saved' message after the player requested saving a game.
		/// </summary>
		private const float SAVE_DATA_MESSAGE_DURATION = 3f;
		private const string LOG_TAG = "Game Platform Controller";

		#region Overridable Methods
		/// <summary>
		/// Performs any cleanup needed for the platform controller.
		/// </summary>
		public abstract void Cleanup();
		/// <summary>
		/// Event handler on when a controller is disconnected.
		/// </summary>
		/// <param name="id">The id of the controller that was disconnected.</param>
		public abstract void OnControllerDisconnected(int id);
		#endregion

		/// <summary>
		/// Performs all of the necessary setup for the platform.
		/// </summary>
		/// <returns>True if the setup was a success.</returns>
		public bool Init()
		{
			// Platform-specific initialization runs first; if it fails, no services are registered
			// and the caller can retry with another controller.
			bool success = Initialize();

			if(!success)
				return false;

			// Perpetual services are registered before the platform-dependent ones, so a
			// subclass's mutable setup can rely on them being present.
			SetupPerpetualServiceProviders();
			SetupMutableServiceProviders();

			return success;
		}

		protected virtual bool Initialize()
		{
			IniUtility.Init();

			return true;
		}

		/// <summary>
		/// Requires the achievement, records and notification services to be registered, which
		/// means Init must have succeeded first.
		/// </summary>
		public virtual bool SaveData()
		{
			ServiceLocator<AchievementProvider>.GetService().Save();
			ServiceLocator<RecordsProvider>.GetService().Save();

			ServiceLocator<NotificationProvider>.GetService().EnqueueMessage(MessageType.GameSaved, SAVE_DATA_MESSAGE_DURATION);

			return true;
		}

		private void SetupPerpetualServiceProviders()
		{
			SetupService<LogProvider>(new LogProvider_Standard());
			SetupService<TimescaleProvider>(new TimescaleProvider_Standard());
			SetupService<SerializationProvider>(new SerializationProvider_Standard(SerializationMethod.Binary));
			SetupService<SFXProvider>(new SFXProvider_Standard());
			SetupService<MusicProvider>(new MusicProvider_Standard(1f));
			SetupService<ParticleFXProvider>(new ParticleFXProvider_Standard());
			SetupService<PopupProvider>(new PopupProvider_Standard());
			SetupService<SettingsProvider>(new SettingsProvider_Standard());
			SetupService<DataProvider>(new DataProvider_Standard());
			SetupService<ResolutionProvider>(new ResolutionProvider());
			SetupService<NotificationProvider>(new NotificationProvider_Standard());
		}
		/// <summary>
		/// Subclasses replace this to supply their own cursor, achievement and records providers;
		/// the base version registers the standard set.
		/// </summary>
		protected virtual void SetupMutableServiceProviders()
		{
			SetupService<CursorProvider>(new CursorProvider_Standard());
			SetupService<AchievementProvider>(new AchievementProvider_Standard());
			SetupService<RecordsProvider>(new RecordsProvider_Standard());
		}
		/// <summary>
		/// Registering a second provider for the same type replaces the first one through the
		/// locator.
		/// </summary>
		protected void SetupService<T>(T serviceProvider) where T : Service, new()
		{
			ServiceLocator<T>.Provide(serviceProvider);
		}
		/// <summary>
		/// The backquote key opens the debug console; a platform can override this to use a
		/// different trigger.
		/// </summary>
		public virtual bool HasConsoleInput()
		{
			return UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.BackQuote);
		}
	}
}
