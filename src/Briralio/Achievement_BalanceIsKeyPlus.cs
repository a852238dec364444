namespace Briralio
{
	/// <summary>
	/// Clear ClassicPlus with Grey. Perk: +10 max health for Grey.
	/// </summary>
	public class Achievement_BalanceIsKeyPlus : Achievement
	{
		public Achievement_BalanceIsKeyPlus(float offset) : base(offset, AchievementID.BALANCE_IS_KEY_PLUS, RecordType.CLASSIC_PLUS_CLEARS_GREY, 1, 10) { }
	}
}
