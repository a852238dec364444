using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Asks LightManager to fade the ambient light toward a colour while the sender keeps it.
	/// </summary>
	public class AmbientAffectorBeginEvent : GameEvent
	{
		public Color m_Color { get; private set; }

		public AmbientAffectorBeginEvent(object sender, Color color, float delay = 0f) : base(sender, delay)
		{
			m_Color = color;
		}
	}
}
