namespace Briralio
{
	/// <summary>
	/// A battle area has started its waves.
	/// </summary>
	public class BattleAreaBeginEvent : GameEvent
	{
		public BattleArea Area { get; private set; }

		public BattleAreaBeginEvent(object sender, BattleArea area, float delay = 0f) : base(sender, delay)
		{
			Area = area;
		}
	}
}
