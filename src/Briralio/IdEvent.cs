namespace Briralio
{
	/// <summary>
	/// A named cue, such as "LIGHTNING" or "CALENDAR_SWAP", for whoever listens for that id.
	/// </summary>
	public class IdEvent : GameEvent
	{
		public string ID { get; private set; }

		public IdEvent(object sender, string id, float delay = 0f) : base(sender, delay)
		{
			ID = id;
		}
	}
}
