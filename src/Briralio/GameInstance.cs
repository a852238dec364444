using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// The running game session. It keeps the platform controller, drives the event queue and the
	/// per-frame work each unscaled frame (except the frames skipped after a focus change), opens
	/// and closes the debug console, and keeps the game state: a base state (menu, game, scene
	/// transition...) under a stack of states that last a while (pause, console, special).
	/// </summary>
	public class GameInstance
	{
		public GamePlatformController PlatformController { get; private set; }

		public GameStateType State { get { return stateStack.Count > 0 ? stateStack[stateStack.Count - 1] : baseState; } }

		/// <summary>
		/// Whether the debug console can be opened.
		/// </summary>
		public bool IsConsoleAvailable { get; protected set; }

		private GameStateType baseState = GameStateType.None;
		private List<GameStateType> stateStack = new List<GameStateType>();
		private int frameSkips;

		/// <summary>
		/// The controller is kept before its Init, since the services it registers read it (save
		/// folders), and dropped again when Init fails.
		/// </summary>
		public bool Begin(GamePlatformController controller)
		{
			PlatformController = controller;

			if(!controller.Init())
			{
				PlatformController = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Saves the game's data, then cleans up the platform controller and the services, in the
		/// reverse order of their registration.
		/// </summary>
		public virtual void End()
		{
			if(PlatformController != null)
			{
				PlatformController.SaveData();
				PlatformController.Cleanup();
			}

			CleanupService<RecordsProvider>();
			CleanupService<AchievementProvider>();
			CleanupService<CursorProvider>();
			CleanupService<NotificationProvider>();
			CleanupService<ResolutionProvider>();
			CleanupService<DataProvider>();
			CleanupService<SettingsProvider>();
			CleanupService<PopupProvider>();
			CleanupService<ParticleFXProvider>();
			CleanupService<MusicProvider>();
			CleanupService<SFXProvider>();
			CleanupService<SerializationProvider>();
			CleanupService<TimescaleProvider>();
			CleanupService<LogProvider>();
		}

		private static void CleanupService<T>() where T : Service
		{
			T service = ServiceLocator<T>.GetService();
			if(service != null)
				service.Cleanup();
		}

		public void Update(float deltaTime)
		{
			if(frameSkips > 0)
			{
				frameSkips--;
				return;
			}

			EventManager.m_Update(deltaTime);

			if(IsConsoleAvailable && PlatformController != null && PlatformController.HasConsoleInput() && Singleton<Console>.IsInited)
				Console.ToggleConsole();

			m_Update(deltaTime);
		}

		/// <summary>
		/// The game's own per-frame work.
		/// </summary>
		protected virtual void m_Update(float deltaTime)
		{
		}

		public void QueueFrameSkips(int frames)
		{
			frameSkips = Mathf.Max(frameSkips, frames);
		}

		#region State
		/// <summary>
		/// Replaces the base state; the states stacked above it stay.
		/// </summary>
		protected void ChangeState(GameStateType state)
		{
			baseState = state;
		}

		protected void PushState(GameStateType state)
		{
			stateStack.Add(state);
		}

		/// <summary>
		/// Removes the latest push of the state, if any, wherever it is in the stack.
		/// </summary>
		protected void PopState(GameStateType state)
		{
			int index = stateStack.LastIndexOf(state);
			if(index >= 0)
				stateStack.RemoveAt(index);
		}
		#endregion
	}
}
