namespace Briralio
{
	/// <summary>
	/// Defeat 100 porcupines. Perk: +2 damage against porcupines.
	/// </summary>
	public class Achievement_ThornInMySide : Achievement
	{
		public Achievement_ThornInMySide(float offset) : base(offset, AchievementID.KILL_PORCUPINES, RecordType.PORCUPINE_KILLS, 100, 2) { }
	}
}
