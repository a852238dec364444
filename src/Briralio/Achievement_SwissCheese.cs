namespace Briralio
{
	/// <summary>
	/// Defeat 100 spear rats. Perk: +2 damage against spear rats.
	/// </summary>
	public class Achievement_SwissCheese : Achievement
	{
		public Achievement_SwissCheese(float offset) : base(offset, AchievementID.KILL_SPEAR_RATS, RecordType.SPEAR_RAT_KILLS, 100, 2) { }
	}
}
