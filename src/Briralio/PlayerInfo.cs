/*
 * Per-player setup record holding the slot id, chosen character, input device, retired flag and a
 * stats block that starts at 2 lives, full health and 1 special point. When linked to a spawned
 * Player, it forwards device changes to that player's input handler and copies live lives, health
 * and special points back into stats. Instances sort by slot id.
 */
using System;
using InControl;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Player data required for spawning players and tracking achievements.
	/// </summary>
	[Serializable]
	public class PlayerInfo : IComparable<PlayerInfo>
	{
		public Player m_Player { get; private set; }
		public int id;

		public int Lives { get { return stats.lives; } }
		public float Health01 { get { return stats.health01; } }
		public int AbilityPoints { get { return stats.ability; } }

		public string m_name;
		public int playerChoiceId { get; private set; }
		public ElementalAffinityType elementType;
		public bool HasRetired { get; private set; }
		[Space]	public PlayerStats stats;

		public InputDevice inputDevice { get; private set; }

		internal const int DEFAULT_SPECIAL = 1;
		internal const float DEFAULT_HP_01 = 1f;
		internal const int DEFAULT_LIVES = 2;

		/// <summary>
		/// Every public constructor chains here, so HasRetired always starts false.
		/// </summary>
		private PlayerInfo() 
		{ 
			UpdateRetiredStatus(false);
		}
		public PlayerInfo(int id, InputDevice inputDevice) : this()
		{
			this.id = id;
			// Without an explicit choice, the character choice equals the slot id.
			UpdatePlayerChoiceID(id);
			this.inputDevice = inputDevice;

			stats = new PlayerStats(DEFAULT_LIVES, DEFAULT_HP_01, DEFAULT_SPECIAL, 0);
		}
		public PlayerInfo(int id, int playerChoiceId, InputDevice inputDevice) : this()
		{
			this.id = id;
			UpdatePlayerChoiceID(playerChoiceId);
			this.inputDevice = inputDevice;

			stats = new PlayerStats(DEFAULT_LIVES, DEFAULT_HP_01, DEFAULT_SPECIAL, 0);
		}
		public PlayerInfo(Player player, int id, InputDevice inputDevice) : this(id, inputDevice)
		{
			m_Player = player;
		}

		public void UpdatePlayerChoiceID(int i)
		{
			// Affinity is offset by one from the choice, so choice 0 maps to affinity value 1.
			elementType = (ElementalAffinityType)(i + 1);
			playerChoiceId = i;
		}

		public void UpdateInputDevice(InputDevice device)
		{
			inputDevice = device;

			// Without a linked Player, only the stored device changes.
			if(!m_Player)
				return;

			(m_Player.m_InputHandler as InputHandler_InControl).SetInputDevice(device);
		}

		public void UpdatePlayerName(string s)
		{
			this.m_name = s;
		}
		public void UpdateStats()
		{
			if(!m_Player)
				return;

			// Copies the live values so stats can still be read after the Player is gone.
			this.stats.ability = m_Player.SpecialPoints;
			this.stats.lives = m_Player.Lives;
			this.stats.health01 = m_Player.Health01;
		}

		public void UpdatePlayer(Player p)
		{
			m_Player = p;
		}
		public void UpdateRetiredStatus(bool value)
		{
			this.HasRetired = value;
		}

		public int CompareTo(PlayerInfo other)
		{
			return id.CompareTo(other.id);
		}
	}
}
