namespace Briralio
{
	/// <summary>
	/// An actor was killed, by a killer or (for a cliff) by none.
	/// </summary>
	public class KillEvent : GameEvent
	{
		public Actor Killer { get; private set; }
		public Actor Victim { get; private set; }
		public KillType m_KillType { get; private set; }

		public KillEvent(object sender, Actor killer, Actor victim, KillType type, float delay = 0f) : base(sender, delay)
		{
			Killer = killer;
			Victim = victim;
			m_KillType = type;
		}
	}
}
