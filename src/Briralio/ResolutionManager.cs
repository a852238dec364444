using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Keeps the display settings: the enforce-aspect-ratio option and fullscreen.
	/// </summary>
	public class ResolutionManager : Singleton<ResolutionManager>
	{
		/// <summary>
		/// Whether the game keeps a fixed aspect ratio (the ini's EnforceAspectRatio).
		/// </summary>
		public static bool FixedAspectRatio { get; set; }

		public static bool CurrentFullscreen { get { return Screen.fullScreen; } }

		public void ToggleFullscreen()
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
	}
}
