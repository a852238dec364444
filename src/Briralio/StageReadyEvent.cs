namespace Briralio
{
	/// <summary>
	/// A newly loaded stage is active.
	/// </summary>
	public class StageReadyEvent : GameEvent
	{
		public StageReadyEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
