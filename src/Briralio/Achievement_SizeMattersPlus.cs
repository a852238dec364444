namespace Briralio
{
	/// <summary>
	/// Clear ClassicPlus with Cheeks. Perk: +10 max health for Cheeks.
	/// </summary>
	public class Achievement_SizeMattersPlus : Achievement
	{
		public Achievement_SizeMattersPlus(float offset) : base(offset, AchievementID.SIZE_MATTERS_PLUS, RecordType.CLASSIC_PLUS_CLEARS_CHEEKS, 1, 10) { }
	}
}
