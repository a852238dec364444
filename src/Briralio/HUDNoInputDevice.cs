using UnityEngine;
using UnityEngine.UI;
using InControl;

namespace Briralio
{
	/// <summary>
	/// "No controller" warning for a player whose device was lost or reset; it shows until a
	/// device is given back (PlayerManager's recovery).
	/// </summary>
	public class HUDNoInputDevice : MonoBehaviour
	{
		[SerializeField] private Graphic[] graphics;

		private InputHandler_InControl inputHandler;

		public void SetTargetPlayer (Player p)
		{
			inputHandler = p.GetComponent<InputHandler_InControl>();
		}

		void Update ()
		{
			bool hasNoDevice = inputHandler && inputHandler.Device == InputDevice.Null;
			for (int i = 0; i < graphics.Length; i++)
			{
				graphics[i].enabled = hasNoDevice;
			}
		}
	}
}
