namespace Briralio
{
	/// <summary>
	/// A stored float value; AchievementProvider keeps its offset in one.
	/// </summary>
	public struct SafeFloat
	{
		private float m_Value;

		public SafeFloat(float value)
		{
			m_Value = value;
		}

		public float GetValue()
		{
			return m_Value;
		}
	}
}
