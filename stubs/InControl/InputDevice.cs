// Stands in for InControl's InputDevice, written from the game's calls: a named device whose controls are
// read by type (GetControl) or by name (Action1, Action3, Action4), with CommandWasPressed,
// AnyButtonWasPressed, IsUnknown and the shared Null device. The host or a test sets its controls with
// SetControl and attaches it with InputManager.AttachDevice.
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");

		private readonly Dictionary<InputControlType, InputControl> m_Controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice(string name)
		{
			Name = name;
		}

		public string Name { get; protected set; }

		/// <summary>A device with no known layout; set by the host or a test.</summary>
		public bool IsUnknown { get; set; }

		public InputControl Action1 => GetControl(InputControlType.Action1);
		public InputControl Action3 => GetControl(InputControlType.Action3);
		public InputControl Action4 => GetControl(InputControlType.Action4);

		public bool CommandWasPressed => GetControl(InputControlType.Command).WasPressed;

		public bool AnyButtonWasPressed
		{
			get
			{
				foreach (InputControl control in m_Controls.Values)
				{
					if (control.IsButton && control.WasPressed)
						return true;
				}
				return false;
			}
		}

		public InputControl GetControl(InputControlType controlType)
		{
			InputControl control;
			if (!m_Controls.TryGetValue(controlType, out control))
				m_Controls[controlType] = control = new InputControl(controlType);
			return control;
		}

		/// <summary>Stand-in: presses (true) or releases (false) a control; seen from the next frame.</summary>
		public void SetControl(InputControlType controlType, bool pressed)
		{
			SetControl(controlType, pressed ? 1f : 0f);
		}

		/// <summary>Stand-in: sets a control's value (0 to 1); seen from the next frame.</summary>
		public void SetControl(InputControlType controlType, float value)
		{
			GetControl(controlType).Set(value);
		}

		/// <summary>Whether any control shows input this frame.</summary>
		internal bool HasInput
		{
			get
			{
				foreach (InputControl control in m_Controls.Values)
				{
					if (control.HasInput)
						return true;
				}
				return false;
			}
		}
	}
}
