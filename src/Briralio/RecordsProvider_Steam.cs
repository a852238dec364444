namespace Briralio
{
	/// <summary>
	/// Standard records, also sent to Steam as stats of the same names (MOUSE_KILLS, ...) and
	/// stored there on Save.
	/// </summary>
	public class RecordsProvider_Steam : RecordsProvider_Standard
	{
		public RecordsProvider_Steam() : base()
		{
		}

		public override void Save()
		{
			base.Save();

			if (SteamManager.Initialized)
				Steamworks.SteamUserStats.StoreStats();
		}

		public override void TallyRecord( RecordType type )
		{
			base.TallyRecord( type );

			// Records Steam does not know are refused by SetStat and stay local.
			if (SteamManager.Initialized)
				Steamworks.SteamUserStats.SetStat( type.ToString(), GetTally( type ) );
		}
	}
}
