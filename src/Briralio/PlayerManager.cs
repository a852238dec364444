/*
 * Manages local players by reacting to global game events, tracking which player characters are
 * dead, and watching input devices so new players can join or reclaim a controller. Each frame the
 * static m_Update hands off to LocalUpdate, which first waits out a short delay after a device
 * reset. It then lets a button press refill a player whose device was cleared, and only otherwise
 * lets a new device add a PlayerInfo in the first free slot. Player records live in
 * PlayerSingleton, and this class reads them, adds to them, spawns the character prefab at its
 * slot position, colors it and binds its input handler. Start spawns characters for already-joined
 * players once scene loading ends, and the death handlers decide by game mode when to queue game
 * over.
 */
using InControl;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Briralio
{
    public class PlayerManager : Singleton<PlayerManager>
    {
        [Space]
        [SerializeField]
        private Player[] playerPrefab;
        [SerializeField]
        private Player demoPlayerPrefab;

        [Space]
        [SerializeField]
        private List<Vector3> playerPositions = new List<Vector3>
        {
            new Vector3(-1f, 1f, 0f),
            new Vector3(1f, 1f, 0f),
            new Vector3(-1f, -1f, 0f),
            new Vector3(1f, -1f, 0f)
        };

        Regulator deviceQueryRegulator;
        /// <summary>
        /// Starts at JOIN_DELAY, so joins and device recovery are ignored for the first 0.1
        /// unscaled seconds after load. HandleOnResetInputDevices restarts it.
        /// </summary>
        float lastResetTimer = JOIN_DELAY;
        const float JOIN_DELAY = 0.1f;

        /// <summary>
        /// Holds the victims of player deaths. As a set, a repeated death event for the same prop
        /// is counted once. ReviveEvent removes the entry.
        /// </summary>
        HashSet<Prop> deadPlayers = new HashSet<Prop>();

        /// <summary>
        /// Subscribes the five game-event handlers that Destroy removes. desktopDevice is static,
        /// so it is created once and shared with DesktopInputDevice.
        /// </summary>
        protected override void AwakeSetup()
        {
            EventManager.AddGlobalListener<GameOverCheckEvent>(HandleOnGameOverCheck);
            EventManager.AddGlobalListener<ResetInputDevicesEvent>(HandleOnResetInputDevices);
            EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.AddGlobalListener<ReviveEvent>(HandleOnRevive);
            EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);

            if (desktopDevice == null)
            {
                // Create the desktop input device
                desktopDevice = new InputDevice(DESKTOP);
            }

            // Setup the device query regulator with the same delay as resetting input devices
            deviceQueryRegulator = new Regulator(JOIN_DELAY);
        }
        /// <summary>
        /// Also removes the device attach and detach callbacks, which are only added in Start.
        /// </summary>
        protected override void Destroy()
        {
            EventManager.RemoveGlobalListener<GameOverCheckEvent>(HandleOnGameOverCheck);
            EventManager.RemoveGlobalListener<ResetInputDevicesEvent>(HandleOnResetInputDevices);
            EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.RemoveGlobalListener<ReviveEvent>(HandleOnRevive);
            EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);

            InControl.InputManager.OnDeviceDetached -= OnDeviceDetached;
            InControl.InputManager.OnDeviceAttached -= OnDeviceAttached;
        }
        /// <summary>
        /// Runs as a coroutine so spawning can wait for the end of the first frame and for scene
        /// loading to finish.
        /// </summary>
        IEnumerator Start()
        {
            // Game Over quickly in the event the player did not select enough players
            switch (GameManager.m_GameMode)
            {
                case GameMode.Duel:
                    // A duel needs at least two players, so with zero or one the game ends at
                    // once.
                    if (LocalPlayerCount <= 1)
                    {
                        EventManager.QueueGlobalEvent(new GameOverEvent(this, 0f));
                    }
                    break;

                default:
                    break;
            }

            // Listen to when a new InputDevice is connected.
            InControl.InputManager.OnDeviceDetached += OnDeviceDetached;
            InControl.InputManager.OnDeviceAttached += OnDeviceAttached;

            // Wait a frame to let singletons run their start and scene loading checks run
            yield return YieldUtility.EndOfFrame;

            // Polls once per frame until the scene manager reports loading is over.
            while (SceneManager.IsLoading)
                yield return null;

            switch (GameManager.m_GameMode)
            {
                case GameMode.Demo:
                    // Demo creates both the record and the character in one step, using the shared
                    // desktop device.
                    CreatePlayer(desktopDevice);
                    break;

                default:
                    // Create players for any slots without one
                    for (int i = 0; i < LocalPlayerCount; i++)
                    {
                        // Only slots with no spawned character and no retired player get one.
                        // Players that joined during play through CreatePlayerInfo are spawned
                        // here.
                        if (!Players[i].m_Player && !Players[i].HasRetired)
                        {
                            CreatePlayerFor(i);
                        }
                    }
                    break;
            }
        }

        #region Query & Joining
        /// <summary>
        /// Static per-frame entry point. It does nothing until the singleton exists or while the
        /// game is in one of the listed states.
        /// </summary>
        public static void m_Update(float unscaledDeltaTime)
        {
            if (Singleton<PlayerManager>.IsInited == false)
                return;

            switch (GameManager.m_GameState)
            {
                case GameStateType.Demo:
                case GameStateType.Console:
                case GameStateType.Pause:
                case GameStateType.Calendar:
                case GameStateType.GameOver:
                case GameStateType.Highscores:
                case GameStateType.SceneTransition:
                    return;
            }

            Singleton<PlayerManager>.instance.LocalUpdate(unscaledDeltaTime);
        }
        /// <summary>
        /// Order matters. The reset delay comes first, then recovery of device-less players, then
        /// joining, which is blocked in more states, when no continues are left, or when
        /// MAX_PLAYERS is reached.
        /// </summary>
        void LocalUpdate(float unscaledDeltaTime)
        {
            if (lastResetTimer > 0f)
            {
                lastResetTimer -= unscaledDeltaTime;
                return;
            }

            // If a player has lost its device and a press was just given to it, this frame ends.
            // If RecoverUpdate finds nothing, the join checks can still run.
            if (IsPlayerWithNoDevice() && RecoverUpdate())
                return;

            // Unlike the list in m_Update, this one includes Special. In that state the timer and
            // recovery still run, but no new player can join.
            switch (m_GameState)
            {
                case GameStateType.Demo:
                case GameStateType.Console:
                case GameStateType.Special:
                case GameStateType.Pause:
                case GameStateType.Calendar:
                case GameStateType.GameOver:
                case GameStateType.Highscores:
                case GameStateType.SceneTransition:
                    return;
            }

            // With no continues left, no one can join.
            if (Continues <= 0)
                return;

            // Query for additional Players
            if (LocalPlayerCount < MAX_PLAYERS)
            {
                // In arcade mode, joining uses the number keys instead of device buttons.
                if (InputManager.IsInArcade)
                {
                    JoinUpdate_Arcade();
                }
                else
                {
                    JoinUpdate();
                }
            }
        }

        /// <summary>
        /// The desktop device is checked first and ends the frame after one join. Controllers are
        /// then scanned, and several can join in one frame up to the cap in CreatePlayerInfo.
        /// IsPlayerUsingDevice is checked again for each device, so no device is assigned twice.
        /// </summary>
        void JoinUpdate()
        {
            // Check for Desktop input
            if (HasJoinableDesktopInput() && IsPlayerUsingDevice(desktopDevice) == false)
            {
                CreatePlayerInfo(desktopDevice);
                return;
            }

            // Check for an active device
            ReadOnlyCollection<InputDevice> activeDevices = InControl.InputManager.ActiveDevices;

            for (int i = activeDevices.Count - 1; i >= 0; i--)
            {
                if (JoinButtonWasPressedOnDevice(activeDevices[i]))
                {
                    if (IsPlayerUsingDevice(activeDevices[i]) == false)
                    {
                        CreatePlayerInfo(activeDevices[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Key 1 adds player id 0 through CreatePlayerInfo, which picks the first available slot.
        /// Key 2 adds id 1 straight to PlayerSingleton with a new arcade device. Each key is
        /// ignored while its id is already in use.
        /// </summary>
        void JoinUpdate_Arcade()
        {
            if (IsPlayerIDInUse(0) == false)
            {
                // Check for P1
                if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha1) || UnityEngine.Input.GetKeyDown(KeyCode.Keypad1))
                {
                    CreatePlayerInfo(new InputDevice(ARCADE_P1));
                }
            }
            if (IsPlayerIDInUse(1) == false)
            {
                // Check for P2
                if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha2) || UnityEngine.Input.GetKeyDown(KeyCode.Keypad2))
                {
                    PlayerSingleton.AddPlayer(new PlayerInfo(1, new InputDevice(ARCADE_P2)));
                }
            }
        }

        /// <summary>
        /// Gives at most one unused device per frame to the first player whose device is Null. It
        /// returns true only when such an assignment was attempted, so LocalUpdate can stop.
        /// </summary>
        bool RecoverUpdate()
        {
            // Check for Desktop input
            if (HasJoinableDesktopInput())
            {
                if (IsPlayerUsingDevice(desktopDevice) == false)
                {
                    // No player is using the device, so attempt to assign it to a player with null input
                    AssignDeviceToNull(desktopDevice);
                    return true;
                }
            }

            // Check for an active device
            ReadOnlyCollection<InputDevice> activeDevices = InControl.InputManager.ActiveDevices;

            for (int i = activeDevices.Count - 1; i >= 0; i--)
            {
                if (JoinButtonWasPressedOnDevice(activeDevices[i]))
                {
                    if (IsPlayerUsingDevice(activeDevices[i]) == false)
                    {
                        AssignDeviceToNull(activeDevices[i]);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// When unpaused, Space, either Control, Alt or Command key, Return, keypad Enter, or the
        /// left or right mouse button counts. When paused, only Space does, so the other keys and
        /// mouse clicks are not taken as a join.
        /// </summary>
        private bool HasJoinableDesktopInput()
        {
            return
                ((ServiceLocator<TimescaleProvider>.GetService().IsPaused == false && (
                UnityEngine.Input.GetKeyDown(KeyCode.Space) ||
                UnityEngine.Input.GetKeyDown(KeyCode.LeftControl) ||
                UnityEngine.Input.GetKeyDown(KeyCode.RightControl) ||
                UnityEngine.Input.GetKeyDown(KeyCode.LeftAlt) ||
                UnityEngine.Input.GetKeyDown(KeyCode.RightAlt) ||
                UnityEngine.Input.GetKeyDown(KeyCode.LeftCommand) ||
                UnityEngine.Input.GetKeyDown(KeyCode.RightCommand) ||
                UnityEngine.Input.GetKeyDown(KeyCode.Return) ||
                UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter) ||
                UnityEngine.Input.GetMouseButtonDown(0) ||
                UnityEngine.Input.GetMouseButtonDown(1))) ||
                (ServiceLocator<TimescaleProvider>.GetService().IsPaused && UnityEngine.Input.GetKeyDown(KeyCode.Space)));
        }

        #endregion

        #region Player Data
        /// <summary>
        /// Linear search comparing each record's spawned character with the actor. It returns null
        /// for any actor that is not a local player.
        /// </summary>
        public static PlayerInfo GetPlayerInfo(Actor a)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (a == Players[i].m_Player)
                    return Players[i];
            }
            return null;
        }

        #endregion


        #region Event Handlers
        /// <summary>
        /// Game over needs at least one death and at least as many deaths as players who can still
        /// play. For example, with 2 players, one retired without a character, and 1 dead, 1 &gt;=
        /// 2 - 1 queues game over.
        /// </summary>
        void HandleOnGameOverCheck(GameOverCheckEvent e)
        {
            if (Singleton<PlayerManager>.instance.deadPlayers.Count > 0 && Singleton<PlayerManager>.instance.deadPlayers.Count >= LocalPlayerCount - GetActiveRetiredPlayerCount())
            {
                EventManager.QueueGlobalEvent(new GameOverEvent(Singleton<PlayerManager>.instance, 0f));
            }
        }
        /// <summary>
        /// Pushes each local player's current character state into its record when a stage ends.
        /// </summary>
        void HandleOnLevelComplete(GameEvent e)
        {
            for (int i = 0; i < LocalPlayerCount; i++)
            {
                Players[i].UpdateStats();
            }
        }

        /// <summary>
        /// Clears every player's device to Null and restarts the join delay. Afterwards
        /// IsPlayerWithNoDevice is true, so the next presses reclaim players through RecoverUpdate
        /// instead of creating new ones.
        /// </summary>
        void HandleOnResetInputDevices(ResetInputDevicesEvent e)
        {
            lastResetTimer = JOIN_DELAY;

            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerLeave, 1f, 1f);

            for (int i = 0; i < LocalPlayerCount; i++)
            {
                var playerInfo = Players[i];

                if (playerInfo != null)
                    playerInfo.UpdateInputDevice(InputDevice.Null);
            }
        }
        /// <summary>
        /// Only player victims count. Duel ends when at most one player is left alive, for example
        /// 2 players with 1 dead gives 2 - 1 = 1. Onslaught ends when none are alive. Other modes
        /// only record the death and leave the decision to HandleOnGameOverCheck.
        /// </summary>
        void HandleOnDeath(DeathEvent e)
        {
            if (e.Victim.IsPlayer)
            {
                switch (GameManager.m_GameMode)
                {
                    case GameMode.Duel:
                        deadPlayers.Add(e.Victim);
                        if (LocalPlayerCount - deadPlayers.Count <= 1)
                        {
                            EventManager.QueueGlobalEvent(new GameOverEvent(this, 0f));
                        }
                        break;

                    case GameMode.Onslaught:
                        deadPlayers.Add(e.Victim);
                        if (LocalPlayerCount - deadPlayers.Count <= 0)
                        {
                            EventManager.QueueGlobalEvent(new GameOverEvent(this, 0f));
                        }
                        break;

                    default:
                        deadPlayers.Add(e.Victim);
                        break;
                }
            }
        }
        void HandleOnRevive(ReviveEvent e)
        {
            if (e.Victim.IsPlayer)
            {
                deadPlayers.Remove(e.Victim);
            }
        }

        #endregion

        #region Device Methods
        /// <summary>
        /// Any button on the device counts as a join or reclaim press.
        /// </summary>
        bool JoinButtonWasPressedOnDevice(InputDevice inputDevice)
        {
            return inputDevice.AnyButtonWasPressed;
        }
        /// <summary>
        /// Returns the first of the LocalPlayerCount records whose device matches the given one, or
        /// null if none does.
        /// </summary>
        PlayerInfo FindPlayerUsingDevice(InputDevice inputDevice)
        {
            for (int i = LocalPlayerCount, j = 0; j < i; j++)
            {
                var player = Players[j];

                if (player.inputDevice != inputDevice)
                    continue;

                if (player.inputDevice.Name == DESKTOP && inputDevice.Name != DESKTOP)
                    continue;

                return player;
            }
            return null;
        }
        bool IsPlayerUsingDevice(InputDevice inputDevice)
        {
            return FindPlayerUsingDevice(inputDevice) != null;
        }
        bool IsDesktopPlayer()
        {
            return FindPlayerUsingDevice(desktopDevice) != null;
        }

        private void OnDeviceAttached(InputDevice inputDevice)
        {
        }
        /// <summary>
        /// Clears the player's device instead of removing the player. Recovery then lets a press on
        /// any unused device reclaim that player.
        /// </summary>
        void OnDeviceDetached(InputDevice inputDevice)
        {
            PlayerInfo player = FindPlayerUsingDevice(inputDevice);
            if (player != null)
            {
                player.UpdateInputDevice(InputDevice.Null);
            }
        }
        #endregion


        #region Create Player
        /// <summary>
        /// Gives the device to the lowest-index player with a Null device and plays the join sound.
        /// If no such player exists, nothing happens and no sound plays.
        /// </summary>
        void AssignDeviceToNull(InputDevice device)
        {
            // go through each player, and find an input device that is null
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].inputDevice == InputDevice.Null)
                {
                    Players[i].UpdateInputDevice(device);
                    ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PlayerJoin, 1f, 1f);
                    break;
                }
            }
        }
        #endregion

        #region Create Player
        /// <summary>
        /// Returns the lowest slot number no player id occupies. Records with negative ids are
        /// ignored. With ids {1}, i=0 finds no match, so count 0 equals i and 0 is returned. With
        /// ids {0}, i=0 raises count to 1, then i=1 finds no match and returns 1. With ids {0, 1},
        /// the loop ends and returns 2, which is why callers check MAX_PLAYERS first.
        /// </summary>
        int GetFirstAvailableSlot()
        {
            int count = 0;

            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                for (int j = 0; j < Players.Count; j++)
                {
                    // the player doesn't exist
                    if (Players[j].id < 0)
                        continue;

                    // If there is a conflict, stop and test the next count
                    if (Players[j].id == i)
                    {
                        count++;
                        break;
                    }
                }

                // This passed all tests to reach this index value
                if (count == i)
                    return count;
            }

            return count;
        }
        /// <summary>
        /// True if any record has a Null device, for example after a detach or a device reset.
        /// </summary>
        bool IsPlayerWithNoDevice()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].inputDevice == InputDevice.Null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches on the player id, not on the list index.
        /// </summary>
        bool IsPlayerIDInUse(int id)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].id == id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Uses i as both the record index and the spawn position index. The prefab and color come
        /// from the record's playerChoiceId. In arcade mode the handler also gets the player id.
        /// Indices at or beyond LocalPlayerCount are ignored.
        /// </summary>
        internal void CreatePlayerFor(int i)
        {
            if (LocalPlayerCount <= i)
                return;

            Vector3 pos = playerPositions[i];

            Player player = InstancePlayer(pos, Players[i].playerChoiceId);


            Avatar creature = player.GetComponent<Avatar>();

            creature.SetDefaultColor(Color.white,
                PlayerColors[Players[i].playerChoiceId]
                );

            InputHandler_InControl hc = player.GetComponent<InputHandler_InControl>();

            if (!InputManager.IsInArcade)
            {
                hc.SetInputDevice(Players[i].inputDevice);
            }
            else
            {
                hc.SetArcadeInputDevice(Players[i].inputDevice, Players[i].id);
            }

            PlayerSingleton.SetPlayer(i, player);

            EventManager.QueueGlobalEvent(new PlayerAddedEvent(this, Players[i].id, player, 0f));
        }

        /// <summary>
        /// Only adds the record. The character itself is spawned separately by CreatePlayerFor.
        /// </summary>
        void CreatePlayerInfo(InputDevice inputDevice)
        {
            if (LocalPlayerCount >= MAX_PLAYERS)
                return;

            int slot = GetFirstAvailableSlot();
            Vector3 pos = playerPositions[slot];

            PlayerInfo info = new PlayerInfo(slot, inputDevice);

            PlayerSingleton.AddPlayer(info);
        }
        /// <summary>
        /// Adds the record and spawns the character in one step, choosing the prefab through
        /// GetFirstFreeChoice for the new slot.
        /// </summary>
        void CreatePlayer(InputDevice inputDevice)
        {
            if (LocalPlayerCount >= MAX_PLAYERS)
                return;

            int slot = GetFirstAvailableSlot();
            Vector3 pos = playerPositions[slot];

            PlayerInfo info = new PlayerInfo(slot, inputDevice);

            PlayerSingleton.AddPlayer(info);

            Player player = InstancePlayer(pos, PlayerSingleton.GetFirstFreeChoice(slot));

            PlayerSingleton.SetPlayer(slot, player);

            Avatar creature = player.GetComponent<Avatar>();

            creature.SetDefaultColor(Color.white,
                PlayerColors[info.playerChoiceId]
                );

            InputHandler_InControl hc = player.GetComponent<InputHandler_InControl>();

            if (InputManager.IsInArcade)
                hc.SetArcadeInputDevice(inputDevice, slot);
            else
                hc.SetInputDevice(inputDevice);

            // Set up starting player stats
            switch (m_GameMode)
            {
                case GameMode.Duel:
                case GameMode.Onslaught:
                    player.SetStats(0, 1f, 0);
                    break;

                default:
                    player.SetStats(info.Lives, info.Health01, info.AbilityPoints);
                    break;
            }

            // Queue an event to handle camera settings
            EventManager.QueueGlobalEvent(new PlayerAddedEvent(this, slot, player, 0f));
        }

        /// <summary>
        /// The index selects the prefab only outside Demo mode.
        /// </summary>
        Player InstancePlayer(Vector3 pos, int index)
        {
            switch (GameManager.m_GameMode)
            {
                case GameMode.Demo:
                    return Instantiate(demoPlayerPrefab, pos, Quaternion.identity);
            }
            return Instantiate(playerPrefab[index], pos, Quaternion.identity);
        }

        /// <summary>
        /// Needs the player's character to exist, since its position is read before the record is
        /// removed.
        /// </summary>
        void RemovePlayer(PlayerInfo playerInfo)
        {
            playerPositions.Insert(0, playerInfo.m_Player.transform.position);
            PlayerSingleton.RemovePlayer(playerInfo);
        }
        #endregion

        #region Player Checks
        /// <summary>
        /// The player should grab special
        /// </summary>
        public static bool IsPlayerLackingSpecial()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                // A player with no spawned character (retired, or still choosing) is skipped.
                if (Players[i].m_Player && Players[i].m_Player.HasMaxSpecial == false)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// The player should grab health
        /// </summary>
        public static bool IsPlayerLackingHealth()
        {
            for (int i = 0; i < Players.Count; i++)
            {
                // Skipped the same way as above; health is on a 0 to 1 scale.
                if (Players[i].m_Player && Players[i].m_Player.Health01 < 1f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This counts the active Retired Players - Players that have died permanently or have not inputted a device
        /// </summary>
        private int GetActiveRetiredPlayerCount()
        {
            // Counts retired players, but skips those whose character is already in deadPlayers.
            // HandleOnGameOverCheck subtracts this count from the player total, so skipping them
            // keeps a player from being counted both as dead and as retired.
            int count = 0;
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].HasRetired == false)
                    continue;

                if (Players[i].m_Player && deadPlayers.Contains(Players[i].m_Player))
                    continue;

                count++;
            }
            return count;
        }
        #endregion

        #region Properties
        static GameMode m_GameMode { get { return GameManager.m_GameMode; } }
        static GameStateType m_GameState { get { return GameManager.m_GameState; } }

        /// <summary>
        /// A single shared instance, so every device comparison against the desktop device matches
        /// the one that was assigned. It is created lazily by AwakeSetup or DesktopInputDevice.
        /// </summary>
        static InputDevice desktopDevice = null;

        /// <summary>
        /// Caps joining in CreatePlayerInfo, CreatePlayer and LocalUpdate. Only the first two
        /// playerPositions entries are reachable as fresh slots.
        /// </summary>
        public const int MAX_PLAYERS = 2;

        const string ARCADE_P1 = "Arcade P1";
        const string ARCADE_P2 = "Arcade P2";
        public const string DESKTOP = "Desktop";


        /// <summary>
        /// Gets the player information
        /// </summary>
        public static List<PlayerInfo> Players
        {
            get { return PlayerSingleton.Players; }
        }
        /// <summary>
        /// Gets how many players have been loaded
        /// </summary>
        public static int LocalPlayerCount
        {
            // Counts every record, including retired and device-less players.
            get { return PlayerSingleton.Players.Count; }
        }

        public static InputDevice DesktopInputDevice
        {
            get
            {
                if (desktopDevice == null)
                {
                    // Create the desktop input device
                    desktopDevice = new InputDevice(DESKTOP);
                }

                return desktopDevice;
            }
        }
        public List<Color32> PlayerColors
        {
            get { return PlayerSingleton.PlayerColors; }
        }
        /// <summary>
        /// Gets how many continues are left
        /// </summary>
        public static int Continues
        {
            // LocalUpdate blocks joining whenever this is zero or less.
            get { return PlayerSingleton.Continues; }
        }

        #endregion
    }

}
