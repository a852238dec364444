namespace Briralio
{
	/// <summary>
	/// A menu control was removed.
	/// </summary>
	public class ExpungeSelectableEvent : GameEvent
	{
		public Selectable m_Selectable { get; private set; }

		public ExpungeSelectableEvent(object sender, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
			m_Selectable = selectable;
		}
	}
}
