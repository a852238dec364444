namespace Briralio
{
	/// <summary>
	/// A battle area was entered and waits to be started.
	/// </summary>
	public class BattleAreaQueryEvent : GameEvent
	{
		public BattleAreaQueryEvent(object sender, BattleArea area, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
