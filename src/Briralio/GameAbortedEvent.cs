namespace Briralio
{
	/// <summary>
	/// The player quit the game from the pause menu.
	/// </summary>
	public class GameAbortedEvent : GameEvent
	{
		public GameAbortedEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
