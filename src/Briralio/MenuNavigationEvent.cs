namespace Briralio
{
	/// <summary>
	/// The menu highlight moved to a control.
	/// </summary>
	public class MenuNavigationEvent : GameEvent
	{
		public Selectable m_Selectable { get; private set; }

		public MenuNavigationEvent(object sender, MenuNavigationHandler handler, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
			m_Selectable = selectable;
		}
	}
}
