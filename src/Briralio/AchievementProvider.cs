/*
 * Keeps one static table mapping each AchievementID to its Achievement object, plus the persisted
 * AchievementsData that lists unlocked IDs. The first provider constructed fills the table and
 * loads saved unlocks, and later instances reuse the same static state. Each m_Update asks the
 * subclass to sweep every achievement. The standard and Steam variants unlock those whose
 * prerequisites are met, record them, and save once per sweep. The Steam variant also reports each
 * unlock to Steamworks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	public class AchievementProvider : Service
	{
		public static Dictionary<AchievementID, Achievement> AchievementLookup { get; protected set; }

		public static AchievementsData achievementsData { get; private set; }

		/// <summary>
		/// Drawn once per Init and shared by every achievement constructor and every Unlock call;
		/// EraseData runs Init again, so it draws a new value.
		/// </summary>
		protected static SafeFloat offset;

		public AchievementProvider()
		{
			// The table is static, so only the first provider built runs Init; later instances
			// keep the existing table and data.
			if (AchievementLookup == null)
			{
				Init(true);
			}
		}

		void Init(bool shouldLoad)
		{
			// Random.Range with integer bounds returns an int from -1000 to 999 inclusive.
			offset = new SafeFloat(UnityEngine.Random.Range(-1000, 1000));

			AchievementLookup = new Dictionary<AchievementID, Achievement>()
			{
				{ AchievementID.BALANCE_IS_KEY, new Achievement_BalanceIsKey(offset.GetValue()) },
				{ AchievementID.SIZE_MATTERS, new Achievement_SizeMatters(offset.GetValue()) },
				{ AchievementID.FIRE_AND_FURY, new Achievement_FireAndFury(offset.GetValue()) },
				{ AchievementID.BALANCE_IS_KEY_PLUS, new Achievement_BalanceIsKeyPlus(offset.GetValue()) },
				{ AchievementID.SIZE_MATTERS_PLUS, new Achievement_SizeMattersPlus(offset.GetValue()) },
				{ AchievementID.FIRE_AND_FURY_PLUS, new Achievement_FireAndFuryPlus(offset.GetValue()) },
				{ AchievementID.COLLECT_SPECIAL_FUNGI, new Achievement_MagicMushrooms(offset.GetValue()) },
				{ AchievementID.COLLECT_CHERRIES, new Achievement_Yummy(offset.GetValue()) },
				{ AchievementID.COLLECT_CONFUSION_FUNGI, new Achievement_DazedAndConfused(offset.GetValue()) },
				{ AchievementID.KILL_MICE, new Achievement_MouseTrap(offset.GetValue()) },
				{ AchievementID.KILL_CLUB_RATS, new Achievement_Ratatatat(offset.GetValue()) },
				{ AchievementID.KILL_SPEAR_RATS, new Achievement_SwissCheese(offset.GetValue()) },
				{ AchievementID.KILL_PORCUPINES, new Achievement_ThornInMySide(offset.GetValue()) },
				{ AchievementID.KILL_BEAVERS, new Achievement_Timber(offset.GetValue()) },
				{ AchievementID.KILL_MOLES, new Achievement_WhackAMole(offset.GetValue()) },
				{ AchievementID.KILL_RACCOONS, new Achievement_EnGarde(offset.GetValue()) },
				{ AchievementID.KILL_FROSTYS, new Achievement_StayFrosty(offset.GetValue()) },
				{ AchievementID.KILL_RED_SQUIRRELS, new Achievement_NutsOfSteel(offset.GetValue()) },
				{ AchievementID.KILL_GRAY_SQUIRREL, new Achievement_IAmBriralio(offset.GetValue()) }
			};

			achievementsData = new AchievementsData();

			// Saved IDs are replayed through Unlock with isDiscrete true, so they are marked with
			// SetUnlocked rather than Unlock(offset). Unlock is virtual, so a Steam provider's
			// override runs here even from the base constructor and pushes loaded unlocks to
			// Steam. When loading is skipped or RetrieveData returns false, the fresh data is
			// saved instead, which writes its initial state to disk.
			if (shouldLoad && achievementsData.RetrieveData())
			{
				foreach (AchievementID id in achievementsData.unlocked)
				{
					Unlock(id, true);
				}
			}
			else
			{
				achievementsData.SaveData();
			}
		}

		public override void Cleanup() { }

		public void m_Update()
		{
			UpdateAllAchievements();
		}

		public virtual void UpdateAllAchievements(){}

		public void Save()
		{
			if (achievementsData != null)
			{
				achievementsData.SaveData();
			}
		}

		public void EraseData()
		{
			// Passing false takes the save branch in Init, so the saved file is overwritten with
			// fresh data and every achievement object is rebuilt.
			Init(false);
		}

		public int GetPerkValue ( AchievementID id )
		{
			// Look up the achievement
			Achievement achievement;
			// An ID missing from the table yields 0 instead of throwing.
			if (!AchievementLookup.TryGetValue( id, out achievement ))
				return 0;

			return achievement.GetPerkValue();
		}


		public void EraseData( AchievementID id )
		{
			// Look up the achievement
			Achievement achievement;
			if (!AchievementLookup.TryGetValue( id, out achievement ))
				return;

			achievementsData.Remove(achievement);
			// The file is written at once, unlike Unlock, which leaves saving to its caller.
			Save(); //save to file
		}

		/// <summary>
		/// Returns true if player has unlocked this ID before.
		/// </summary>
		/// <param name="id">Achievement ID</param>
		public bool IsUnlocked( AchievementID id )
		{
			// Look through list if it is unlocked
			Achievement achievement;
			return ( AchievementLookup.TryGetValue( id, out achievement ) ) ? achievement.HasAchieved : false;
		}

		/// <summary>
		/// Adds the achievement to the save data first, then changes its state: SetUnlocked when
		/// isDiscrete is true, otherwise Unlock with the shared offset. Unknown IDs do nothing, and
		/// no Save happens here.
		/// </summary>
		public virtual void Unlock( AchievementID iD , bool isDiscrete )
		{
			Achievement achievement;
			if ( AchievementLookup.TryGetValue( iD, out achievement ) )
			{
				AddUnlocked( achievement );

				// unlock the achievement
				if (isDiscrete)
				{
					achievement.SetUnlocked();
				}
				else
				{
					achievement.Unlock( offset.GetValue() );
				}
			}
		}

		protected void AddUnlocked(Achievement achievement)
		{
			if (achievementsData != null)
			{
				achievementsData.Add( achievement );
			}
		}
	}

	public class AchievementProvider_Standard : AchievementProvider
	{
		public AchievementProvider_Standard() : base(){ }

		public override void UpdateAllAchievements()
		{
			bool doSave = false;
			var arrEnum = AchievementProvider.AchievementLookup.GetEnumerator();
			while (arrEnum.MoveNext())
			{
				Achievement a = arrEnum.Current.Value;
				// Because && short-circuits, Unlock is tried only when IsPreReqsMet is true. Only
				// a true result counts as a new unlock to record.
				if (a.IsPreReqsMet() && a.Unlock( offset.GetValue() ))
				{
					AddUnlocked( a );
					doSave = true;
				}
			}

			// At most one file write per sweep, however many achievements unlocked.
			if (doSave)
				Save();
		}
	}

	public class AchievementProvider_Steam : AchievementProvider
	{
		public AchievementProvider_Steam() : base(){ }

		public override void UpdateAllAchievements()
		{
			bool doSave = false;
			var arrEnum = AchievementProvider.AchievementLookup.GetEnumerator();
			while (arrEnum.MoveNext())
			{
				Achievement a = arrEnum.Current.Value;
				// Same rule as the standard sweep, with each new unlock also sent to Steam.
				if (a.IsPreReqsMet() && a.Unlock( offset.GetValue() ))
				{
					doSave = true;
					AddUnlocked( a );
					SetSteamAchievement( a );
				}
			}

			if (doSave)
				Save();
		}

		void SetSteamAchievement( Achievement achievement )
		{
			// Nothing is sent while Steam is not initialized. The enum name is used as the Steam
			// achievement name, and StoreStats runs only after SetAchievement reports success.
			if (SteamManager.Initialized)
			{
				bool ok = Steamworks.SteamUserStats.SetAchievement( achievement.ID.ToString() );
				if (ok)
				{
					Steamworks.SteamUserStats.StoreStats();
				}
			}
		}

		public override void Unlock( AchievementID iD , bool isDiscrete )
		{
			// The base records and changes the achievement first. Steam is then told about any ID
			// found in the table, whether or not it was already unlocked.
			base.Unlock( iD, isDiscrete );

			Achievement achievement;
			if ( AchievementProvider.AchievementLookup.TryGetValue( iD, out achievement ) )
			{
				SetSteamAchievement( achievement );
			}
		}
	}
}
