namespace Briralio
{
	/// <summary>
	/// Defeat 100 moles. Perk: +2 damage against moles.
	/// </summary>
	public class Achievement_WhackAMole : Achievement
	{
		public Achievement_WhackAMole(float offset) : base(offset, AchievementID.KILL_MOLES, RecordType.MOLE_KILLS, 100, 2) { }
	}
}
