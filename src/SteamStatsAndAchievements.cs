using UnityEngine;
using Steamworks;
using Briralio;
using System.Collections.Generic;  // used for Dictionary.  Doesn't look pretty, but it's very handy

/// <summary>
/// Keeps a local copy of Steam achievement flags and integer stats. Stats are pulled once Steam is
/// up, and changed values are pushed back from Update.
/// </summary>
class SteamStatsAndAchievements : PersistentSingleton<SteamStatsAndAchievements>
{
	private Achievement_t[] m_Achievements;
	/// <summary>
	/// Each member's ToString() is the Steam stat API name, so renaming a member changes which
	/// Steam stat is read or written.
	/// </summary>
	enum Stats : int {
		MOUSE_KILLS = 0,
		CLUB_RAT_KILLS = 1,
		SPEAR_RAT_KILLS = 2,
		PORCUPINE_KILLS = 3,
		RACCOON_KILLS = 4,
		BEAVER_KILLS = 5,
		MOLE_KILLS = 6,
		RED_SQUIRREL_KILLS = 7,
		GRAY_SQUIRREL_KILLS = 8,
		CHERRIES_COLLECTED = 9,
		SPECIAL_FUNGI_COLLECTED = 10,
		CONFUSION_FUNGI_COLLECTED = 11,
		FROSTY_KILLS = 12
	}

	/// <summary>
	/// Local mirror of one Steam achievement. The ID's enum name is the Steam API name.
	/// </summary>
	private class Achievement_t
	{
		public AchievementID m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;
		
		public Achievement_t(AchievementID achievementID, string name, string desc)
		{
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}

	private CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	private bool m_bStoreStats;
	private float m_flGameFeetTraveled;
	private float m_ulTickCountGameStart;
	private double m_flGameDurationSeconds;
	Dictionary<Stats, int> statsLookup;

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;



	public SteamStatsAndAchievements()
	{
		// Names and descriptions here are placeholders only. OnUserStatsReceived replaces them
		// with Steam's display attributes whenever GetAchievement succeeds.
		m_Achievements = new Achievement_t[]{
			new Achievement_t(AchievementID.BALANCE_IS_KEY, "Balance is key", ""),
			new Achievement_t(AchievementID.SIZE_MATTERS, "Size matters", ""),
			new Achievement_t(AchievementID.FIRE_AND_FURY, "Fire & fury!", ""),
			new Achievement_t(AchievementID.BALANCE_IS_KEY_PLUS, "Balance is key+", ""),
			new Achievement_t(AchievementID.SIZE_MATTERS_PLUS, "Size matters+", ""),
			new Achievement_t(AchievementID.FIRE_AND_FURY_PLUS, "Fire & fury!+", ""),
			new Achievement_t(AchievementID.KILL_MICE, "Mouse Trap", ""),
			new Achievement_t(AchievementID.KILL_CLUB_RATS, "Rat-a-tat-tat!", ""),
			new Achievement_t(AchievementID.KILL_SPEAR_RATS, "Balance is key", ""),
			new Achievement_t(AchievementID.KILL_PORCUPINES, "Size matters", ""),
			new Achievement_t(AchievementID.KILL_RACCOONS, "Fire & fury!", ""),
			new Achievement_t(AchievementID.KILL_BEAVERS, "Mouse Trap", ""),
			new Achievement_t(AchievementID.KILL_MOLES, "Rat-a-tat-tat!", ""),
			new Achievement_t(AchievementID.KILL_RED_SQUIRRELS, "Size matters", ""),
			new Achievement_t(AchievementID.KILL_GRAY_SQUIRREL, "Fire & fury!", ""),
			new Achievement_t(AchievementID.COLLECT_CHERRIES, "Mouse Trap", ""),
			new Achievement_t(AchievementID.COLLECT_SPECIAL_FUNGI, "Rat-a-tat-tat!", ""),
			new Achievement_t(AchievementID.COLLECT_CONFUSION_FUNGI, "Dazed & Confused", ""),
			new Achievement_t(AchievementID.KILL_FROSTYS, "", "")
		};

		// Only the keys in this table are ever read from or written to Steam. A stat left out
		// here, such as CONFUSION_FUNGI_COLLECTED, is never synced.
		statsLookup = new Dictionary<Stats, int>
		{
			{ Stats.MOUSE_KILLS, 0 },
			{ Stats.CLUB_RAT_KILLS, 0 },
			{ Stats.SPEAR_RAT_KILLS, 0 },
			{ Stats.PORCUPINE_KILLS, 0 },
			{ Stats.RACCOON_KILLS, 0 },
			{ Stats.BEAVER_KILLS, 0 },
			{ Stats.MOLE_KILLS, 0 },
			{ Stats.RED_SQUIRREL_KILLS, 0 },
			{ Stats.FROSTY_KILLS, 0 },
			{ Stats.GRAY_SQUIRREL_KILLS, 0 },
			{ Stats.CHERRIES_COLLECTED, 0 },
			{ Stats.SPECIAL_FUNGI_COLLECTED, 0 }
		};
	}


