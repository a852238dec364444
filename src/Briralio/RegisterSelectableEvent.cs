namespace Briralio
{
	/// <summary>
	/// A menu control was added.
	/// </summary>
	public class RegisterSelectableEvent : GameEvent
	{
		public RegisterSelectableEvent(object sender, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
