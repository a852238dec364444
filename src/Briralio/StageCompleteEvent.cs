namespace Briralio
{
	/// <summary>
	/// The stage was cleared.
	/// </summary>
	public class StageCompleteEvent : GameEvent
	{
		public StageCompleteEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
