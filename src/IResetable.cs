using UnityEngine;

// utility interface for resetting game components when I'm having difficulty keeping track
// of all the small details in certain components
public interface IResetable
{
	/// <summary>
	/// Returns the component to its initial state. It takes no arguments, so implementers must hold
	/// their own defaults.
	/// </summary>
	void Reset();
}
