using UnityEngine;
using System.Collections.Generic;
using InControl;
using CUDLR;

namespace Briralio
{
	[System.Serializable]
	internal class HUDParents
	{
		public Transform verticalLayoutParent;
		public Transform horizontalLayoutParent;
	}

	/// <summary>
	/// Builds per-player HUD elements under hudParents. Player-select panels are made for both
	/// slots at once; the rest are made as each player joins.
	/// </summary>
	public class HUDSetup : MonoBehaviour
	{
		[SerializeField] private Transform playerHud;

		[Space]
		[SerializeField] private UIPlayerSelect_GameScene playerSelectUI;

		[Space]
		[SerializeField] private HUDSpecial abilityHud;

		[Space]
		[SerializeField] private UIContinue continueUI;

		[Space]
		[SerializeField] private HUDDebugRecords debugRecordsHud;

		[Space]
		[SerializeField] private HUDNoInputDevice noDeviceHud;
		[Space]
		[SerializeField] private HUDHealth_Player healthHudLeft;
		[SerializeField] private HUDHealth_Player healthHudRight;

		[Space]
		[SerializeField] private HUDParents[] hudParents;

		/// <summary>
		/// Should display records?
		/// </summary>
		public static bool shouldDisplayRecords = false;

		/// <summary>
		/// The player select UI.
		/// </summary>
		private List<UIPlayerSelect_GameScene> playerSelectUIs = new List<UIPlayerSelect_GameScene>(MAX_PLAYERS);

		/// <summary>
		/// The health hud.
		/// </summary>
		private List<HUDHealth_Player> healthHuds = new List<HUDHealth_Player>(MAX_PLAYERS);

		/// <summary>
		/// The ability HUD.
		/// </summary>
		private List<HUDSpecial> abilityHuds = new List<HUDSpecial>(MAX_PLAYERS);

		/// <summary>
		/// The no player HUD.
		/// </summary>
		private List<HUDNoInputDevice> noDeviceHuds = new List<HUDNoInputDevice>(MAX_PLAYERS);

		/// <summary>
		/// The continue UI.
		/// </summary>
		private List<UIContinue> continueUIs = new List<UIContinue>(MAX_PLAYERS);

		/// <summary>
		/// The debug HUDs.
		/// </summary>
		private List<HUDDebugRecords> debugHuds = new List<HUDDebugRecords>(MAX_PLAYERS);

		/// <summary>
		/// The max players.
		/// </summary>
		const int MAX_PLAYERS = 2;


		void Awake ()
		{
			for (int i = 0; i < MAX_PLAYERS; i++)
			{
				// hudParents needs at least MAX_PLAYERS entries, one per player slot.
				UIPlayerSelect_GameScene playerSelectUIInstance = Instantiate<UIPlayerSelect_GameScene>(playerSelectUI, hudParents[i].verticalLayoutParent);
				playerSelectUIs.Add(playerSelectUIInstance);
				playerSelectUIInstance.SetTargetActor(i);
			}

			// The toggle event is static, so this instance must unsubscribe in OnDestroy.
			// Otherwise the event would keep calling it after it is destroyed.
			OnToggleDebugDisplay += HUDSetup_OnToggleDebugDisplay;
			EventManager.AddGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
		}


		void OnDestroy ()
		{
			OnToggleDebugDisplay -= HUDSetup_OnToggleDebugDisplay;
			EventManager.RemoveGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
		}
		

		/// <summary>
		/// Handles the on player added.
		/// </summary>
		/// <param name="e">E.</param>
		void HandleOnPlayerAdded (PlayerAddedEvent e)
		{
			// e.m_ID picks the parent slot and must be a valid hudParents index.
			AddHUD(e.m_Player, e.m_ID);
		}

		/// <summary>
		/// Handles the on toggle debug display.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void HUDSetup_OnToggleDebugDisplay (object sender, System.EventArgs e)
		{
			UpdateDisplay();
		}

		/// <summary>
		/// Updates the display.
		/// </summary>
		private void UpdateDisplay ()
		{
			for (int i = 0; i < debugHuds.Count; i++)
			{
				debugHuds[i].enabled = shouldDisplayRecords;
			}
		}

		/// <summary>
		/// Adds the HUD for an actor.
		/// </summary>
		/// <param name="a">The actor.</param>
		/// <param name="index">The player index.</param>
		private void AddHUD (Actor a, int index)
		{
			// Health, ability and continue panels stack in the vertical parent in this order.
			HUDHealth_Player healthHudInstance = Instantiate<HUDHealth_Player>(index == 0 ? healthHudLeft : healthHudRight, hudParents[index].verticalLayoutParent);
			healthHuds.Add(healthHudInstance);
			healthHudInstance.SetTargetActor(a);

			HUDSpecial abilityHudInstance = Instantiate<HUDSpecial>(abilityHud, hudParents[index].verticalLayoutParent);
			abilityHuds.Add(abilityHudInstance);
			abilityHudInstance.SetTargetActor(a);

			UIContinue continueUIinstance = Instantiate<UIContinue>(continueUI, hudParents[index].verticalLayoutParent);
			continueUIs.Add(continueUIinstance);
			continueUIinstance.SetTargetActor(a);

			HUDDebugRecords debugRecordsInstance = Instantiate<HUDDebugRecords>(debugRecordsHud, hudParents[index].horizontalLayoutParent);
			// For later players, the records panel is moved to the end of the horizontal layout.
			if (index > 0)
			{
				debugRecordsInstance.transform.SetAsLastSibling();
			}
			debugHuds.Add(debugRecordsInstance);
			debugRecordsInstance.SetTargetActor(a);

			// Records always display in the editor. Elsewhere they display only after the console
			// toggle.
			shouldDisplayRecords |= Application.isEditor;
			UpdateDisplay();


			// Only Player actors get a no-input-device warning; other actors stop here.
			if (!(a is Player))
			{
				return;
			}

			HUDNoInputDevice noDeviceHudInstance = Instantiate<HUDNoInputDevice>(noDeviceHud, hudParents[index].verticalLayoutParent);
			noDeviceHuds.Add(noDeviceHudInstance);
			noDeviceHudInstance.SetTargetPlayer(a as Player);
		}


		/// <summary>
		/// Debug the records.
		/// </summary>
		[Command("debug records", "enable display of player records", true)]
		public static void ToggleDebugRecords ()
		{
			// Console command. The flag is static, so it carries over to later scenes and to HUDs
			// added afterwards.
			shouldDisplayRecords = !shouldDisplayRecords;
			OnToggleDebugDisplay.Fire();
			CUDLR.Console.Log("Display debug records now " + shouldDisplayRecords);
		}


		/// <summary>
		/// Occurs when on toggle debug display.
		/// </summary>
		public static event System.EventHandler OnToggleDebugDisplay;
	}
}
