/*
 * Internal flying phases: looking around, or heading to a point.
 */
namespace Briralio.AI {
	enum FlyState {
		LookAround = 0,
		GoToPoint = 1,
	}
}
