namespace Briralio
{
	/// <summary>
	/// Opens or closes the pause menu.
	/// </summary>
	public class MenuToggleEvent : GameEvent
	{
		public MenuToggleEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
