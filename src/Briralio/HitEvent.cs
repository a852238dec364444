using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A prop was hit.
	/// </summary>
	public class HitEvent : GameEvent
	{
		public DamageInfo Info { get; private set; }
		public Vector2 Position { get; private set; }

		public HitEvent(object sender, DamageInfo info, Vector2 position, float delay = 0f) : base(sender, delay)
		{
			Info = info;
			Position = position;
		}
	}
}
