using InControl;

namespace Briralio
{
	/// <summary>
	/// Menu presses on one device, read with the same bindings as InputHandler_InControl: the
	/// desktop device reads the keyboard, "Arcade P1"/"Arcade P2" their cabinet keys.
	/// </summary>
	public static class InputDeviceExtensions
	{
		private const string ARCADE_P1 = "Arcade P1";
		private const string ARCADE_P2 = "Arcade P2";

		public static bool HasUpInput(this InputDevice device)
		{
			return WasPressed(device, InputHandler.Button.Up);
		}

		public static bool HasDownInput(this InputDevice device)
		{
			return WasPressed(device, InputHandler.Button.Down);
		}

		public static bool HasConfirmInput(this InputDevice device)
		{
			return WasPressed(device, InputHandler.Button.Confirm);
		}

		public static bool HasCancelInput(this InputDevice device)
		{
			return WasPressed(device, InputHandler.Button.Cancel);
		}

		private static bool WasPressed(InputDevice device, InputHandler.Button button)
		{
			int arcadeSlot = device.Name == ARCADE_P1 ? 0 : device.Name == ARCADE_P2 ? 1 : -1;
			return InputHandler_InControl.Read(device, arcadeSlot, button, true);
		}
	}
}
