namespace Briralio
{
	/// <summary>
	/// A prop or actor has died.
	/// </summary>
	public class DeathEvent : GameEvent
	{
		public Prop Victim { get; private set; }

		public DeathEvent(object sender, Prop victim, float delay = 0f) : base(sender, delay)
		{
			Victim = victim;
		}
	}
}
