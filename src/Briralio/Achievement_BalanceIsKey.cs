namespace Briralio
{
	/// <summary>
	/// Clear Classic with Grey. Perk: +5 max health for Grey.
	/// </summary>
	public class Achievement_BalanceIsKey : Achievement
	{
		public Achievement_BalanceIsKey(float offset) : base(offset, AchievementID.BALANCE_IS_KEY, RecordType.CLASSIC_CLEARS_GREY, 1, 5) { }
	}
}
