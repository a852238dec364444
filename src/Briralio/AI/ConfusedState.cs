/*
 * Holds a confused actor's target heading, plus its two wander phases.
 */
using UnityEngine;
namespace Briralio.AI {
	public struct ConfusedData {
		public Vector3 targetHeading;
	}
	public enum ConfusedState {
		SelectNewHeading = 0,
		Wander = 1,
	}
}
