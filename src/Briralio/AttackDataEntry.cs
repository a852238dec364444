using System;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// An element of an attack list, holding the attack it offers.
    /// </summary>
    [Serializable]
    public class AttackDataEntry
    {
        [SerializeField] private AttackData entry;

        public AttackData Entry { get { return entry; } }
    }
}
