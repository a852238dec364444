namespace Briralio
{
	/// <summary>
	/// An actor left the stage without dying.
	/// </summary>
	public class ExitStageEvent : GameEvent
	{
		public Actor Victim { get; private set; }

		public ExitStageEvent(object sender, Actor victim, float delay = 0f) : base(sender, delay)
		{
			Victim = victim;
		}
	}
}
