using System.Collections.Generic;

namespace Briralio
{
	/// <summary>
	/// Polls every battle area in the scene each frame. An area starts once it has been entered and
	/// this manager exists, and releases its waiting enemies when only they are left.
	/// </summary>
	public class BattleManager : Singleton<BattleManager>
	{
		private static List<BattleArea> possibleBattleAreas = new List<BattleArea>();

		private void Update()
		{
			for(int i = 0; i < possibleBattleAreas.Count; i++)
				possibleBattleAreas[i].Process();
		}

		public static void AddPossibleBattleArea(BattleArea area)
		{
			if(!possibleBattleAreas.Contains(area))
				possibleBattleAreas.Add(area);
		}

		public static void RemovePossibleBattleArea(BattleArea area)
		{
			possibleBattleAreas.Remove(area);
		}
	}
}
