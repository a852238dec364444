/*
 * Hammernado phases: a windup at zero and the whirl at one.
 */
namespace Briralio.AI {
	public enum HammernadoState {
		Windup = 0,
		Whirl = 1,
	}
}
