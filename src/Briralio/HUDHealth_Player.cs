using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// A player's health panel: the bar, the player's name and the lives left.
	/// </summary>
	public class HUDHealth_Player : HUDHealth
	{
		[Space]
		[SerializeField] private Text nameText;
		[SerializeField] private Text livesText;

		protected override void UpdateDisplay ()
		{
			base.UpdateDisplay();

			Player player = targetActor as Player;
			if (!player)
			{
				return;
			}

			nameText.text = player.PlayerName;
			// Lives fall to -1 on the last death, which shows as none left.
			livesText.text = string.Format("x{0}", Mathf.Max(player.Lives, 0));
		}
	}
}
