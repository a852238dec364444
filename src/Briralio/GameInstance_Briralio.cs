/*
 * Runs Briralio's game session. The constructor turns on the debug console and subscribes handlers
 * to the game's lifetime events and to the console's enter and exit, and End unsubscribes them
 * before the base cleanup. Scene, calendar and game-over events replace the base state, while
 * pause, special and console push and pop states above it, so the scene's state comes back once
 * they end. On each frame that is not skipped, after the event queue, m_Update drives the player,
 * light and screenshot managers and the per-frame services.
 */
using System;

namespace Briralio
{
	/// <summary>
	/// Briralio's session: the debug console is available, the state follows the game's events,
	/// pausing stops time, and each frame it drives the updates that nothing else calls.
	/// </summary>
	public class GameInstance_Briralio : GameInstance
	{
		public GameInstance_Briralio()
		{
			IsConsoleAvailable = true;

			SubscribeLifetimeEvents(true);
		}

		/// <summary>
		/// The listeners are removed first because EventManager's tables and the console's global
		/// events are static, so without this they would keep calling into the ended session.
		/// </summary>
		public override void End()
		{
			SubscribeLifetimeEvents(false);

			base.End();
		}

		protected override void m_Update(float deltaTime)
		{
			PlayerManager.m_Update(deltaTime);
			// LightManager's entry point needs its instance, which only stages have.
			if(Singleton<LightManager>.IsInited)
				LightManager.m_Update(deltaTime);
			ScreenshotManager.m_Update(IsConsoleAvailable);

			ServiceLocator<TimescaleProvider>.GetService().m_Update();
			ServiceLocator<MusicProvider>.GetService().m_Update();
			ServiceLocator<SFXProvider>.GetService().m_Update();
			ServiceLocator<AchievementProvider>.GetService().m_Update();
			ServiceLocator<NotificationProvider>.GetService().m_Update();
			ServiceLocator<CursorProvider>.GetService().Update();
		}

		/// <summary>
		/// The two branches must list the same handlers. A handler left out of the removal branch
		/// stays attached after End.
		/// </summary>
		private void SubscribeLifetimeEvents(bool subscribe)
		{
			if(subscribe)
			{
				EventManager.AddGlobalListener<SceneChangeBeginEvent>(HandleOnSceneChangeBegin);
				EventManager.AddGlobalListener<SceneChangeEndEvent>(HandleOnSceneChangeEnd);
				EventManager.AddGlobalListener<QueryCalendarSceneChangeEvent>(HandleOnCalendarQuery);
				EventManager.AddGlobalListener<GameOverEvent>(HandleOnGameOver);
				EventManager.AddGlobalListener<PauseEvent>(HandleOnPause);
				EventManager.AddGlobalListener<ResumeEvent>(HandleOnResume);
				EventManager.AddGlobalListener<SpecialBeginEvent>(HandleOnSpecialBegin);
				EventManager.AddGlobalListener<SpecialEndEvent>(HandleOnSpecialEnd);

				Console.OnEnterConsoleGlobal += HandleOnEnterConsole;
				Console.OnExitConsoleGlobal += HandleOnExitConsole;
			}
			else
			{
				EventManager.RemoveGlobalListener<SceneChangeBeginEvent>(HandleOnSceneChangeBegin);
				EventManager.RemoveGlobalListener<SceneChangeEndEvent>(HandleOnSceneChangeEnd);
				EventManager.RemoveGlobalListener<QueryCalendarSceneChangeEvent>(HandleOnCalendarQuery);
				EventManager.RemoveGlobalListener<GameOverEvent>(HandleOnGameOver);
				EventManager.RemoveGlobalListener<PauseEvent>(HandleOnPause);
				EventManager.RemoveGlobalListener<ResumeEvent>(HandleOnResume);
				EventManager.RemoveGlobalListener<SpecialBeginEvent>(HandleOnSpecialBegin);
				EventManager.RemoveGlobalListener<SpecialEndEvent>(HandleOnSpecialEnd);

				Console.OnEnterConsoleGlobal -= HandleOnEnterConsole;
				Console.OnExitConsoleGlobal -= HandleOnExitConsole;
			}
		}

		#region Event Listeners
		private void HandleOnSceneChangeBegin(GameEvent e)
		{
			ChangeState(GameStateType.SceneTransition);
		}

		private void HandleOnSceneChangeEnd(SceneChangeEndEvent e)
		{
			// Splash and title both map to MenuScene, and any scene not listed here, such as a
			// stage, counts as play: Demo in demo mode, Game otherwise. For example, ScoreTally
			// gives Highscores.
			switch(SceneManager.GetSceneID(e.SceneIndex))
			{
				case SceneID.None:
					ChangeState(GameStateType.None);
					break;
				case SceneID.Splash:
				case SceneID.Title:
					ChangeState(GameStateType.MenuScene);
					break;
				case SceneID.PlayerSelect:
					ChangeState(GameStateType.PlayerSelect);
					break;
				case SceneID.ScoreTally:
					ChangeState(GameStateType.Highscores);
					break;
				default:
					ChangeState(GameManager.m_GameMode == GameMode.Demo ? GameStateType.Demo : GameStateType.Game);
					break;
			}
		}

		private void HandleOnCalendarQuery(GameEvent e)
		{
			ChangeState(GameStateType.Calendar);
		}

		private void HandleOnGameOver(GameEvent e)
		{
			ChangeState(GameStateType.GameOver);
		}

		/// <summary>
		/// The pause menu only announces itself; stopping time is done here, released on resume.
		/// </summary>
		private void HandleOnPause(GameEvent e)
		{
			// Pause is pushed rather than set as the base state, so the scene's state is still
			// there when ResumeEvent pops it. The same instance is passed to Resume.
			PushState(GameStateType.Pause);
			ServiceLocator<TimescaleProvider>.GetService().Pause(this);
		}

		private void HandleOnResume(GameEvent e)
		{
			// PopState removes the latest Pause wherever it sits in the stack, so resuming still
			// works if the console was opened above the pause.
			PopState(GameStateType.Pause);
			ServiceLocator<TimescaleProvider>.GetService().Resume(this);
		}

		private void HandleOnSpecialBegin(GameEvent e)
		{
			PushState(GameStateType.Special);
		}

		private void HandleOnSpecialEnd(GameEvent e)
		{
			PopState(GameStateType.Special);
		}

		private void HandleOnEnterConsole(object sender, EventArgs e)
		{
			PushState(GameStateType.Console);
		}

		private void HandleOnExitConsole(object sender, EventArgs e)
		{
			PopState(GameStateType.Console);
		}
		#endregion
	}
}
