// Stand-in for UnityEngine.Input: keys and mouse buttons held and pressed this frame, set by the
// host or a test through Input.SetKey (a mouse button is KeyCode.Mouse0 + n); the down states are worked out at the
// start of each EngineLoop frame. The axes come from the arrow/WASD keys and the mouse movement.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static Vector3 s_LastMousePosition;
		static Vector3 s_MouseDelta;

		/// <summary>Holds or releases a key (stand-in API); GetKeyDown sees the change from the next frame.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) s_Held.Add(key);
			else s_Held.Remove(key);
		}

		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) => s_Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

		public static bool anyKey => s_Held.Count > 0;
		public static bool anyKeyDown => s_Down.Count > 0;

		/// <summary>The axes of Unity's default input settings; an unknown axis throws, as in Unity.</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
				case "Mouse X": return s_MouseDelta.x * 0.1f;
				case "Mouse Y": return s_MouseDelta.y * 0.1f;
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

		internal static void NextFrame()
		{
			s_Down.Clear();
			foreach (KeyCode k in s_Held)
				if (!s_Previous.Contains(k)) s_Down.Add(k);
			s_Previous.Clear();
			s_Previous.UnionWith(s_Held);
			s_MouseDelta = mousePosition - s_LastMousePosition;
			s_LastMousePosition = mousePosition;
		}

		internal static void ResetInput()
		{
			s_Held.Clear();
			s_Previous.Clear();
			s_Down.Clear();
			mousePosition = Vector3.zero;
			s_LastMousePosition = s_MouseDelta = Vector3.zero;
		}
	}
}
