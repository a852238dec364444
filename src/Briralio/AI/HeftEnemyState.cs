/*
 * Internal phases for lifting an enemy: pickup, then holding it.
 */
namespace Briralio.AI {
	enum HeftEnemyState {
		Pickup = 0,
		Holding = 1,
	}
}
