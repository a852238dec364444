namespace Briralio
{
	/// <summary>
	/// Defeat 100 mice. Perk: +2 damage against mice.
	/// </summary>
	public class Achievement_MouseTrap : Achievement
	{
		public Achievement_MouseTrap(float offset) : base(offset, AchievementID.KILL_MICE, RecordType.MOUSE_KILLS, 100, 2) { }
	}
}
