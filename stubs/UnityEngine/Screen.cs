// Stand-in for UnityEngine.Screen: the window size and full-screen flag, plain values the game sets and reads back.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void ResetScreen() => SetResolution(1920, 1080, true);
	}
}
