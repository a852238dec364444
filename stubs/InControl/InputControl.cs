// Stands in for InControl's OneAxisInputControl and InputControl, written from the game's calls: one control
// of a device, read as Value, IsPressed, WasPressed (true on the one frame it went down) and WasRepeated
// (held long enough to repeat). Its state is set by the host or a test through InputDevice.SetControl; a
// change made between two frames is seen from the next frame on (EngineLoop.RunFrame advances
// Time.frameCount first), like Unity's keys.
using UnityEngine;

namespace InControl
{
	public class OneAxisInputControl
	{
		private const float PRESS_THRESHOLD = 0.5f;
		private const float FIRST_REPEAT_DELAY = 0.8f;
		private const float REPEAT_DELAY = 0.1f;

		private float m_Value;
		private float m_LastValue;
		private int m_ChangeFrame;
		private float m_ChangeTime;

		public float Value => Time.frameCount >= m_ChangeFrame ? m_Value : m_LastValue;

		public bool IsPressed => Value > PRESS_THRESHOLD;

		public bool WasPressed => Time.frameCount == m_ChangeFrame && m_Value > PRESS_THRESHOLD && m_LastValue <= PRESS_THRESHOLD;

		/// <summary>Held past the first repeat delay, then once every repeat delay.</summary>
		public bool WasRepeated
		{
			get
			{
				if (!IsPressed || Time.frameCount == m_ChangeFrame)
					return false;
				float held = Time.unscaledTime - m_ChangeTime;
				return Repeats(held) > Repeats(held - Time.unscaledDeltaTime);
			}
		}

		private static int Repeats(float held)
		{
			return held < FIRST_REPEAT_DELAY ? 0 : 1 + Mathf.FloorToInt((held - FIRST_REPEAT_DELAY) / REPEAT_DELAY);
		}

		/// <summary>Stand-in: the host or a test sets the control; the change shows from the next frame.</summary>
		internal void Set(float value)
		{
			if (Time.frameCount >= m_ChangeFrame)
			{
				if (value == m_Value)
					return;
				m_LastValue = m_Value;
				m_ChangeFrame = Time.frameCount + 1;
				m_ChangeTime = Time.unscaledTime;
			}
			m_Value = value;
		}

		/// <summary>Whether the control shows input this frame (held, or changed).</summary>
		internal bool HasInput => Value != 0f || Time.frameCount == m_ChangeFrame;
	}

	public class InputControl : OneAxisInputControl
	{
		private readonly InputControlType m_Target;

		internal InputControl(InputControlType target)
		{
			m_Target = target;
		}

		/// <summary>Every control but the stick and pad directions is a button.</summary>
		internal bool IsButton => m_Target >= InputControlType.Action1;
	}
}
