namespace Briralio
{
	/// <summary>
	/// The game was paused.
	/// </summary>
	public class PauseEvent : GameEvent
	{
		public PauseEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
