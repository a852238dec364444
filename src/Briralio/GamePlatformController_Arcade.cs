/*
 * Platform controller for arcade cabinets. It registers the arcade cursor provider alongside the
 * standard achievement and records providers, and otherwise keeps the base setup, with empty
 * cleanup and disconnect handling.
 */
using UnityEngine;
namespace Briralio
{
	/// <summary>
	/// Controller responsible for Arcade platform specific functionality.
	/// </summary>
	public class GamePlatformController_Arcade : GamePlatformController
	{
		protected override void SetupMutableServiceProviders()
		{
			SetupService<CursorProvider>(new CursorProvider_Arcade());
			SetupService<AchievementProvider>(new AchievementProvider_Standard());
			SetupService<RecordsProvider>(new RecordsProvider_Standard());
		}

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
