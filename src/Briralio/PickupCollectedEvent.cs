using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A pickup was collected; the pickup is the sender.
	/// </summary>
	public class PickupCollectedEvent : GameEvent
	{
		public PickupCollectedEvent(object sender, Vector3 position, float delay = 0f) : base(sender, delay)
		{
		}

		public Pickup CollectedPickup { get { return Sender as Pickup; } }
	}
}
