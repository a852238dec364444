/*
 * Asset describing one wave: its type, which SpawnLoop checks, and its spawn entries.
 */
using UnityEngine;

namespace Briralio
{
    [CreateAssetMenu(fileName = "Battle Wave Data", menuName = "Battle Wave Data", order = 1)]
    public class BattleWaveData : ScriptableObject
    {
        public WaveType m_WaveType { get { return type; } }
        public SpawnInfo[] m_SpawnInfos { get { return spawns; } }

        [SerializeField] WaveType type;
        [SerializeField] SpawnInfo[] spawns;

        void OnValidate()
        {
            for (int i = 0; i < spawns.Length; i++)
            {
                if (spawns[i].idEvent.IsNullOrEmpty()) { continue; }
                // Ids are stored without outer spaces and upper-cased, so " boss " becomes "BOSS";
                // only the space character is trimmed.
                spawns[i].idEvent = spawns[i].idEvent.Trim(' ');
                spawns[i].idEvent = spawns[i].idEvent.ToUpper();
            }
        }
    }
}
