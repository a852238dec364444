// Stands in for InControl's InputControlType, written from the game's calls: the controls the game reads
// from a device by type (InputHandler_InControl's pad bindings, and Button6 in the player select).
namespace InControl
{
	public enum InputControlType
	{
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		Action1,
		Action2,
		Action3,
		Action4,
		LeftBumper,
		RightBumper,
		LeftTrigger,
		RightTrigger,
		Command,
		Button6
	}
}
