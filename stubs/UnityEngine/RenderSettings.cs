// Stand-in for UnityEngine.RenderSettings: the scene's ambient light colour, a plain value kept for the game.
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
	}
}
