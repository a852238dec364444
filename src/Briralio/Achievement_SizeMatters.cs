namespace Briralio
{
	/// <summary>
	/// Clear Classic with Cheeks. Perk: +5 max health for Cheeks.
	/// </summary>
	public class Achievement_SizeMatters : Achievement
	{
		public Achievement_SizeMatters(float offset) : base(offset, AchievementID.SIZE_MATTERS, RecordType.CLASSIC_CLEARS_CHEEKS, 1, 5) { }
	}
}
