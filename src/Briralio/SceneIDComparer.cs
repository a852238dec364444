/*
 * Equality comparer for SceneID keys that compares with == and hashes with the value's own
 * GetHashCode.
 */
using System.Collections;
using System.Collections.Generic;

namespace Briralio
{
    public class SceneIDComparer : IEqualityComparer<SceneID>
    {
        public bool Equals(SceneID i1, SceneID i2)
        {
            return (i1 == i2);
        }

        public int GetHashCode(SceneID i)
        {
            return i.GetHashCode();
        }
    }
}
