/*
 * Internal special-move phases, numbered intro, effect, then damage.
 */
namespace Briralio.AI {
	enum SpecialState {
		Intro = 0,
		Effect = 1,
		Damage = 2,
	}
}
