namespace Briralio
{
	/// <summary>
	/// Defeat 100 raccoons. Perk: +2 damage against raccoons.
	/// </summary>
	public class Achievement_EnGarde : Achievement
	{
		public Achievement_EnGarde(float offset) : base(offset, AchievementID.KILL_RACCOONS, RecordType.RACCOON_KILLS, 100, 2) { }
	}
}
