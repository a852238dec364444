using System;

namespace Briralio
{
	/// <summary>
	/// Screen resolution service. The bare class is the no-op provider; ResolutionProvider_Standard
	/// sets the screen.
	/// </summary>
	public class ResolutionProvider : Service
	{
		/// <summary>
		/// Raised once a resolution change has settled.
		/// </summary>
		public static event EventHandler OnResolutionChangeGlobal;

		public ResolutionProvider() : base()
		{
		}

		public override void Cleanup() {}

		public virtual void SetResolution( int width, int height ) {}

		public virtual void SetResolution( int width, int height, bool fullScreen ) {}

		public virtual void SetFullscreen( bool value ) {}

		protected void FireOnChangeEvent()
		{
			OnResolutionChangeGlobal.Fire( this, EventArgs.Empty );
		}
	}
}
