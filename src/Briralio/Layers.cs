/*
 * Central layer names and their numeric layer indices, resolved once through LayerMask.NameToLayer
 * when the class is first used.
 */
using UnityEngine;

namespace Briralio
{
    public static class Layers
    {
        /// <summary>
        /// These name constants are shared with Masks, so the masks there are built from the same
        /// strings.
        /// </summary>
        public const string PlayerName = "Player";

        public const string EnemyName = "Enemy";

        public const string ObstructionName = "Obstruction";

        public const string LedgeName = "Ledge";

        public const string MountName = "Mount";

        public const string HeftableName = "Heftable";

        public const string BackgroundName = "Background/Landscape";

        public const string ForegroundName = "Foreground/Landscape";

        /// <summary>
        /// NameToLayer gives -1 for a name not defined in the project's layers. The index fields
        /// repeat the literal names instead of using the constants above, so a rename must change
        /// both.
        /// </summary>
        public static readonly int Default = LayerMask.NameToLayer("Default");

        public static readonly int Player = LayerMask.NameToLayer("Player");

        public static readonly int Enemy = LayerMask.NameToLayer("Enemy");

        public static readonly int Obstruction = LayerMask.NameToLayer("Obstruction");

        public static readonly int Ledge = LayerMask.NameToLayer("Ledge");

        public static readonly int Mount = LayerMask.NameToLayer("Mount");

        public static readonly int Heftable = LayerMask.NameToLayer("Heftable");

        public static readonly int Background = LayerMask.NameToLayer("Background/Landscape");

        public static readonly int Foreground = LayerMask.NameToLayer("Foreground/Landscape");
    }
}
