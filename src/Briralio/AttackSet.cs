/*
 * Asset wrapper that lets an attack set be created in the editor and read through m_AttackSetData.
 */
using UnityEngine;

namespace Briralio
{
    [CreateAssetMenu(fileName = "Attack Set", menuName = "Attack Set", order = 1)]
    public class AttackSet : ScriptableObject
    {
        public AttackSetData m_AttackSetData { get { return attackSetData; } }

        [SerializeField] AttackSetData attackSetData;
    }
}
