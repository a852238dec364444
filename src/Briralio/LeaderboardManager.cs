/*
 * Keeps a ten-entry leaderboard for each scored game mode (Classic, ClassicPlus and Onslaught);
 * each board is loaded from its file at awake, or seeded with placeholder rows and written back.
 * Players announced by PlayerAddedEvent get a PlayerData entry keyed by their Actor. At game over
 * or victory their current stats are copied in, and players whose score would rank are flagged as
 * high scores; Save also inserts them into the board and writes the file. Static helpers reset
 * boards, build display strings and compute scores from kills, deaths and stages.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using CUDLR;
namespace Briralio
{
	/// <summary>
	/// Maintains leaderboards for each <seealso cref="GameMode"/>.
	/// </summary>
	public class LeaderboardManager : PersistentSingleton<LeaderboardManager>
	{
		#region System Properties
		/// <summary>
		/// Dictionary that maps <seealso cref="GameMode"/> to its corresponding leaderboard.
		/// </summary>
		private Dictionary<GameMode, Leaderboard<PlayerData>> leaderboardLookup;
		/// <summary>
		/// Dictionary that maps currently active <seealso cref="Actor"/>s to their corresponding <seealso cref="PlayerData"/>.
		/// </summary>
		public Dictionary<Actor, PlayerData> scoresLookup = new Dictionary<Actor, PlayerData>(MAX_PLAYERS);

		private const string FOLDER_NAME = "Leaderboards";
		private const string FILE_NAME_FORMAT = "{0} Leaderboard";

		/// <summary>
		/// This is only the initial capacity of scoresLookup; more players can still be added.
		/// </summary>
		private const int MAX_PLAYERS = 2;
		private const int LEADERBOARD_LENGTH = 10;
		/// <summary>
		/// Placeholder name used for seeded and erased rows.
		/// </summary>
		internal const string NO_NAME = "~";
		#endregion

		protected override void AwakeSetup()
		{
			base.AwakeSetup();

			SubscribeLifetimeEvents(true);

			// The lookup must exist before SetupLeaderboards fills it.
			leaderboardLookup = new Dictionary<GameMode, Leaderboard<PlayerData>>(new GameModeComparer());

			SetupLeaderboards();
		}
		private void SetupLeaderboards()
		{
			SetupLeaderboard(GameMode.Classic);
			SetupLeaderboard(GameMode.ClassicPlus);
			SetupLeaderboard(GameMode.Onslaught);
		}

		private void SetupLeaderboard(GameMode mode)
		{
			// Duel and Demo get no board, so lookups for those modes fail and callers skip them.
			if(mode == GameMode.Duel || mode == GameMode.Demo)
				return;

			Leaderboard<PlayerData> leaderboard = new Leaderboard<PlayerData>();

            // RetrieveData uses the same name that GetFileName builds, so the seeded file written
            // below is found on the next start.
            if (!leaderboard.RetrieveData(string.Format(FILE_NAME_FORMAT, mode)))
			{
				PlayerData[] defaultScores = new PlayerData[LEADERBOARD_LENGTH];
				for(int i = 0; i < LEADERBOARD_LENGTH; i++)
				{
					// Placeholder rows use the (id, kills, deaths) constructor: kills -1 and
					// deaths 0 score round(-1 / 1 * 10) = -10, below any run with zero or more
					// kills.
					defaultScores[i] = new PlayerData(NO_NAME, -1, 0);
				}
				leaderboard.SetInfos(defaultScores);

				leaderboard.SaveData(GetFileName(mode));
			}

			// Add throws on a duplicate mode, so callers must clear the lookup before building it
			// again.
			leaderboardLookup.Add(mode, leaderboard);
		}

		protected override void Destroy()
		{
			SubscribeLifetimeEvents(false);
		}

		#region Event Listeners
		private void SubscribeLifetimeEvents(bool shouldSubscribe)
		{
			if(shouldSubscribe)
			{
				EventManager.AddGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
				EventManager.AddGlobalListener<GameOverEvent>(HandleOnGameOver);
				EventManager.AddGlobalListener<GameCompleteEvent>(HandleOnVictory);
			}
			else
			{
				EventManager.RemoveGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
				EventManager.RemoveGlobalListener<GameOverEvent>(HandleOnGameOver);
				EventManager.RemoveGlobalListener<GameCompleteEvent>(HandleOnVictory);
			}
		}
		private void HandleOnPlayerAdded(PlayerAddedEvent e)
		{
			// Dictionary.Add throws if the same Actor is announced again while it is still in the
			// lookup.
			scoresLookup.Add(e.m_Player, new PlayerData(e.m_Player.PlayerName, 0, 0));
		}
		private void HandleOnGameOver(GameOverEvent e)
		{
			EndSessionLogic();
		}
		private void HandleOnVictory(GameCompleteEvent e)
		{
			EndSessionLogic();
		}
		#endregion

		private void EndSessionLogic()
		{
			UpdateHighscoreStatuses();
		}

		internal static void EraseData()
		{
			if(!IsInited)
				return;

			// EraseData(mode) replaces only a board's contents, not the dictionary entries, so
			// enumerating Keys here stays valid.
			foreach(GameMode mode in instance.leaderboardLookup.Keys)
				EraseData(mode);
		}

		internal static void EraseData(GameMode gameMode)
		{
			if(!IsInited)
				return;

			Leaderboard<PlayerData> leaderboard;
			if(instance.leaderboardLookup.TryGetValue(gameMode, out leaderboard))
			{
				PlayerData[] defaultScores = new PlayerData[LEADERBOARD_LENGTH];
				for(int i = 0; i < LEADERBOARD_LENGTH; i++)
				{
					defaultScores[i] = new PlayerData(NO_NAME, -1, 0);
				}
				leaderboard.SetInfos(defaultScores);

				leaderboard.SaveData(GetFileName(gameMode));
			}
		}

		internal void Save()
		{
			// Duel and Demo boards are never written.
			if(!IsInValidModeForSaving())
				return;

			// Refreshes first so each PlayerData carries the latest name, kills, deaths and stages
			// before ranking.
			UpdateData();
			for(int i = 0; i < PlayerSingleton.LocalPlayerCount; i++)
			{
				PlayerData info;
				Leaderboard<PlayerData> leaderboard;
				if(scoresLookup.TryGetValue(PlayerSingleton.Players[i].m_Player, out info) && leaderboardLookup.TryGetValue(m_GameMode, out leaderboard))
				{
					// AttemptAddingRankable returns true when the entry made the board. The file
					// is written once per matching player, so two local players write it twice.
					if(leaderboard.AttemptAddingRankable(info))
					{
						PlayerSingleton.Players[i].stats.isHighscore = true;
					}

					leaderboard.SaveData(GetFileName(m_GameMode));
				}
			}
		}

		private void UpdateHighscoreStatuses()
		{
			UpdateData();
			for(int i = 0; i < PlayerSingleton.LocalPlayerCount; i++)
			{
				PlayerData info;
				Leaderboard<PlayerData> leaderboard;
				if(scoresLookup.TryGetValue(PlayerSingleton.Players[i].m_Player, out info) && leaderboardLookup.TryGetValue(m_GameMode, out leaderboard))
				{
					// Only checks placement; the board itself is neither changed nor saved here.
					if(leaderboard.IsHighscore(info))
					{
						PlayerSingleton.Players[i].stats.isHighscore = true;
					}
				}
			}
		}

		private void UpdateData()
		{
			for(int i = 0; i < PlayerSingleton.LocalPlayerCount; i++)
			{
				PlayerData info;
				if(scoresLookup.TryGetValue(PlayerSingleton.Players[i].m_Player, out info))
				{
					// PlayerData is a class, so edits made through info change the object stored
					// in scoresLookup. The score field is not recomputed, but Points is derived on
					// every read.
					info.UpdatePlayerName(PlayerSingleton.Players[i].m_name);
					info.kills = PlayerSingleton.Players[i].stats.kills;
					info.deaths = PlayerSingleton.Players[i].stats.deaths;
					info.stagesCleared = PlayerSingleton.Players[i].stats.stagesCleared;
				}
			}
		}
		private bool IsInValidModeForSaving()
		{
			return (m_GameMode != GameMode.Duel && m_GameMode != GameMode.Demo);
		}
		private static string GetFileName(GameMode mode)
		{
			return string.Format(FILE_NAME_FORMAT, mode);
		}
		public static int GetScore(PlayerStats stats)
		{
			return GetScore(stats.kills, stats.deaths, stats.stagesCleared);
		}
		public static int GetScore(int kills, int deaths, int stagesCleared)
		{
			// Example: 7 kills, 1 death and 2 stages give 7 / 2 = 3.5, times 10 = 35, plus 200 =
			// 235. Negative deaths count as 0, so the divisor is always at least 1.
			deaths = UnityEngine.Mathf.Max(0, deaths);

			float f = (float)kills / (deaths + 1);

			return UnityEngine.Mathf.RoundToInt(f * 10) + (stagesCleared * 100);
		}

		#region Debug Commands
		[Command("clear leaderboard", "erase specific leaderboard", requiresCheat: true)]
		public static void ClearSpecificLeaderboard(string[] args)
		{
			if(args.Length <= 0)
				return;

			string str = args[0];

			// The name must match a GameMode member exactly; a mode that has no board, such as
			// Duel, is passed on and ignored by EraseData.
			GameMode mode = (GameMode)Enum.Parse(typeof(GameMode), str);
			EraseData(mode);
		}

		[Command("clear leaderboards", "erases all leaderboard", requiresCheat: true)]
		public static void ClearLeaderboards()
		{
			EraseData();
		}
		#endregion

		#region System Convenience Properties
		private GameMode m_GameMode { get { return GameManager.m_GameMode; } }
		public Dictionary<Actor, PlayerData> ScoresLookup { get { return scoresLookup; } }
		public Dictionary<GameMode, Leaderboard<PlayerData>> LeaderboardLookup { get { return leaderboardLookup; } }
		#endregion

		public static string GetScoresString(GameMode mode)
		{
			// Creates the singleton on demand when scores are read before it exists.
			if(!IsInited)
				Init();

			Leaderboard<PlayerData> leaderboard;
			if(instance.leaderboardLookup.TryGetValue(mode, out leaderboard))
			{
				return string.Format("{0}\n{1}", mode, leaderboard.GetPrintedList());
			}
			return mode.ToString() + " leaderboard file not found!?";
		}
		public static Leaderboard<PlayerData> GetScores(GameMode mode)
		{
			if(!IsInited)
				Init();

			Leaderboard<PlayerData> leaderboard;
			if(instance.leaderboardLookup.TryGetValue(mode, out leaderboard))
			{
				return leaderboard;
			}
			// Returns null for Duel, Demo or any other mode without a board.
			return null;
		}
	}
}
