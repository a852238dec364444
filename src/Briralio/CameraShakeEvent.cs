using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Shakes the camera and whatever reacts to the shake, from a source position.
	/// </summary>
	public class CameraShakeEvent : GameEvent
	{
		public Vector2 Source { get; private set; }
		public float Magnitude { get; private set; }
		public float Duration { get; private set; }

		public CameraShakeEvent(object sender, Vector2 source, float magnitude, float duration, float delay = 0f) : base(sender, delay)
		{
			Source = source;
			Magnitude = magnitude;
			Duration = duration;
		}
	}
}
