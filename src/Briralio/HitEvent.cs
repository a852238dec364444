using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A prop was hit.
	/// </summary>
	public class HitEvent : GameEvent
	{
		public HitEvent(object sender, DamageInfo info, Vector2 position, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
