namespace Briralio
{
	/// <summary>
	/// Every wave of an Onslaught loop was beaten.
	/// </summary>
	public class OnslaughtLoopCompleteEvent : GameEvent
	{
		public OnslaughtLoopCompleteEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
