using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A ground pound landed at a position.
	/// </summary>
	public class GroundPoundEvent : GameEvent
	{
		public GroundPoundEvent(object sender, Vector2 position, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
