namespace Briralio
{
	/// <summary>
	/// Cancel was pressed in a menu.
	/// </summary>
	public class MenuCancelEvent : GameEvent
	{
		public MenuNavigationHandler m_Handler { get; private set; }
		public Selectable m_Selectable { get; private set; }

		public MenuCancelEvent(object sender, MenuNavigationHandler handler, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
			m_Handler = handler;
			m_Selectable = selectable;
		}
	}
}
