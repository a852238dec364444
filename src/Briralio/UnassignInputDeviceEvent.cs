namespace Briralio
{
	/// <summary>
	/// A player lost its input device.
	/// </summary>
	public class UnassignInputDeviceEvent : GameEvent
	{
		public UnassignInputDeviceEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
