/*
 * Keeps the roster of local players as PlayerInfo records in one lazily created persistent
 * singleton, and turns global game events into per-player stats and saved records. Callers build
 * records through CreatePlayerInfo. It inserts each record by id, spends a continue and moves the
 * character choice off any choice another player already holds. SetPlayer later binds a spawned
 * Player to its record and seeds it from that record. From AwakeSetup until Destroy, the handlers
 * walk the list to count kills, deaths, cleared stages and game clears. Continues are a static
 * counter: AddPlayer lowers it, RemovePlayer raises it, and Clear resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using InControl;

namespace Briralio
{
    public class PlayerSingleton : PersistentSingleton<PlayerSingleton>
    {
        #region Settings
        private const int DEVICE_MESSAGE_DURATION = 5; // How many seconds a device message should be up for
        private const string UNKNOWN_DEVICE = "Unknown Device";
        #endregion
        #region Internals
        /// <summary>
        /// AddPlayer inserts at the record's id, so a record's position usually matches its id.
        /// SetPlayer and SetPlayerChoiceId index this list by position, while GetPlayerInfoOfID and
        /// IncrementPlayerChoiceId search it by id.
        /// </summary>
        private List<PlayerInfo> players;
        private List<Color32> playerColors;

        public PlayerSingleton()
        {
            // MAX_PLAYERS only sets the list's starting capacity. List grows past it, so it does
            // not cap how many players can be added.
            players = new List<PlayerInfo>(MAX_PLAYERS);
            List<Color32> colors = new List<Color32>();
            colors.Add(new Color32(0, 155, 255, 255));//player 1 blue
            colors.Add(new Color32(0, 255, 100, 255));//player 2 green
            colors.Add(new Color32(255, 125, 0, 255));//player 3 orange
            playerColors = colors;
        }
        #endregion
        #region Initialization & Destruction
        /// <summary>
        /// Hooks two InControl device events and five global event listeners. Each one has a
        /// matching removal in Destroy; adding a handler in one place without the other would leave
        /// the event source holding a reference to this object.
        /// </summary>
        protected override void AwakeSetup()
        {
            base.AwakeSetup();

            // Input manager
            // Debug connection of devices
            InControl.InputManager.OnDeviceDetached += OnDeviceDetached;
            InControl.InputManager.OnDeviceAttached += OnDeviceAttached;


            // Events
            EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);
            EventManager.AddGlobalListener<OnslaughtLoopCompleteEvent>(HandleOnOnslaughtComplete);
            EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.AddGlobalListener<KillEvent>(HandleOnKill);
            EventManager.AddGlobalListener<GameCompleteEvent>(HandleOnVictory);
        }

        protected override void Destroy()
        {
            // Debug connection of devices
            InControl.InputManager.OnDeviceDetached -= OnDeviceDetached;
            InControl.InputManager.OnDeviceAttached -= OnDeviceAttached;


            // Events
            EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);
            EventManager.RemoveGlobalListener<OnslaughtLoopCompleteEvent>(HandleOnOnslaughtComplete);
            EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.RemoveGlobalListener<KillEvent>(HandleOnKill);
            EventManager.RemoveGlobalListener<GameCompleteEvent>(HandleOnVictory);
        }
        #endregion
        #region Enabling & Disabling
        protected override void Enable()
        {
        }

        protected override void Disable()
        {
        }
        #endregion
        #region Event Handling
        private void OnDeviceAttached(InputDevice inputDevice)
        {
            // Plays a cue whenever InControl reports a controller plugged in. The device itself is
            // not inspected or assigned to any player.
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.DeviceConnected, 1, 1);
        }
        private void OnDeviceDetached(InputDevice inputDevice)
        {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.DeviceDisconnected, 1, 1);
        }

        private void HandleOnLevelComplete(StageCompleteEvent e)
        {
            // Every record that has not retired gets the stage credited, whether its Player is
            // alive or not.
            int iter = 0;
            while (iter < players.Count)
            {
                if (!players[iter].HasRetired)
                {
                    players[iter].stats.stagesCleared++;
                }
                iter++;
            }
        }
        private void HandleOnOnslaughtComplete(GameEvent e)
        {
            // The event can arrive in any mode, but only Onslaught counts it. Unlike
            // HandleOnLevelComplete, a record also needs a Player object that still exists and is
            // alive, so players who are dead or have no body at the end of the loop get no credit.
            if(GameManager.m_GameMode != GameMode.Onslaught)
                return;
            int iter = 0;
            while (iter < players.Count)
            {
                if (!players[iter].HasRetired && players[iter].m_Player && players[iter].m_Player.IsAlive)
                {
                    players[iter].stats.stagesCleared++;
                }
                iter++;
            }
        }
        private void HandleOnVictory(GameEvent e)
        {
            int iter = 0;
            while (iter < players.Count)
            {
                // Health01 > 0 is the survival test. A non-retired record whose stored health is
                // zero is not marked as having cleared the game and adds no clear record.
                if (!players[iter].HasRetired && players[iter].Health01 > 0)
                {
                    players[iter].stats.hasClearedGame = true;
                    TallyCharacterClearRecord(players[iter].playerChoiceId);
                }
                iter++;
            }
        }

        /// <summary>
        /// Maps the current mode and character choice to one clear counter. Choices 0, 1 and 2 each
        /// have their own record in Classic and in ClassicPlus; any other mode or choice id tallies
        /// nothing. Example: choice 1 in ClassicPlus bumps CLASSIC_PLUS_CLEARS_CHEEKS.
        /// </summary>
        private void TallyCharacterClearRecord(int characterID)
        {
            switch (GameManager.m_GameMode)
            {
                case GameMode.Classic:
                    switch (characterID)
                    {
                        case 0:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_CLEARS_GREY);
                            break;
                        case 1:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_CLEARS_CHEEKS);
                            break;
                        case 2:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_CLEARS_RED);
                            break;
                        default:
                            break;
                    }
                    break;
                case GameMode.ClassicPlus:
                    switch (characterID)
                    {
                        case 0:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_PLUS_CLEARS_GREY);
                            break;
                        case 1:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_PLUS_CLEARS_CHEEKS);
                            break;
                        case 2:
                            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.CLASSIC_PLUS_CLEARS_RED);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Credits kills of NPCs only. Demo games, null victims and victims that are not NPCs
        /// return before any stat changes.
        /// </summary>
        private void HandleOnKill(KillEvent e)
        {
            if(GameManager.m_GameMode == GameMode.Demo)
                return;

            if (e.Victim == null)
                return;
            if (!(e.Victim is NPC))
                return;

            // Ensures the global records count a kill once, even when this loop credits more than
            // one player with it.
            bool hasTalliedKill = false;

            int i = 0;
            while (i < players.Count)
            {
                switch (e.m_KillType)
                {
                    // Cheat kills credit no one and write no record.
                    case (KillType.Cheat):
                        break;
                    // A cliff kill with no killer credits every record in the list; with a killer,
                    // only the matching record is credited. Example: two players and a killer-less
                    // cliff death give each player +1 kills, but RecordType.KILLS rises by one.
                    case (KillType.Cliff):
                        // No killer, rip, but stats have to be funner i think
                        if (e.Killer == null || players[i].m_Player == e.Killer)
                        {
                            if (!hasTalliedKill)
                            {
                                TallyKillStat(e.Victim);
                                hasTalliedKill = true;
                            }
                            players[i].stats.kills++;
                        }
                        break;
                    default:
                        if (players[i].m_Player == e.Killer)
                        {
                            if (!hasTalliedKill)
                            {
                                TallyKillStat(e.Victim);
                                hasTalliedKill = true;
                            }
                            players[i].stats.kills++;
                        }
                        break;
                }
                i++;
            }
        }

        /// <summary>
        /// Bumps the overall kill counter and the counter for the victim's entity type.
        /// HandleOnKill calls this at most once per event.
        /// </summary>
        private void TallyKillStat(Entity victim)
        {
            ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.KILLS);
            ServiceLocator<RecordsProvider>.GetService().TallyKillStat(victim.m_EntityType);
        }

        /// <summary>
        /// Adds a death to each record bound to the victim and bumps the global DEATHS record once
        /// for each such match. Demo games and victims that are not players are ignored.
        /// </summary>
        private void HandleOnDeath(DeathEvent e)
        {
            if (GameManager.m_GameMode == GameMode.Demo)
                return;

            // Check if player died
            if (!e.Victim || !e.Victim.IsPlayer)
            {
                return;
            }

            int i = 0;
            while (i < players.Count)
            {
                if (players[i].m_Player == e.Victim)
                {
                    players[i].stats.deaths++;
                    ServiceLocator<RecordsProvider>.GetService().TallyRecord(RecordType.DEATHS);
                }
                i++;
            }
        }
        #endregion
        #region External Methods
        /// <summary>
        /// True if any record, retired or not, has hasClearedGame set; false for an empty list.
        /// Only HandleOnVictory sets that flag here.
        /// </summary>
        public static bool HasPlayerClearedGame()
        {
            int i = 0;
            while (i < Instance.players.Count)
            {
                if (Instance.players[i].stats.hasClearedGame)
                {
                    return true;
                }
                i++;
            }
            return false;
        }
        /// <summary>
        /// Searches by PlayerInfo.id, not by list position, and returns null if no record has that
        /// id.
        /// </summary>
        public static PlayerInfo GetPlayerInfoOfID(int id)
        {
            int i = 0;
            while (i < Instance.players.Count)
            {
                if (Instance.players[i].id == id)
                    return Instance.players[i];
                i++;
            }
            return null;
        }
        /// <summary>
        /// Compares e with each record's bound m_Player and returns the first match, or null if
        /// none matches.
        /// </summary>
        public static PlayerInfo GetPlayerInfoOfPlayer(Entity e)
        {
            int i = 0;
            while (i < Instance.players.Count)
            {
                if (Instance.players[i].m_Player == e)
                    return Instance.players[i];
                i++;
            }
            return null;
        }
        /// <summary>
        /// Starts the character choice at the player's own number. Example: player 1 is first
        /// offered choice 1.
        /// </summary>
        public static void CreatePlayerInfo(int i, InputDevice inputDevice)
        {
            CreatePlayerInfo(i, i, inputDevice);
        }
        public static void CreatePlayerInfo(int i, int playerChoiceId, InputDevice inputDevice)
        {
            PlayerInfo playerInfo = new PlayerInfo(i, playerChoiceId, inputDevice);
            AddPlayer(playerInfo);
            // Called with input 0, so the choice stays where it is unless another player holds it.
            // In that case it steps forward to the next free choice.
            IncrementPlayerChoiceId(i, 0);
        }
        public static void AddPlayer(PlayerInfo playerInfo)
        {
            // Appends when the list is shorter than the id; otherwise inserts at the id and shifts
            // later records up. Example: with two records, id 0 goes to the front; with an empty
            // list, id 1 is appended at index 0.
            if (Instance.players.Count < playerInfo.id)
            {
                Instance.players.Add(playerInfo);
            }
            else
            {
                Instance.players.Insert(playerInfo.id, playerInfo);
            }
            // Each added player spends one continue; RemovePlayer gives it back.
            RemoveContinue();

            // Send out event
            EventManager.QueueGlobalEvent<PlayerInfoAddedEvent>(new PlayerInfoAddedEvent(null, playerInfo.id, 0));
        }
        /// <summary>
        /// i is a list position, not an id. After binding the Player, Duel and Onslaught always
        /// start it at zero lives, full health and no ability points, while every other mode copies
        /// the lives, health and ability stored in the record.
        /// </summary>
        public static void SetPlayer(int i, Player player)
        {
            PlayerInfo playerInfo = Instance.players[i];

            playerInfo.UpdatePlayer(player);

            // in almost every gamemode we will have a non-retired player's life totals apply to spawning
            switch (GameManager.m_GameMode)
            {
                case GameMode.Duel:
                case GameMode.Onslaught:
                    player.SetStats(0, 1, 0);
                    break;
                default:
                    player.SetStats(playerInfo.Lives, playerInfo.Health01, playerInfo.AbilityPoints);
                    break;
            }
            // A non-retired record whose Player starts with zero health is passed through
            // Revive_Discrete, so it does not enter play dead. Example: a stored health of 0
            // outside Duel and Onslaught.
            if (player.Health01 <= 0 && !playerInfo.HasRetired)
            {
                player.Revive_Discrete();
            }
        }
        /// <summary>
        /// Sets the choice directly by list position, without wrapping or checking other players'
        /// choices.
        /// </summary>
        public static void SetPlayerChoiceId(int i, int id)
        {
            Instance.players[i].UpdatePlayerChoiceID(id);
        }
        /// <summary>
        /// Moves a player's character choice by input, truncated toward zero, and keeps it between
        /// 0 and PLAYER_CHOICE_COUNT - 1. Returns the final choice, or -1 if no record has
        /// playerID.
        /// </summary>
        public static int IncrementPlayerChoiceId(int playerID, float input)
        {
            PlayerInfo playerInfo = Instance.players.Find(obj => obj.id == playerID);
            if (playerInfo == null)
            {
                return -1;
            }
            // Example of the wrap: choice 2 with input 1 becomes 3 and wraps to 0; choice 0 with
            // input -1 becomes -1 and wraps to 2.
            playerInfo.UpdatePlayerChoiceID(playerInfo.playerChoiceId + (int)input);
            if (playerInfo.playerChoiceId < 0)
            {
                playerInfo.UpdatePlayerChoiceID(PLAYER_CHOICE_COUNT - 1);
            }
            else if (playerInfo.playerChoiceId >= PLAYER_CHOICE_COUNT)
            {
                playerInfo.UpdatePlayerChoiceID(0);
            }

            // While another player holds the result, keep stepping in the same direction. An input
            // that truncates to 0 is turned into +1 so the loop still moves. Example: player 1 on
            // choice 2 pressing -1 while player 0 holds 1 lands on 1, finds it taken, and moves on
            // to 0.
            while (IsChoiceTaken(playerID, playerInfo.playerChoiceId))
            {
                if ((int)input == 0)
                    input = 1;
                playerInfo.UpdatePlayerChoiceID(playerInfo.playerChoiceId + (int)input);
                if (playerInfo.playerChoiceId < 0)
                {
                    playerInfo.UpdatePlayerChoiceID(PLAYER_CHOICE_COUNT - 1);
                }
                else if (playerInfo.playerChoiceId >= PLAYER_CHOICE_COUNT)
                {
                    playerInfo.UpdatePlayerChoiceID(0);
                }
            }
            return playerInfo.playerChoiceId;
        }

        /// <summary>
        /// Tears down a record only if it was actually in the list. Its input device becomes
        /// InputDevice.Null, its Player GameObject is destroyed if one exists, the reference is
        /// cleared, and its continue is returned.
        /// </summary>
        public static void RemovePlayer(PlayerInfo playerInfo)
        {
            if (Instance.players.Remove(playerInfo))
            {
                // delete missing players info

                // Deregister playerInfo
                playerInfo.UpdateInputDevice(InputDevice.Null);

                // Destroy old player
                if (playerInfo.m_Player)
                {
                    GameObject.Destroy(playerInfo.m_Player.gameObject);
                }
                playerInfo.UpdatePlayer(null);

                AddContinue();
            }
        }
        /// <summary>
        /// Looks the record up by id, not by list position.
        /// </summary>
        public static void RemovePlayer(int i)
        {
            RemovePlayer(GetPlayerInfoOfID(i));
        }
        /// <summary>
        /// True if any record other than playerId's own holds choiceID, so a player's own current
        /// choice never counts as taken.
        /// </summary>
        private static bool IsChoiceTaken(int playerId, int choiceID)
        {
            int i = 0;
            while (i < Instance.players.Count)
            {
                if (Instance.players[i].id == playerId)
                {
                    i++;
                    continue;
                }
                if (Instance.players[i].playerChoiceId == choiceID)
                {
                    return true;
                }
                i++;
            }
            return false;
        }
        /// <summary>
        /// Steps the record's choice forward by one, wrapping past the last choice to 0, until no
        /// other player holds it. Returns the choice it settles on.
        /// </summary>
        public static int GetFirstFreeChoice(int playerId)
        {
            PlayerInfo playerInfo = GetPlayerInfoOfID(playerId);
            while (IsChoiceTaken(playerId, playerInfo.playerChoiceId))
            {
                playerInfo.UpdatePlayerChoiceID(playerInfo.playerChoiceId + 1);
                if (playerInfo.playerChoiceId < 0)
                {
                    playerInfo.UpdatePlayerChoiceID(PLAYER_CHOICE_COUNT - 1);
                }
                else if (playerInfo.playerChoiceId >= PLAYER_CHOICE_COUNT)
                {
                    playerInfo.UpdatePlayerChoiceID(0);
                }
            }
            return playerInfo.playerChoiceId;
        }
        /// <summary>
        /// The count lives in a static field outside the instance. Clear is the only place that
        /// resets it.
        /// </summary>
        private const int DEFAULT_CONTINUES = 6;
        private static int continues = DEFAULT_CONTINUES;
        public static void RemoveContinue()
        {
            continues--;
        }
        public static void AddContinue()
        {
            continues++;
        }
        /// <summary>
        /// Returns early when no instance exists yet, because reading Instance would otherwise
        /// create one just to clear it.
        /// </summary>
        public static void Clear()
        {
            if (!PlayerSingleton.IsInited)
            {
                return;
            }
            Instance.players.Clear();
            continues = DEFAULT_CONTINUES;
        }
        #endregion
        #region Debug stuff
        private const string NULL = "<color=red>NULL</color>";
        /// <summary>
        /// Console command that prints, for each record: the id, the bound player's name or a red
        /// NULL, the input device name, kills, deaths and stages cleared.
        /// </summary>
        [CUDLR.Command("print players", "print player info", true)]
        public static void PrintPlayers()
        {
            string text = string.Format("PLAYER INFO: ({0})", LocalPlayerCount);
            int i = 0;
            while (i < LocalPlayerCount)
            {
                text += string.Format("\n  •ID = {0}, Player = {1}\n   InputDevice = {2}\n   Kills = {3}, Deaths = {4}, Stages Cleared = {5}",
                                        Players[i].id, Players[i].m_Player ? Players[i].m_Player.PlayerName : NULL, Players[i].inputDevice.Name,
                                        Players[i].stats.kills, Players[i].stats.deaths, Players[i].stats.stagesCleared);
                i++;
            }
            CUDLR.Console.Log(text);
        }

        [CUDLR.Command("continue+", "adds a continue", true)]
        public static void Console_AddContinue()
        {
            PlayerSingleton.AddContinue();
            CUDLR.Console.Log("Continues now " + PlayerSingleton.Continues);
        }

        [CUDLR.Command("continue-", "removes a continue", true)]
        public static void Console_RemoveContinue()
        {
            PlayerSingleton.RemoveContinue();
            CUDLR.Console.Log("Continues now " + PlayerSingleton.Continues);
        }
        /// <summary>
        /// Console command taking an entity id and a hit-point value. It applies only to Props and
        /// logs an error for unparsable numbers, unknown ids or other entity types.
        /// </summary>
        [CUDLR.Command("entity hp", "sets entity of id's hp", true)]
        public static void SetPropHealth(string[] args)
        {
            if(args.Length < 2)
            {
                CUDLR.Console.Log("expected : object print <ID : int> <HP : int>");
                return;
            }
            int ID;
            if(!int.TryParse(args[0], out ID))
            {
                Debug.LogError("Invalid input for Entity ID!");
                return;
            }

            int HP;
            if(!int.TryParse(args[1], out HP))
            {
                Debug.LogError("Invalid input for HP value!");
                return;
            }

            Entity ent = EntityManager.GetEntityByID(ID);
            if(ent)
            {
                Prop p = ent as Prop;
                if(p)
                {
                    p.SetHealth(HP);
                    CUDLR.Console.Log(string.Format("Set {0}'s hp to {1}", p, HP));
                }
                else
                {
                    Debug.LogError("Entity at ID " + ID + " is not a Prop!");
                }
            }
            else
            {
                Debug.LogError("Entity at ID " + ID + " not found!");
            }
        }

        /// <summary>
        /// Same parsing and checks as SetPropHealth, but the entity must be a Player and the value
        /// sets its lives.
        /// </summary>
        [CUDLR.Command("entity lives", "sets entity of id's lives", true)]
        public static void SetPlayerLives(string[] args)
        {
            if(args.Length < 2)
            {
                CUDLR.Console.Log("expected : object print <ID : int> <Lives : int>");
                return;
            }
            int ID;
            if(!int.TryParse(args[0], out ID))
            {
                Debug.LogError("Invalid input for Entity ID!");
                return;
            }

            int Lives;
            if(!int.TryParse(args[1], out Lives))
            {
                Debug.LogError("Invalid input for Lives value!");
                return;
            }

            Entity ent = EntityManager.GetEntityByID(ID);
            if(ent)
            {
                Player p = ent as Player;
                if(p)
                {
                    p.SetLives(Lives);
                    CUDLR.Console.Log(string.Format("Set {0}'s lives to {1}", p, Lives));
                }
                else
                {
                    Debug.LogError("Entity at ID " + ID + " is not a Player!");
                }
            }
            else
            {
                Debug.LogError("Entity at ID " + ID + " not found!");
            }
        }
        #endregion
        #region Properties
        // Nothing places this singleton in a scene, so it is created on first use.
        static PlayerSingleton Instance
        {
            get { if (!IsInited) Init(); return instance; }
        }
        static GameMode m_GameMode
        {
            get { return GameManager.m_GameMode; }
        }
        public static int LocalPlayerCount
        {
            get { return Players.Count; }
        }
        /// <summary>
        /// Returns the live list, not a copy. Adding or removing through it changes the roster
        /// directly and skips the continue counting in AddPlayer and RemovePlayer.
        /// </summary>
        public static List<PlayerInfo> Players
        {
            get { return PlayerSingleton.Instance.players; }
        }
        public static List<Color32> PlayerColors
        {
            get { return PlayerSingleton.Instance.playerColors; }
        }
        public static int Continues
        {
            get { return continues; }
        }
        /// <summary>
        /// Choice ids run from 0 to PLAYER_CHOICE_COUNT - 1, and every wrap in the choice methods
        /// uses this bound.
        /// </summary>
        public const int PLAYER_CHOICE_COUNT = 3;
        private const int MAX_PLAYERS = 2;
        #endregion
    }
}
