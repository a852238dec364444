namespace Briralio
{
	/// <summary>
	/// Clear ClassicPlus with Red. Perk: +10 max health for Red.
	/// </summary>
	public class Achievement_FireAndFuryPlus : Achievement
	{
		public Achievement_FireAndFuryPlus(float offset) : base(offset, AchievementID.FIRE_AND_FURY_PLUS, RecordType.CLASSIC_PLUS_CLEARS_RED, 1, 10) { }
	}
}
