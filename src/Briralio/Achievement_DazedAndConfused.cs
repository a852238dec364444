namespace Briralio
{
	/// <summary>
	/// Collect 50 confusion fungi. No perk.
	/// </summary>
	public class Achievement_DazedAndConfused : Achievement
	{
		public Achievement_DazedAndConfused(float offset) : base(offset, AchievementID.COLLECT_CONFUSION_FUNGI, RecordType.CONFUSION_FUNGI_COLLECTED, 50, 0) { }
	}
}
