/*
 * Four attack phases, numbered in order from windup to cooldown.
 */
namespace Briralio.AI {
	public enum AttackState {
		Windup = 0,
		Hit = 1,
		ComboWindow = 2,
		Cooldown = 3,
	}
}
