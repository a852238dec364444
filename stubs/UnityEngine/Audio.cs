// Stand-in for UnityEngine.AudioClip, AudioListener and AudioSource: nothing is heard. A clip is a placeholder with a
// name and a length (1 second unless given). A source keeps its settings and plays in time: Play makes it playing
// until Stop, or until a non-looping clip has run its length in scaled time (Time.time); PlayOneShot plays likewise.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		float m_Position;
		float m_StartTime;
		float m_OneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>The play position in seconds.</summary>
		public float time
		{
			get => m_Playing && !m_Paused ? m_Position + (Time.time - m_StartTime) * Mathf.Abs(pitch) : m_Position;
			set
			{
				m_Position = value;
				m_StartTime = Time.time;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled) return false;
				if (Time.time < m_OneShotEnd) return true;
				return m_Playing && !m_Paused && clip != null && (loop || time < clip.length);
			}
		}

		/// <summary>Plays from the start, or from the time set while stopped.</summary>
		public void Play()
		{
			if (m_Playing) m_Position = 0f;
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Time.time;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Position = 0f;
			m_OneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (!m_Playing || m_Paused) return;
			m_Position = time;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_StartTime = Time.time;
		}
	}
}
