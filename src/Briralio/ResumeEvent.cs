namespace Briralio
{
	/// <summary>
	/// The game was resumed.
	/// </summary>
	public class ResumeEvent : GameEvent
	{
		public ResumeEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
