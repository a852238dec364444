namespace Briralio
{
	/// <summary>
	/// A player joined a slot and is choosing a character.
	/// </summary>
	public class PlayerInfoAddedEvent : GameEvent
	{
		public int m_ID { get; private set; }

		public PlayerInfoAddedEvent(object sender, int id, float delay = 0f) : base(sender, delay)
		{
			m_ID = id;
		}
	}
}
