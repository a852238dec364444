namespace Briralio
{
	/// <summary>
	/// Every player gives up its input device until it presses again.
	/// </summary>
	public class ResetInputDevicesEvent : GameEvent
	{
		public ResetInputDevicesEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
