/*
 * Layer bitmasks for physics queries, built once from the names in Layers.
 */
using UnityEngine;

namespace Briralio
{
    public static class Masks
    {
        /// <summary>
        /// GetMask returns a bit pattern with one bit per named layer, unlike the plain indices
        /// stored in Layers.
        /// </summary>
        public static readonly int Player = LayerMask.GetMask(Layers.PlayerName);

        public static readonly int Enemy = LayerMask.GetMask(Layers.EnemyName);

        public static readonly int Character = LayerMask.GetMask(Layers.PlayerName, Layers.EnemyName);

        public static readonly int Obstruction = LayerMask.GetMask(Layers.ObstructionName);

        public static readonly int Ledge = LayerMask.GetMask(Layers.LedgeName);

        public static readonly int Mount = LayerMask.GetMask(Layers.MountName);

        public static readonly int Heftable = LayerMask.GetMask(Layers.HeftableName);

        public static readonly int Background = LayerMask.GetMask(Layers.BackgroundName);

        public static readonly int Foreground = LayerMask.GetMask(Layers.ForegroundName);

        /// <summary>
        /// Bitwise OR of the two masks, so it matches either layer. Static fields initialize in
        /// textual order, so both operands are already set here.
        /// </summary>
        public static readonly int Ledge_Obstruction = Ledge | Obstruction;
    }
}
