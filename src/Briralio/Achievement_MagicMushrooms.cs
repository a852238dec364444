namespace Briralio
{
	/// <summary>
	/// Collect 50 special fungi. Perk: special fungi heal 5 more.
	/// </summary>
	public class Achievement_MagicMushrooms : Achievement
	{
		public Achievement_MagicMushrooms(float offset) : base(offset, AchievementID.COLLECT_SPECIAL_FUNGI, RecordType.SPECIAL_FUNGI_COLLECTED, 50, 5) { }
	}
}
