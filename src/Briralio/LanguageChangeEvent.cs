namespace Briralio
{
	/// <summary>
	/// The current language changed.
	/// </summary>
	public class LanguageChangeEvent : GameEvent
	{
		public LanguageChangeEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
