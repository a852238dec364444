namespace Briralio
{
	/// <summary>
	/// A player character was created for a player slot.
	/// </summary>
	public class PlayerAddedEvent : GameEvent
	{
		public int m_ID { get; private set; }
		public Player m_Player { get; private set; }

		public PlayerAddedEvent(object sender, int id, Player player, float delay = 0f) : base(sender, delay)
		{
			m_ID = id;
			m_Player = player;
		}
	}
}
