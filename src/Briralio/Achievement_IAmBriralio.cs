namespace Briralio
{
	/// <summary>
	/// Defeat the Grey Squirrel. Perk: +1 damage against every enemy.
	/// </summary>
	public class Achievement_IAmBriralio : Achievement
	{
		public Achievement_IAmBriralio(float offset) : base(offset, AchievementID.KILL_GRAY_SQUIRREL, RecordType.GRAY_SQUIRREL_KILLS, 1, 1) { }
	}
}
