/*
 * Four knock-down phases; Hesitate is numbered three, after Dying.
 */
namespace Briralio.AI {
	public enum KnockDownState {
		Supine = 0,
		Getup = 1,
		Dying = 2,
		Hesitate = 3,
	}
}
