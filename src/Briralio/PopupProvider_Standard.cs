namespace Briralio
{
	/// <summary>
	/// Popups on: registering this provider is what turns the popups setting on.
	/// </summary>
	public class PopupProvider_Standard : PopupProvider
	{
		public PopupProvider_Standard() : base()
		{
		}
	}
}
