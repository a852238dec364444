/*
 * Lunge sub-phases, with a separate cooldown member for after hits.
 */
namespace Briralio.AI {
	public enum LungeSubState {
		Lunge = 0,
		Cooldown = 1,
		HitCooldown = 2,
	}
}
