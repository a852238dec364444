namespace Briralio
{
	/// <summary>
	/// Popups service. The bare class is the no-op provider, which the settings and the console
	/// toggle read as popups off.
	/// </summary>
	public class PopupProvider : Service
	{
		public PopupProvider() : base()
		{
		}

		public override void Cleanup() {}
	}
}
