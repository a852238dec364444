namespace Briralio
{
    /// <summary>
    /// Helper class for <see cref="EntityType"/>.
    /// </summary>
    public static class EntityTypeExtensions
    {
        /// <summary>
        /// Is the <see cref="EntityType"/> kickable by the player?
        /// </summary>
        public static bool IsKickable(this EntityType type) 
                => type == EntityType.Fly || type == EntityType.Rock;
    }
}
