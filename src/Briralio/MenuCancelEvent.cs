namespace Briralio
{
	/// <summary>
	/// Cancel was pressed in a menu.
	/// </summary>
	public class MenuCancelEvent : GameEvent
	{
		public MenuCancelEvent(object sender, MenuNavigationHandler handler, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
