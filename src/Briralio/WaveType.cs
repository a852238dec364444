/*
 * How a wave starts: waiting for the camera, or immediately.
 */
namespace Briralio {
	public enum WaveType {
		WaitForCamera = 0,
		Immediate = 1,
	}
}
