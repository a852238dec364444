namespace Briralio
{
	/// <summary>
	/// Records service (tallies of kills, deaths, pickups and clears). The bare class is the no-op
	/// provider: nothing is counted or saved.
	/// </summary>
	public class RecordsProvider : Service
	{
		public RecordsProvider() : base()
		{
		}

		public override void Cleanup() {}

		public virtual void Save() {}

		public virtual void TallyRecord( RecordType type ) {}

		public virtual void TallyKillStat( EntityType type ) {}

		public virtual int GetTally( RecordType type )
		{
			return 0;
		}
	}
}
