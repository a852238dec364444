// Stands in for InControl's static InputManager, written from the game's calls: the attached devices
// (Devices), those showing input this frame (ActiveDevices), whether a keyboard key is held
// (AnyKeyIsPressed), and the attach/detach events the game's PlayerManager and player selects listen to.
// The host or a test attaches and detaches devices (AttachDevice, DetachDevice) and forgets them all
// between runs (Reset).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;

		private static readonly List<InputDevice> s_Devices = new List<InputDevice>();

		public static readonly ReadOnlyCollection<InputDevice> Devices = s_Devices.AsReadOnly();

		public static ReadOnlyCollection<InputDevice> ActiveDevices => s_Devices.FindAll(d => d.HasInput).AsReadOnly();

		/// <summary>A keyboard key is held (mouse buttons are not keys).</summary>
		public static bool AnyKeyIsPressed
		{
			get
			{
				foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
				{
					if (key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKey(key))
						return true;
				}
				return false;
			}
		}

		/// <summary>Stand-in: a device is plugged in.</summary>
		public static void AttachDevice(InputDevice device)
		{
			if (s_Devices.Contains(device))
				return;
			s_Devices.Add(device);
			OnDeviceAttached?.Invoke(device);
		}

		/// <summary>Stand-in: a device is unplugged.</summary>
		public static void DetachDevice(InputDevice device)
		{
			if (!s_Devices.Remove(device))
				return;
			OnDeviceDetached?.Invoke(device);
		}

		/// <summary>Stand-in: forgets every device without raising events (a fresh run has none attached).</summary>
		public static void Reset()
		{
			s_Devices.Clear();
		}
	}
}
