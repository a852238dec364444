namespace Briralio
{
	/// <summary>
	/// Keeps the records in a RecordsData, read from the save folder when the provider is made and
	/// written by Save.
	/// </summary>
	public class RecordsProvider_Standard : RecordsProvider
	{
		private RecordsData recordsData;

		public RecordsProvider_Standard() : base()
		{
			recordsData = new RecordsData();
			recordsData.RetrieveData();
		}

		public override void Save()
		{
			recordsData.SaveData();
		}

		public override void TallyRecord( RecordType type )
		{
			recordsData.TallyStat( type );
		}

		public override int GetTally( RecordType type )
		{
			return recordsData.GetTally( type );
		}

		/// <summary>
		/// Counts a kill under the enemy's own record; enemies without one are not counted here.
		/// </summary>
		public override void TallyKillStat( EntityType type )
		{
			RecordType record = GetKillRecordType( type );
			if (record != RecordType.NONE)
				TallyRecord( record );
		}

		private static RecordType GetKillRecordType( EntityType type )
		{
			switch (type)
			{
				case EntityType.ClubRat:
					return RecordType.CLUB_RAT_KILLS;
				case EntityType.MouseThief:
					return RecordType.MOUSE_KILLS;
				case EntityType.SpearRat:
					return RecordType.SPEAR_RAT_KILLS;
				case EntityType.Porcupine:
					return RecordType.PORCUPINE_KILLS;
				case EntityType.Raccoon:
					return RecordType.RACCOON_KILLS;
				case EntityType.Beaver:
					return RecordType.BEAVER_KILLS;
				case EntityType.Mole:
					return RecordType.MOLE_KILLS;
				case EntityType.Snowman:
					return RecordType.FROSTY_KILLS;
				case EntityType.RedSquirrel:
					return RecordType.RED_SQUIRREL_KILLS;
				case EntityType.GraySquirrel:
					return RecordType.GRAY_SQUIRREL_KILLS;
				default:
					return RecordType.NONE;
			}
		}
	}
}
