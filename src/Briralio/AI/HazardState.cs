/*
 * Hazard phases: crumbling at zero, then falling at one.
 */
namespace Briralio.AI {
	public enum HazardState {
		Crumble = 0,
		Fall = 1,
	}
}
