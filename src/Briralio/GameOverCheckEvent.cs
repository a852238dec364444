namespace Briralio
{
	/// <summary>
	/// Asks whether every player is out, which ends the game.
	/// </summary>
	public class GameOverCheckEvent : GameEvent
	{
		public GameOverCheckEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
