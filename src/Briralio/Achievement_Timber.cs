namespace Briralio
{
	/// <summary>
	/// Defeat 100 beavers. Perk: +2 damage against beavers.
	/// </summary>
	public class Achievement_Timber : Achievement
	{
		public Achievement_Timber(float offset) : base(offset, AchievementID.KILL_BEAVERS, RecordType.BEAVER_KILLS, 100, 2) { }
	}
}
