namespace Briralio
{
	/// <summary>
	/// Defeat 100 club rats. Perk: +2 damage against club rats.
	/// </summary>
	public class Achievement_Ratatatat : Achievement
	{
		public Achievement_Ratatatat(float offset) : base(offset, AchievementID.KILL_CLUB_RATS, RecordType.CLUB_RAT_KILLS, 100, 2) { }
	}
}
