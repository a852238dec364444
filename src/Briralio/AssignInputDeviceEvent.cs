namespace Briralio
{
	/// <summary>
	/// An input device was given to a player.
	/// </summary>
	public class AssignInputDeviceEvent : GameEvent
	{
		public AssignInputDeviceEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
