// Stand-in for UnityEngine.GUI, GUISkin, GUIStyle and TextAnchor (the immediate-mode debug labels): nothing is drawn;
// the colour and the label style keep what the game sets.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter = 4
	}

	public sealed class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		public static void Label(Rect position, string text) { }
	}
}
