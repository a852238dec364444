namespace Briralio
{
	/// <summary>
	/// An actor started a special, spending its points.
	/// </summary>
	public class SpecialBeginEvent : GameEvent
	{
		public Actor m_Actor { get; private set; }
		public int Points { get; private set; }

		public SpecialBeginEvent(object sender, Actor actor, int points, float delay = 0f) : base(sender, delay)
		{
			m_Actor = actor;
			Points = points;
		}
	}
}
