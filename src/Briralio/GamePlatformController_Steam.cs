/*
 * Steam platform controller. Setup succeeds only when the SteamManager singleton reports itself
 * initialized, so a false return lets the caller fall back to another platform. Achievements and
 * records then use Steam-backed providers, while the cursor uses the standard one.
 */
using UnityEngine;
namespace Briralio
{
	/// <summary>
	/// Handler for Steam platform specific API calls.
	/// </summary>
	public class GamePlatformController_Steam : GamePlatformController
	{
		private const string LOG_TAG = "Game Platform Controller_Steam";

		protected override bool Initialize()
		{
			Singleton<SteamManager>.Init();

			if(SteamManager.Initialized)
				return base.Initialize();

			return false;
		}
		public override void Cleanup()
		{

		}

		protected override void SetupMutableServiceProviders()
		{
			SetupService<CursorProvider>(new CursorProvider_Standard());
			SetupService<AchievementProvider>(new AchievementProvider_Steam());
			SetupService<RecordsProvider>(new RecordsProvider_Steam());
		}

		public override void OnControllerDisconnected(int id)
		{

		}
	}
}
