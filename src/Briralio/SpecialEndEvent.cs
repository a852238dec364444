namespace Briralio
{
	/// <summary>
	/// A special has ended.
	/// </summary>
	public class SpecialEndEvent : GameEvent
	{
		public SpecialEndEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
