/*
 * Compares EntityType values with == and hashes each with its own GetHashCode, so equal values
 * always share a hash.
 */
using System.Collections.Generic;

namespace Briralio
{
    /// <summary>
    /// Equality comparer for <see cref="EntityType"/> values.
    /// </summary>
    public class EntityTypeComparer : IEqualityComparer<EntityType>
    {
        public bool Equals(EntityType i1, EntityType i2)
        {
            return i1 == i2;
        }

        public int GetHashCode(EntityType i)
        {
            return i.GetHashCode();
        }
    }
}
