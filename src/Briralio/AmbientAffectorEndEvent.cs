namespace Briralio
{
	/// <summary>
	/// The sender lets go of the ambient light colour it asked for with AmbientAffectorBeginEvent.
	/// </summary>
	public class AmbientAffectorEndEvent : GameEvent
	{
		public AmbientAffectorEndEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
