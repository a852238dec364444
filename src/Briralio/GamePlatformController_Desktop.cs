using UnityEngine;
namespace Briralio
{
	/// <summary>
	/// Controller responsible for doing platform setup.
	/// </summary>
	public class GamePlatformController_Desktop : GamePlatformController
	{
		/// <summary>
		/// Desktop is the fallback when Steam fails, so its setup must not depend on any storefront
		/// being present.
		/// </summary>
		protected override bool Initialize()
		{
			return base.Initialize();
		}

		public override void Cleanup()
		{

		}
		public override void OnControllerDisconnected(int id)
		{

		}
	}
}