	protected override void Enable()
	{
		// Without Steam the callbacks are never registered, and Update and OnUserStatsReceived
		// also return early.
		if (!SteamManager.Initialized) {
			return;
		}

		// store app ID
		m_GameID = new CGameID(SteamUtils.GetAppID());
		Debug.Log("My Steam App ID is" + m_GameID);

		// set up all the steam callbacks
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// init default values on enable
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}

	private void Update()
	{
		if (!SteamManager.Initialized) {
			return;
		}

		// request stats if need be
		if (!m_bRequestedStats) {
			// Is Steam Loaded? if no, can't get stats, done
			if (!SteamManager.Initialized) {
				m_bRequestedStats = true;
				return;
			}

			// If yes, request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();

			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}

		// Nothing is written until Steam has delivered authoritative values. Writing earlier would
		// overwrite the server stats with local defaults.
		if (!m_bStatsValid) {
			return;
		}

		// Store stats in the Steam database if necessary
		if (m_bStoreStats) {
			// already set any achievements in UnlockAchievement

			// set stats
			foreach (var entry in statsLookup) {
				// The stat is sent by name and is not checked against the stats defined on Steam.
				// The return value is ignored.
				SteamUserStats.SetStat(entry.Key.ToString(), statsLookup[entry.Key]);
			}

			// store stats
			bool bSuccess = SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try
			// again later.
			m_bStoreStats = !bSuccess;
		}
	}


	// Unlock an achievement
	private void UnlockAchievement(Achievement_t achievement)
	{
		// The local flag is set before the Steam call. The actual upload happens in Update, and
		// only once stats are valid.
		achievement.m_bAchieved = true;

		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

		// Store stats end of frame
		m_bStoreStats = true;
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized) {
			return;
		}

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)    {
			if (EResult.k_EResultOK == pCallback.m_eResult)    {
				Debug.Log("Received stats and achievements from Steam\n");

				m_bStatsValid = true;

				// load achievements
				foreach (Achievement_t achievement in m_Achievements) 				{
					// The achieved flag is written straight into the entry through out. When the
					// call fails, name and description keep their constructor values.
					bool ret = SteamUserStats.GetAchievement(achievement.m_eAchievementID.ToString(), out achievement.m_bAchieved);
					if (ret) {
						achievement.m_strName = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "name");
						achievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "desc");
					} else {
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}
				 
				// load stats
				Dictionary<Stats, int> tempDict = new Dictionary<Stats, int>();
				// The dictionary is rebuilt instead of updated in place, because changing a
				// Dictionary while enumerating it throws.
				foreach (var entry in statsLookup)
				{
					// iterate over all stat names
					Stats stat = entry.Key;
					int tempInt = 0;
					// When GetStat fails, tempInt stays 0, so that stat is treated as 0 locally
					// and would be pushed as 0 on the next store.
					SteamUserStats.GetStat(stat.ToString(), out tempInt);		// assumes these are ints
					tempDict.Add(stat, tempInt);
				}
				statsLookup = tempDict;
				
			} else {
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Result of our request to store the profile data to Steam
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)    {
			if (EResult.k_EResultOK == pCallback.m_eResult)    {
				Debug.Log("StoreStats - success");
			} else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			} else {
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}


	private void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			// A max progress of 0 marks a full unlock. Any other value is a progress notification,
			// for example 3 of 10.
			if (0 == pCallback.m_nMaxProgress) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	protected override void Destroy() { }
}
