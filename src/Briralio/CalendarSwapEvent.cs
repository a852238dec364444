namespace Briralio
{
	/// <summary>
	/// The calendar turned to the next season.
	/// </summary>
	public class CalendarSwapEvent : GameEvent
	{
		public CalendarSwapEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
