namespace Briralio
{
    /// <summary>
    /// Helper class for <see cref="DamageType"/>.
    /// </summary>
    public static class DamageTypeExtensions
    {
        /// <summary>
        /// Cliff and cheat damage are their own kinds of kill; every other type is a normal kill.
        /// </summary>
        public static KillType GetKillType(this DamageType type)
        {
            if ((type & DamageType.Cliff) != 0)
                return KillType.Cliff;
            if ((type & DamageType.Cheat) != 0)
                return KillType.Cheat;
            return KillType.Normal;
        }
    }
}
