/*
 * Maps attack sides to a horizontal sign and to their opposite side.
 */
namespace Briralio {
    public static class AttackSideExtensions {
        public static int GetAttackSideInt(this AttackSide side) {
            // Only Left gives -1; Right, Up, Down, Above, Below and None all give 1.
            return side == AttackSide.Left ? -1 : 1;
        }

        public static AttackSide GetOppositeAttackSide(this AttackSide side) {
            switch (side) {
                case AttackSide.Left:
                    return AttackSide.Right;
                case AttackSide.Right:
                    return AttackSide.Left;
                case AttackSide.Up:
                    return AttackSide.Down;
                case AttackSide.Down:
                    return AttackSide.Up;
                case AttackSide.Above:
                    return AttackSide.Below;
                case AttackSide.Below:
                    return AttackSide.Above;
                default:
                    // None and any unlisted value map to None.
                    return AttackSide.None;
            }
        }
    }
}
