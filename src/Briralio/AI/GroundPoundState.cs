/*
 * Internal ground-pound phases, numbered windup, falling, then cooldown.
 */
namespace Briralio.AI {
	enum GroundPoundState {
		Windup = 0,
		Falling = 1,
		Cooldown = 2,
	}
}
