namespace Briralio
{
	/// <summary>
	/// The game is over.
	/// </summary>
	public class GameOverEvent : GameEvent
	{
		public GameOverEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
