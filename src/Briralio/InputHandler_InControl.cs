using InControl;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Reads its InControl device each frame and raises the InputHandler events. The desktop device
	/// reads the keyboard, an arcade device reads its slot's cabinet keys, and a pad reads its
	/// controls. With no device set (a menu's handler, or an empty player slot) the keyboard and
	/// every device are read; InputDevice.Null, left after a device is lost or reset, reads nothing.
	/// </summary>
	public class InputHandler_InControl : InputHandler
	{
		#region Bindings
		// One row per Button, in the enum's order.
		private static readonly KeyCode[][] desktopKeys = new KeyCode[][]
		{
			new KeyCode[] { KeyCode.LeftArrow, KeyCode.A },
			new KeyCode[] { KeyCode.RightArrow, KeyCode.D },
			new KeyCode[] { KeyCode.UpArrow, KeyCode.W },
			new KeyCode[] { KeyCode.DownArrow, KeyCode.S },
			new KeyCode[] { KeyCode.J, KeyCode.LeftControl },
			new KeyCode[] { KeyCode.L, KeyCode.LeftAlt },
			new KeyCode[] { KeyCode.LeftShift },
			new KeyCode[] { KeyCode.K, KeyCode.Space },
			new KeyCode[] { KeyCode.U },
			new KeyCode[] { KeyCode.I },
			new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space },
			new KeyCode[] { KeyCode.Backspace, KeyCode.Delete },
			new KeyCode[] { KeyCode.PageUp },
			new KeyCode[] { KeyCode.PageDown },
			new KeyCode[] { KeyCode.Escape }
		};

		// Cabinet keys per slot: stick, buttons 1 to 6 and the start button of player 1, then 2.
		// Button 2 (LeftAlt, S) backs out, as the player select's arcade exit keys expect.
		private static readonly KeyCode[][][] arcadeKeys = new KeyCode[][][]
		{
			new KeyCode[][]
			{
				new KeyCode[] { KeyCode.LeftArrow }, new KeyCode[] { KeyCode.RightArrow }, new KeyCode[] { KeyCode.UpArrow }, new KeyCode[] { KeyCode.DownArrow },
				new KeyCode[] { KeyCode.LeftControl }, new KeyCode[] { KeyCode.LeftShift }, new KeyCode[] { KeyCode.Z }, new KeyCode[] { KeyCode.Space }, new KeyCode[] { KeyCode.X }, new KeyCode[] { KeyCode.LeftAlt },
				new KeyCode[] { KeyCode.LeftControl }, new KeyCode[] { KeyCode.LeftAlt }, new KeyCode[0], new KeyCode[0],
				new KeyCode[] { KeyCode.Alpha1 }
			},
			new KeyCode[][]
			{
				new KeyCode[] { KeyCode.D }, new KeyCode[] { KeyCode.G }, new KeyCode[] { KeyCode.R }, new KeyCode[] { KeyCode.F },
				new KeyCode[] { KeyCode.A }, new KeyCode[] { KeyCode.W }, new KeyCode[] { KeyCode.I }, new KeyCode[] { KeyCode.Q }, new KeyCode[] { KeyCode.K }, new KeyCode[] { KeyCode.S },
				new KeyCode[] { KeyCode.A }, new KeyCode[] { KeyCode.S }, new KeyCode[0], new KeyCode[0],
				new KeyCode[] { KeyCode.Alpha2 }
			}
		};

		private static readonly InputControlType[][] padControls = new InputControlType[][]
		{
			new InputControlType[] { InputControlType.DPadLeft, InputControlType.LeftStickLeft },
			new InputControlType[] { InputControlType.DPadRight, InputControlType.LeftStickRight },
			new InputControlType[] { InputControlType.DPadUp, InputControlType.LeftStickUp },
			new InputControlType[] { InputControlType.DPadDown, InputControlType.LeftStickDown },
			new InputControlType[] { InputControlType.Action3 },
			new InputControlType[] { InputControlType.Action4 },
			new InputControlType[] { InputControlType.RightTrigger },
			new InputControlType[] { InputControlType.Action1 },
			new InputControlType[] { InputControlType.LeftTrigger },
			new InputControlType[] { InputControlType.Action2 },
			new InputControlType[] { InputControlType.Action1 },
			new InputControlType[] { InputControlType.Action2 },
			new InputControlType[] { InputControlType.LeftBumper },
			new InputControlType[] { InputControlType.RightBumper },
			new InputControlType[] { InputControlType.Command }
		};
		#endregion

		#region Private_Fields
		private InputDevice device;
		private int arcadeSlot = -1;
		private Vector2 lastMove;
		#endregion

		#region Public_Properties
		public InputDevice Device { get { return device; } }
		#endregion

		#region Public_Methods
		public void SetInputDevice(InputDevice device)
		{
			SetDevice(device, -1);
		}

		/// <summary>
		/// On a cabinet both players share the keyboard, so the slot picks the player's keys.
		/// </summary>
		public void SetArcadeInputDevice(InputDevice device, int slot)
		{
			SetDevice(device, slot);
		}
		#endregion

		private void SetDevice(InputDevice device, int slot)
		{
			this.device = device;
			arcadeSlot = slot;

			// The pause menu lists each player's device and refreshes on these.
			if (device == null || device == InputDevice.Null)
				EventManager.QueueGlobalEvent(new UnassignInputDeviceEvent(this, 0f));
			else
				EventManager.QueueGlobalEvent(new AssignInputDeviceEvent(this, 0f));
		}

		private void Update()
		{
			if (device == InputDevice.Null)
				return;

			// The move goes out every frame while a direction is held and once more when it is let
			// go, which stops the player; an idle device sends none, so an AI-driven player steers.
			Vector2 move = new Vector2(GetAxis(Button.Left, Button.Right), GetAxis(Button.Down, Button.Up)).normalized;
			if (move != Vector2.zero || lastMove != Vector2.zero)
				FireOnMove(move);
			lastMove = move;

			for (Button b = Button.Left; b < Button.Pause; b++)
			{
				if (Read(b, true))
					FireOnButton(b);
			}

			// Only a player's own device pauses, and not while the console takes the keys.
			if (device != null && !Console.IsOpen && Read(Button.Pause, true))
				EventManager.QueueGlobalEvent(new MenuToggleEvent(this, 0f));
		}

		private float GetAxis(Button negative, Button positive)
		{
			return (Read(positive, false) ? 1f : 0f) - (Read(negative, false) ? 1f : 0f);
		}

		private bool Read(Button button, bool wasPressed)
		{
			if (device != null)
				return Read(device, arcadeSlot, button, wasPressed);

			if (Read(PlayerManager.DesktopInputDevice, -1, button, wasPressed))
				return true;

			ReadOnlyCollection<InputDevice> devices = InControl.InputManager.Devices;
			for (int i = 0; i < devices.Count; i++)
			{
				if (Read(devices[i], -1, button, wasPressed))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the button was pressed this frame (or, for wasPressed false, is held) on the
		/// device: keys for the desktop device or an arcade slot, controls for a pad.
		/// </summary>
		internal static bool Read(InputDevice device, int arcadeSlot, Button button, bool wasPressed)
		{
			if (arcadeSlot >= 0 || device.Name == PlayerManager.DESKTOP)
			{
				KeyCode[] keys = (arcadeSlot >= 0 ? arcadeKeys[arcadeSlot] : desktopKeys)[(int)button];
				for (int i = 0; i < keys.Length; i++)
				{
					if (wasPressed ? Input.GetKeyDown(keys[i]) : Input.GetKey(keys[i]))
						return true;
				}
				return false;
			}

			InputControlType[] controls = padControls[(int)button];
			for (int i = 0; i < controls.Length; i++)
			{
				InputControl control = device.GetControl(controls[i]);
				if (wasPressed ? control.WasPressed : control.IsPressed)
					return true;
			}
			return false;
		}
	}
}
