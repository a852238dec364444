// Stand-in for UnityEngine.Cursor, CursorLockMode and CursorMode: the cursor state the game sets (nothing is shown).
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public enum CursorMode
	{
		Auto = 0
	}

	public class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }

		internal static void ResetCursor()
		{
			lockState = CursorLockMode.None;
			visible = true;
		}
	}
}
