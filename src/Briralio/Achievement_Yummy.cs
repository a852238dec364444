namespace Briralio
{
	/// <summary>
	/// Collect 50 cherries. No perk.
	/// </summary>
	public class Achievement_Yummy : Achievement
	{
		public Achievement_Yummy(float offset) : base(offset, AchievementID.COLLECT_CHERRIES, RecordType.CHERRIES_COLLECTED, 50, 0) { }
	}
}
