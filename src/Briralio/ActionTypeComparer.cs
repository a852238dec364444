/*
 * Compares ActionType values with == and hashes each by its int cast, for any place that takes an
 * IEqualityComparer<ActionType>.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Equality comparer for <see cref="ActionType"/> values.
    /// </summary>
    public class ActionTypeComparer : IEqualityComparer<ActionType>
    {
        public bool Equals(ActionType b1, ActionType b2)
        {
            return b1 == b2;
        }

        public int GetHashCode(ActionType bx)
        {
            return ((int)bx).GetHashCode();
        }
    }
}
