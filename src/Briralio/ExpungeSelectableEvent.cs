namespace Briralio
{
	/// <summary>
	/// A menu control was removed.
	/// </summary>
	public class ExpungeSelectableEvent : GameEvent
	{
		public ExpungeSelectableEvent(object sender, Selectable selectable, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
