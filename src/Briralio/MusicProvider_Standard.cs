using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Plays the pending ring of MusicProvider on two crossfading music channels, and accents on a
	/// third channel while the track is muted; the track fades back in once the accent is over.
	/// </summary>
	public class MusicProvider_Standard : MusicProvider
	{
		const int NUM_CHANNELS = 2;

		AudioSource[] audioSources;
		AudioSource accentSource;

		GameObject _gameObject;

		int currentIndex;
		float volume;

		public MusicProvider_Standard( float volume ) : base()
		{
			this.volume = volume;
			targetMusicVolume = volume;

			_gameObject = new GameObject( "Music Service" );
			Object.DontDestroyOnLoad( _gameObject );
			audioSources = new AudioSource[NUM_CHANNELS];

			for (int i = 0; i < NUM_CHANNELS; i++)
			{
				audioSources[i] = NewSource( string.Format( "Music Source {0}", i ) );
				audioSources[i].loop = true;
			}
			accentSource = NewSource( "Accent Source" );
		}

		AudioSource NewSource( string name )
		{
			GameObject g = new GameObject( name );
			g.transform.SetParent( _gameObject.transform );
			AudioSource source = g.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.spatialBlend = 0f;
			return source;
		}

		public override void Cleanup()
		{
			base.Cleanup();
			for (int i = 0; i < NUM_CHANNELS; i++)
				audioSources[i].enabled = false;
			accentSource.enabled = false;

			Object.Destroy( _gameObject );
		}

		#region Play Music

		public override void EnqueueMusic( MusicType musicType, float pitch = 1f, float volume = 1f )
		{
			if (musicType == MusicType.None)
				return;

			pending[tail] = new PlayMessage( musicType, volume, pitch );
			tail = (tail + 1) % MAX_PENDING;
		}

		/// <summary>
		/// Starts the clip on the given channel, which becomes the current one; the previous
		/// current channel fades out.
		/// </summary>
		protected override void PlayClip( AudioClip clip, int channel, float pitch = 1f, float volume = 1f, int priority = 1 )
		{
			if (channel != currentIndex)
				NextMusicIndex();

			CurrentMusicSource.Stop();
			CurrentMusicSource.clip = clip;
			CurrentMusicSource.pitch = pitch;
			CurrentMusicSource.volume = 0f;
			CurrentMusicSource.Play();

			targetMusicVolume = this.volume * volume;
		}

		public override void PlayOneShotMusicClip( MusicType clip, float pitch = 1f, float volume = 1f )
		{
			AudioClipSet clipset = LoadClipSet( clip );
			if (!clipset)
				return;

			// The track keeps playing muted, so it returns where it is once the accent is over.
			CurrentMusicSource.volume = 0f;
			NextMusicSource.volume = 0f;

			accentSource.Stop();
			accentSource.clip = clipset.GetRandomClip();
			accentSource.pitch = clipset.GetRandomPitch() * pitch;
			accentSource.volume = this.volume * clipset.Volume * volume;
			accentSource.Play();
		}

		public override void PauseMusic()
		{
			for (int i = 0; i < NUM_CHANNELS; i++)
				audioSources[i].Pause();
			accentSource.Pause();
		}

		public override void ResumeMusic()
		{
			for (int i = 0; i < NUM_CHANNELS; i++)
				audioSources[i].UnPause();
			accentSource.UnPause();
		}

		#endregion

		#region Channel Management

		/// <summary>
		/// The channel that is not current is always free for the next track.
		/// </summary>
		protected override int FindOpenChannel( int priority )
		{
			return (currentIndex + 1) % NUM_CHANNELS;
		}

		protected override void NextSource()
		{
			currentIndex = (currentIndex + 1) % NUM_CHANNELS;
		}

		public override bool IsInAccent { get { return accentSource.isPlaying; } }
		public override AudioSource CurrentMusicSource { get { return audioSources[currentIndex]; } }
		public override AudioSource NextMusicSource { get { return audioSources[(currentIndex + 1) % NUM_CHANNELS]; } }

		#endregion
	}
}
