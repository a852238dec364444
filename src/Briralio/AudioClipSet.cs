using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// The variations of one sound or music id: a random clip and a random pitch in a range each
	/// time, at a set volume and channel priority (lower wins a busy channel).
	/// </summary>
	[CreateAssetMenu(fileName = "Audio Clip Set", menuName = "Audio Clip Set", order = 1)]
	public class AudioClipSet : ScriptableObject
	{
		[SerializeField]
		private AudioClip[] clips = new AudioClip[0];

		[SerializeField]
		private float volume = 1f;

		[SerializeField]
		private int priority = 1;

		[SerializeField]
		private float minPitch = 1f;

		[SerializeField]
		private float maxPitch = 1f;

		public AudioClip GetRandomClip()
		{
			return clips[Random.Range( 0, clips.Length )];
		}

		public float GetRandomPitch()
		{
			return Random.Range( minPitch, maxPitch );
		}

		public float Volume { get { return volume; } }

		public int Priority { get { return priority; } }
	}
}
