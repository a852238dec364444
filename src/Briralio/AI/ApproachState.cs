/*
 * Two phases of an approach behavior: hesitating or approaching.
 */
namespace Briralio.AI {
	public enum ApproachState {
		Hesitate = 0,
		Approach = 1,
	}
}
