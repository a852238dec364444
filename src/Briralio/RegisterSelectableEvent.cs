namespace Briralio
{
	/// <summary>
	/// A menu control was added.
	/// </summary>
	public class RegisterSelectableEvent : GameEvent
	{
		public Selectable m_Selectable { get; private set; }

		public RegisterSelectableEvent(object sender, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
			m_Selectable = selectable;
		}
	}
}
