using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A pickup was collected; the pickup is the sender.
	/// </summary>
	public class PickupCollectedEvent : GameEvent
	{
		public Vector3 Position { get; private set; }

		public PickupCollectedEvent(object sender, Vector3 position, float delay = 0f) : base(sender, delay)
		{
			Position = position;
		}

		public Pickup CollectedPickup { get { return Sender as Pickup; } }
	}
}
