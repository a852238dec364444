namespace Briralio
{
	/// <summary>
	/// Clear Classic with Red. Perk: +5 max health for Red.
	/// </summary>
	public class Achievement_FireAndFury : Achievement
	{
		public Achievement_FireAndFury(float offset) : base(offset, AchievementID.FIRE_AND_FURY, RecordType.CLASSIC_CLEARS_RED, 1, 5) { }
	}
}
