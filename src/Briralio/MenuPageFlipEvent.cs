using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A menu page was flipped left or right.
	/// </summary>
	public class MenuPageFlipEvent : GameEvent
	{
		public MenuPageFlipEvent(object sender, MenuNavigationHandler handler, Vector2 direction, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
