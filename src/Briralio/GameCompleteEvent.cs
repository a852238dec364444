namespace Briralio
{
	/// <summary>
	/// The last stage was cleared.
	/// </summary>
	public class GameCompleteEvent : GameEvent
	{
		public GameCompleteEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
