namespace Briralio
{
	/// <summary>
	/// An achievement unlocks once one record reaches its goal, and from then on grants its perk.
	/// The unlocked state is kept behind the provider's offset: the offset itself while locked, the
	/// offset plus one once unlocked.
	/// </summary>
	public abstract class Achievement
	{
		#region Fields
		private const float NOTIFICATION_DURATION = 3f;

		private readonly AchievementID m_ID;
		private readonly RecordType m_RecordType;
		private readonly int m_Goal;
		private readonly int m_PerkValue;

		private readonly float m_Offset;
		private float m_State;
		#endregion

		protected Achievement(float offset, AchievementID id, RecordType recordType, int goal, int perkValue)
		{
			m_Offset = offset;
			m_State = offset;
			m_ID = id;
			m_RecordType = recordType;
			m_Goal = goal;
			m_PerkValue = perkValue;
		}

		#region Properties
		public AchievementID ID { get { return m_ID; } }

		public bool HasAchieved { get { return m_State != m_Offset; } }
		#endregion

		/// <summary>
		/// The perk counts only once unlocked.
		/// </summary>
		public int GetPerkValue()
		{
			return HasAchieved ? m_PerkValue : 0;
		}

		public bool IsPreReqsMet()
		{
			return ServiceLocator<RecordsProvider>.GetService().GetTally(m_RecordType) >= m_Goal;
		}

		/// <summary>
		/// True only for the call that unlocks it, which also shows the notification.
		/// </summary>
		public bool Unlock(float offset)
		{
			if (m_State != offset)
				return false;

			m_State = offset + 1f;
			ServiceLocator<NotificationProvider>.GetService().EnqueueMessage(MessageType.AchievementUnlocked, NOTIFICATION_DURATION);
			return true;
		}

		/// <summary>
		/// Marks it unlocked silently, for unlocks restored from the save.
		/// </summary>
		public void SetUnlocked()
		{
			m_State = m_Offset + 1f;
		}
	}
}
