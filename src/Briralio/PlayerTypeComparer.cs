/*
 * Compares PlayerType values with == and hashes each with its own GetHashCode, so equal values
 * always share a hash.
 */
using System.Collections.Generic;

namespace Briralio
{
    /// <summary>
    /// Equality comparer for <see cref="PlayerType"/> values.
    /// </summary>
    public class PlayerTypeComparer : IEqualityComparer<PlayerType>
    {
        public bool Equals(PlayerType i1, PlayerType i2)
        {
            return i1 == i2;
        }

        public int GetHashCode(PlayerType i)
        {
            return i.GetHashCode();
        }
    }
}
