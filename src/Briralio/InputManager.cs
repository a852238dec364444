namespace Briralio
{
	/// <summary>
	/// The game's own input manager; InControl's is written InControl.InputManager. Arcade input
	/// (several players on one cabinet) is on when the running platform is the arcade one.
	/// </summary>
	public class InputManager : Singleton<InputManager>
	{
		public static bool IsInArcade
		{
			get { return GameManager.GameInstance != null && GameManager.GameInstance.PlatformController is GamePlatformController_Arcade; }
		}
	}
}
