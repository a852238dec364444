namespace Briralio
{
	/// <summary>
	/// Moves the menu highlight to a control, as a mouse hover does.
	/// </summary>
	public class MenuForceHighlightEvent : GameEvent
	{
		public MenuNavigationHandler m_Handler { get; private set; }
		public Selectable m_Selectable { get; private set; }
		public bool m_IsHover { get; private set; }

		public MenuForceHighlightEvent(object sender, MenuNavigationHandler handler, Selectable selectable, bool isHover, float delay = 0f) : base(sender, delay)
		{
			m_Handler = handler;
			m_Selectable = selectable;
			m_IsHover = isHover;
		}
	}
}
