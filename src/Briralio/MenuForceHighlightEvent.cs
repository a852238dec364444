namespace Briralio
{
	/// <summary>
	/// Moves the menu highlight to a control, as a mouse hover does.
	/// </summary>
	public class MenuForceHighlightEvent : GameEvent
	{
		public Selectable m_Selectable { get; private set; }

		public MenuForceHighlightEvent(object sender, MenuNavigationHandler handler, Selectable selectable, bool isHover, float delay = 0f) : base(sender, delay)
		{
			m_Selectable = selectable;
		}
	}
}
