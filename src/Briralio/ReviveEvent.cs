namespace Briralio
{
	/// <summary>
	/// A prop or actor came back to life.
	/// </summary>
	public class ReviveEvent : GameEvent
	{
		public Prop Victim { get; private set; }

		public ReviveEvent(object sender, Prop victim, float delay = 0f) : base(sender, delay)
		{
			Victim = victim;
		}
	}
}
