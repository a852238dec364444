/*
 * Internal phases for the lifted actor: picked up, then held.
 */
namespace Briralio.AI {
	enum HeftedState {
		PickedUp = 0,
		Held = 1,
	}
}
