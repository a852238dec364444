using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// Debug panel of one player's records this session. It shows while enabled, which HUDSetup's
	/// "debug records" command toggles.
	/// </summary>
	public class HUDDebugRecords : MonoBehaviour
	{
		[SerializeField] private Text recordsText;

		private Actor targetActor;

		public void SetTargetActor (Actor a)
		{
			targetActor = a;
		}

		void OnEnable ()
		{
			recordsText.enabled = true;
		}

		void OnDisable ()
		{
			recordsText.enabled = false;
		}

		void Update ()
		{
			PlayerInfo info = PlayerManager.GetPlayerInfo(targetActor);
			if (info == null)
			{
				return;
			}

			recordsText.text = string.Format("Kills {0}\nDeaths {1}\nStages {2}", info.stats.kills, info.stats.deaths, info.stats.stagesCleared);
		}
	}
}
