namespace Briralio
{
	/// <summary>
	/// Defeat 10 red squirrels. Perk: +2 damage against red squirrels.
	/// </summary>
	public class Achievement_NutsOfSteel : Achievement
	{
		public Achievement_NutsOfSteel(float offset) : base(offset, AchievementID.KILL_RED_SQUIRRELS, RecordType.RED_SQUIRREL_KILLS, 10, 2) { }
	}
}
