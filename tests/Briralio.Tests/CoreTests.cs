/*
 * Exercises the game's core on the headless TestGame loop. Each test starts with TestGame.Reset,
 * so singletons, listeners and settings from earlier tests do not carry over. Most tests then Boot
 * and drive frames, keys and console commands. They check the manager singletons, the service
 * locators, the global event queue, the game state and time scale, and the generic StateMachine
 * run by a throwaway owner. The helpers at the top type console commands, press keys over two
 * frames, and count sound channels by the name of their parent object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Briralio;
using Common;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The core of the game: the boot chain, the running GameInstance, the singletons, services and
/// event bus, and the state machine the actors run on.
/// </summary>
public class CoreTests
{
	/// <summary>
	/// Types a line into the open debug console and submits it, as a player does.
	/// </summary>
	private static void Submit(string line)
	{
		Briralio.Console console = Singleton<Briralio.Console>.instance;
		// Writes the line straight into the console's InputField and submits it, skipping the
		// typing. Callers open the console with BackQuote first.
		console.GetComponentInChildren<InputField>().text = line;
		console.OnSubmit();
		// One frame lets whatever the command queued be dispatched before the caller asserts.
		TestGame.Frames(1);
	}

	/// <summary>
	/// The audio sources of the standard sound effects provider's "SFX Service" object.
	/// </summary>
	private static int SFXChannelCount()
	{
		// Counts only sources parented directly to an object named SFX Service. A sound provider
		// without that object therefore yields 0.
		int count = 0;
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.transform.parent && source.transform.parent.name == "SFX Service")
				count++;
		return count;
	}

	private static void PressKey(KeyCode key)
	{
		// Down for one frame, up for the next: the input sees one press and one release. A toggle
		// such as BackQuote therefore flips once per call.
		Input.SetKey(key, true);
		TestGame.Frames(1);
		Input.SetKey(key, false);
		TestGame.Frames(1);
	}

	#region Jobs
	[Fact]
	public void Start_CreatesTheManagersAndServices_AndFallsBackToDesktopWithoutSteam()
	{
		TestGame.Reset();

		// Boot must leave every manager singleton created and every provider registered with its
		// ServiceLocator.
		TestGame.Boot();

		Assert.True(Singleton<GameManager>.IsInited);
		Assert.True(Singleton<EventManager>.IsInited);
		Assert.True(Singleton<Briralio.InputManager>.IsInited);
		Assert.True(Singleton<EntityManager>.IsInited);
		Assert.True(Singleton<BattleManager>.IsInited);
		Assert.True(Singleton<ShaderManager>.IsInited);
		Assert.True(Singleton<Briralio.Console>.IsInited);

		Assert.NotNull(ServiceLocator<LogProvider>.GetService());
		Assert.NotNull(ServiceLocator<TimescaleProvider>.GetService());
		Assert.NotNull(ServiceLocator<SerializationProvider>.GetService());
		Assert.NotNull(ServiceLocator<SFXProvider>.GetService());
		Assert.NotNull(ServiceLocator<MusicProvider>.GetService());
		Assert.NotNull(ServiceLocator<ParticleFXProvider>.GetService());
		Assert.NotNull(ServiceLocator<PopupProvider>.GetService());
		Assert.NotNull(ServiceLocator<SettingsProvider>.GetService());
		Assert.NotNull(ServiceLocator<DataProvider>.GetService());
		Assert.NotNull(ServiceLocator<ResolutionProvider>.GetService());
		Assert.NotNull(ServiceLocator<NotificationProvider>.GetService());
		Assert.NotNull(ServiceLocator<CursorProvider>.GetService());
		Assert.NotNull(ServiceLocator<AchievementProvider>.GetService());
		Assert.NotNull(ServiceLocator<RecordsProvider>.GetService());

		// No Steam environment variable is set here, so the desktop controller is expected and the
		// log must mention the fallback.
		Assert.IsType<GamePlatformController_Desktop>(GameManager.GameInstance.PlatformController);
		Assert.Contains("Falling back to default desktop", TestGame.Log);
	}

	[Fact]
	public void Language_IsEnglishAtStart_AndFrenchIsRefused()
	{
		TestGame.Reset();
		TestGame.Boot();

		Assert.Equal(SystemLanguage.English, GameManager.CurrentLanguage);
		Assert.Contains("Current language now English.", TestGame.Log);

		// Opens the console so the typed command runs.
		PressKey(KeyCode.BackQuote);
		Submit("language French");

		// The refusal is logged and the language stays English.
		Assert.Contains("French is not supported.", TestGame.Log);
		Assert.Equal(SystemLanguage.English, GameManager.CurrentLanguage);
	}

	[Fact]
	public void TargetFrameRateAndVSync_AreClamped()
	{
		TestGame.Reset();
		TestGame.Boot();
		PressKey(KeyCode.BackQuote);

		// The test expects out-of-range inputs to be clamped. Target fps 5 gives 16 and 300 gives
		// 120. Vsync 3 gives 2 and -1 gives 0.
		Submit("target fps 5");
		Assert.Equal(16, Application.targetFrameRate);
		Submit("target fps 300");
		Assert.Equal(120, Application.targetFrameRate);

		Submit("vsync 3");
		Assert.Equal(2, QualitySettings.vSyncCount);
		Submit("vsync -1");
		Assert.Equal(0, QualitySettings.vSyncCount);
	}

	[Fact]
	public void FocusReturning_SkipsAFrame_AndQuitting_EndsTheInstanceAndDisablesEveryBehaviour()
	{
		TestGame.Reset();
		TestGame.Boot();
		int heard = 0;
		EventManager.AddGlobalListener<LanguageChangeEvent>(e => heard++);

		// An event queued in the frame focus returns is skipped for one frame. After one frame
		// heard is still 0, and after two it is 1.
		EngineLoop.Broadcast("OnApplicationFocus", true);
		EventManager.QueueGlobalEvent(new LanguageChangeEvent(null));
		TestGame.Frames(1);
		Assert.Equal(0, heard);
		TestGame.Frames(1);
		Assert.Equal(1, heard);

		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		// Quit disables every MonoBehaviour, GameManager included. The event queued afterwards is
		// therefore never dispatched, and heard stays at 1.
		EngineLoop.Broadcast("OnApplicationQuit");

		// The services were cleaned up: the cursor provider frees the cursor.
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.All(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(), b => Assert.False(b.enabled));
		Assert.False(Singleton<GameManager>.instance.enabled);

		EventManager.QueueGlobalEvent(new LanguageChangeEvent(null));
		TestGame.Frames(1);
		Assert.Equal(1, heard);
	}

	[Fact]
	public void QueuedEvents_GoOutAfterTheirDelayInOrder_AndARemovedListenerHearsNothing()
	{
		TestGame.Reset();
		TestGame.Boot();
		var heard = new List<string>();
		// The second listener is added and removed before any event goes out, so REMOVED must
		// never appear.
		Action<IdEvent> listener = e => heard.Add(e.ID);
		Action<IdEvent> removed = e => heard.Add("REMOVED");
		EventManager.AddGlobalListener(listener);
		EventManager.AddGlobalListener(removed);
		EventManager.RemoveGlobalListener(removed);

		// Queued out of delay order. At sixty frames a second, 12 frames are 0.2 s and nothing is
		// due. 18 frames are 0.3 s, so only FIRST (0.25 s) has gone out. 33 frames are 0.55 s, so
		// SECOND and THIRD (0.5 s each) follow in the order they were queued.
		EventManager.QueueGlobalEvent(new IdEvent(null, "SECOND", 0.5f));
		EventManager.QueueGlobalEvent(new IdEvent(null, "FIRST", 0.25f));
		EventManager.QueueGlobalEvent(new IdEvent(null, "THIRD", 0.5f));

		TestGame.Frames(12);
		Assert.Empty(heard);
		TestGame.Frames(6);
		Assert.Equal(new[] { "FIRST" }, heard);
		TestGame.Frames(15);
		Assert.Equal(new[] { "FIRST", "SECOND", "THIRD" }, heard);
	}
	#endregion

	#region Boot and GameInstance rules
	[Fact]
	public void EventsQueuedBeforeTheEventManagerStarts_GoOut()
	{
		TestGame.Reset();
		int heard = 0;
		// The listener is added before Boot. The one LanguageChangeEvent the boot sends must still
		// reach it, exactly once.
		EventManager.AddGlobalListener<LanguageChangeEvent>(e => heard++);

		TestGame.Boot();

		Assert.Equal(1, heard);
	}

	[Fact]
	public void Begin_KeepsTheSteamControllerWhileItsServicesStart()
	{
		TestGame.Reset();
		// This variable selects the Steam controller. The finally block clears it so later tests
		// boot as desktop.
		Environment.SetEnvironmentVariable("BRIRALIO_STEAM", "1");
		try
		{
			TestGame.Boot();

			Assert.IsType<GamePlatformController_Steam>(GameManager.GameInstance.PlatformController);
			// The achievements provider saves while the controller initializes, into the Steam
			// user's folder.
			string steamFolder = Path.Combine(Application.persistentDataPath, "Steam", SteamUser.GetSteamID().m_SteamID.ToString());
			Assert.True(Directory.Exists(Path.Combine(steamFolder, "SaveData")));
			Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "Vanilla")));
		}
		finally
		{
			Environment.SetEnvironmentVariable("BRIRALIO_STEAM", null);
		}
	}

	[Fact]
	public void BackQuote_OpensAndClosesTheConsole_WhichPausesAndMarksTheState()
	{
		TestGame.Reset();
		TestGame.Boot();
		Assert.False(Briralio.Console.IsOpen);

		PressKey(KeyCode.BackQuote);

		Assert.True(Briralio.Console.IsOpen);
		// Opening the console both marks the Console state and stops time. Closing it restores
		// None and a time scale of 1.
		Assert.Equal(GameStateType.Console, GameManager.m_GameState);
		Assert.Equal(0f, Time.timeScale);

		PressKey(KeyCode.BackQuote);

		Assert.False(Briralio.Console.IsOpen);
		Assert.Equal(GameStateType.None, GameManager.m_GameState);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void State_FollowsTheEventsThatMarkEachState()
	{
		TestGame.Reset();
		TestGame.Boot();

		// Each queued event is dispatched after one frame and moves m_GameState.
		EventManager.QueueGlobalEvent(new SceneChangeBeginEvent(null, SceneID.Title));
		TestGame.Frames(1);
		Assert.Equal(GameStateType.SceneTransition, GameManager.m_GameState);

		EventManager.QueueGlobalEvent(new PauseEvent(null));
		TestGame.Frames(1);
		Assert.Equal(GameStateType.Pause, GameManager.m_GameState);
		Assert.Equal(0f, Time.timeScale);

		// A resume pops the pause, whatever base state was set under it meanwhile.
		EventManager.QueueGlobalEvent(new GameOverEvent(null));
		EventManager.QueueGlobalEvent(new ResumeEvent(null));
		TestGame.Frames(1);
		Assert.Equal(GameStateType.GameOver, GameManager.m_GameState);
		Assert.Equal(1f, Time.timeScale);

		// A resume with no pause (the pause menu closing at load) changes nothing.
		EventManager.QueueGlobalEvent(new ResumeEvent(null));
		TestGame.Frames(1);
		Assert.Equal(GameStateType.GameOver, GameManager.m_GameState);
	}
	#endregion

	#region Singletons, services and events
	[Fact]
	public void Singleton_DuplicateDestroysItself_AndTheInstanceClearsWhenDestroyed()
	{
		TestGame.Reset();
		// Init creates the single EntityManager. A second component added by hand must destroy
		// itself within a frame, leaving the first as the instance, named after its type.
		Singleton<EntityManager>.Init();
		EntityManager first = Singleton<EntityManager>.instance;

		new GameObject("Duplicate").AddComponent<EntityManager>();
		TestGame.Frames(1);

		Assert.Same(first, Singleton<EntityManager>.instance);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<EntityManager>());
		Assert.Equal("EntityManager", first.gameObject.name);

		// Destroying the instance's object must clear IsInited, so a later Init can create a fresh
		// one.
		UnityEngine.Object.Destroy(first.gameObject);
		TestGame.Frames(1);

		Assert.False(Singleton<EntityManager>.IsInited);
	}

	[Fact]
	public void Init_OnAPlainBehaviour_CreatesItOnce()
	{
		TestGame.Reset();

		// A second Init must find the existing SteamManager and not add another.
		Singleton<SteamManager>.Init();
		Singleton<SteamManager>.Init();

		Assert.True(Singleton<SteamManager>.IsInited);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SteamManager>());
	}

	[Fact]
	public void PersistentSingletons_SurviveASceneLoad_AndOthersDoNot()
	{
		TestGame.Reset();
		TestGame.Boot();

		// A plain Unity scene load keeps GameManager and Console but drops EntityManager.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Loading Screen");
		TestGame.Frames(1);

		Assert.True(Singleton<GameManager>.IsInited);
		Assert.True(Singleton<Briralio.Console>.IsInited);
		Assert.False(Singleton<EntityManager>.IsInited);
	}

	[Fact]
	public void ServiceToggle_SwapsProviders_AndCleansUpTheOldOne()
	{
		TestGame.Reset();
		TestGame.Boot();
		int changes = 0;
		// Counts every swap of the SFX service. Toggling off and on again gives 2.
		ServiceLocator<SFXProvider>.OnServiceChanged += (sender, e) => changes++;
		// The first start's settings have sound on.
		Assert.False(ServiceLocator<SFXProvider>.IsNullOrDefaultService());
		PressKey(KeyCode.BackQuote);

		// Off: the bare provider is the default service, and the standard one's objects are gone.
		Submit("sfx");
		Assert.True(ServiceLocator<SFXProvider>.IsNullOrDefaultService());
		Assert.Equal(0, SFXChannelCount());

		// Toggled back on, the standard provider returns with its ten channels under SFX Service.
		Submit("sfx");
		Assert.False(ServiceLocator<SFXProvider>.IsNullOrDefaultService());
		Assert.Equal(10, SFXChannelCount());
		Assert.Equal(2, changes);
	}

	[Fact]
	public void RaisedEvents_GoOutAtOnce_ToListenersOfTheExactTypeOrTakingAnyGameEvent()
	{
		TestGame.Reset();
		var heard = new List<string>();
		// A local function taking the base GameEvent, registered for SpecialBeginEvent. It must
		// hear the raise, while the SpecialEndEvent listener hears nothing.
		void AnyEvent(GameEvent e) => heard.Add(e.m_Name);
		EventManager.AddGlobalListener<SpecialBeginEvent>(AnyEvent);
		EventManager.AddGlobalListener<SpecialEndEvent>(e => heard.Add("end"));

		// RaiseGlobalEvent dispatches at once, with no frame run, unlike QueueGlobalEvent.
		EventManager.RaiseGlobalEvent(new SpecialBeginEvent(null, null, 3, 0));

		Assert.Equal(new[] { "SpecialBeginEvent" }, heard);
	}
	#endregion

	#region StateMachine
	/// <summary>
	/// Runs a state machine in its Update, as actors run theirs.
	/// </summary>
	private class FsmOwner : MonoBehaviour
	{
		/// <summary>
		/// Public so the tests can assign it after AddComponent. Update steps it each frame with
		/// the frame's delta time.
		/// </summary>
		public StateMachine<ActionType, FsmOwner> fsm;
		/// <summary>
		/// Ordered log of every Enter, Execute and Exit call made by the RecordingStates.
		/// </summary>
		public List<string> calls = new List<string>();

		private void Update()
		{
			fsm.m_Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Logs each callback into the owner's calls list, tagged with the state's name.
	/// </summary>
	private class RecordingState : State<ActionType, FsmOwner>
	{
		private readonly string name;

		public RecordingState(string name)
		{
			this.name = name;
		}

		public override void Enter(FsmOwner owner) { owner.calls.Add("enter " + name); }
		public override void Execute(FsmOwner owner, float deltaTime) { owner.calls.Add("execute " + name); }
		public override void Exit(FsmOwner owner) { owner.calls.Add("exit " + name); }
	}

	/// <summary>
	/// Registers three states keyed by ActionType. No state is entered and the machine is not
	/// activated here.
	/// </summary>
	private static FsmOwner NewFsmOwner()
	{
		FsmOwner owner = new GameObject("Owner").AddComponent<FsmOwner>();
		owner.fsm = new StateMachine<ActionType, FsmOwner>(owner);
		owner.fsm.AddState(ActionType.Idle, new RecordingState("idle"));
		owner.fsm.AddState(ActionType.Walk, new RecordingState("walk"));
		owner.fsm.AddState(ActionType.KnockedDown, new RecordingState("knocked"));
		return owner;
	}

	[Fact]
	public void StateMachine_ChangeState_ExitsTheOldAndEntersTheNew_AndTheGlobalStateRunsFirst()
	{
		TestGame.Reset();
		FsmOwner owner = NewFsmOwner();
		owner.fsm.SetGlobalState(new RecordingState("global"));
		owner.fsm.ChangeState(ActionType.Idle);
		owner.fsm.Activate();

		TestGame.Frames(1);
		owner.fsm.ChangeState(ActionType.Walk);
		TestGame.Frames(1);

		// In each frame, the global state's Execute runs before the current state's. The change
		// exits idle before entering walk, and idle is then the previous state.
		Assert.Equal(new[] { "enter idle", "execute global", "execute idle", "exit idle", "enter walk", "execute global", "execute walk" }, owner.calls);
		Assert.True(owner.fsm.IsInState(ActionType.Walk));
		Assert.Same(owner.fsm.GetStateByID(ActionType.Idle), owner.fsm.GetPreviousState());
	}

	[Fact]
	public void StateMachine_RevertToPreviousState_ReturnsFromABlipBeforeThePreviousState()
	{
		TestGame.Reset();
		FsmOwner owner = NewFsmOwner();
		owner.fsm.ChangeState(ActionType.Idle);
		owner.fsm.ChangeState(ActionType.Walk);
		owner.fsm.Activate();

		// KnockedDown is pushed as a blip over Walk. The first revert pops the blip back to Walk
		// rather than going to the previous state.
		owner.fsm.PushBlipState(ActionType.KnockedDown);
		owner.fsm.RevertToPreviousState();
		TestGame.Frames(1);
		Assert.True(owner.fsm.IsInState(ActionType.Walk));

		// With no blip left, the previous state (KnockedDown, left just now) is the way back.
		owner.fsm.RevertToPreviousState();
		Assert.True(owner.fsm.IsInState(ActionType.KnockedDown));
	}

	[Fact]
	public void StateMachine_WithNoStates_DoesNotActivate()
	{
		TestGame.Reset();
		FsmOwner owner = new GameObject("Owner").AddComponent<FsmOwner>();
		// Only a global state is given and AddState is never called. Activate must refuse, so no
		// callback runs.
		owner.fsm = new StateMachine<ActionType, FsmOwner>(owner, new RecordingState("idle"));

		owner.fsm.Activate();
		TestGame.Frames(1);

		Assert.False(owner.fsm.IsActivated);
		Assert.Empty(owner.calls);
	}

	[Fact]
	public void StateMachine_BeforeAnyStateOrAfterDeactivate_IsInNoState()
	{
		TestGame.Reset();
		FsmOwner owner = NewFsmOwner();

		// A blip pushed before Activate still calls Enter at once.
		owner.fsm.PushBlipState(ActionType.KnockedDown);
		Assert.Equal(new[] { "enter knocked" }, owner.calls);

		owner.fsm.Activate();
		// After Deactivate the machine reports no state, not even the blip entered earlier.
		owner.fsm.Deactivate();
		Assert.False(owner.fsm.IsInState(ActionType.KnockedDown));
	}
	#endregion

	#region Shared helpers
	[Fact]
	public void RectSetters_ChangeTheCallersRect()
	{
		Rect rect = new Rect(0f, 0f, 1f, 1f);

		// Rect is a struct, so these setters must change the caller's own variable, not a copy.
		rect.SetX(2f);
		rect.SetY(3f);
		rect.SetWidth(4f);
		rect.SetHeight(5f);

		Assert.Equal(new Rect(2f, 3f, 4f, 5f), rect);
	}

	[Fact]
	public void RelativeDate_ADayAndAFewHoursAgo_ReadsYesterday()
	{
		// Thirty hours back in UTC must be worded as yesterday.
		Assert.Equal("yesterday", DateTime.UtcNow.AddHours(-30).ToRelativeDateStringUtc());
	}

	[Fact]
	public void Tuples_WithANullElement_CompareAndServeAsDictionaryKeys()
	{
		Tuple<string, string> tuple = new Tuple<string, string>(null, "b");

		// Distinct instances with the same elements, one of them null, must be equal under == and
		// must hash alike, so the lookup finds the stored entry.
		Assert.True(tuple == new Tuple<string, string>(null, "b"));
		Assert.True(tuple != new Tuple<string, string>("a", "b"));
		var lookup = new Dictionary<Tuple<string, string>, int> { { tuple, 1 } };
		Assert.Equal(1, lookup[new Tuple<string, string>(null, "b")]);
	}
	#endregion
}
