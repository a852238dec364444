namespace Briralio
{
	/// <summary>
	/// Defeat 100 frostys. Perk: +2 damage against frostys.
	/// </summary>
	public class Achievement_StayFrosty : Achievement
	{
		public Achievement_StayFrosty(float offset) : base(offset, AchievementID.KILL_FROSTYS, RecordType.FROSTY_KILLS, 100, 2) { }
	}
}
