/*
 * Slide sub-phases: the slide itself at zero, then cooldown.
 */
namespace Briralio.AI {
	public enum SlideSubState {
		Slide = 0,
		Cooldown = 1,
	}
}
