namespace Briralio
{
	/// <summary>
	/// A battle area has finished its last wave.
	/// </summary>
	public class BattleAreaEndEvent : GameEvent
	{
		public BattleArea Area { get; private set; }

		public BattleAreaEndEvent(object sender, BattleArea area, float delay = 0f) : base(sender, delay)
		{
			Area = area;
		}
	}
}
