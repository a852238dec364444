using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Sound effects service. The bare class is the no-op provider: nothing is queued or played.
	/// SFXProvider_Standard fills the pending ring and plays on its channels.
	/// </summary>
	public class SFXProvider : Service
	{
		private SoundTypeDictionaryDatabase _database;

		const string FILE_NAME = "Sounds";

		protected struct PlayMessage
		{
			public SoundType id;
			public float volume;
			public float pitch;
			public Vector2 position;
		}

		/// <summary>
		/// Static ring buffer shared by all providers: head is the next message to play and head
		/// equal to tail means empty. A sound already pending is merged, not queued twice.
		/// </summary>
		protected static PlayMessage[] pending = new PlayMessage[MAX_PENDING];
		protected static int head;
		protected static int tail;
		protected const int MAX_PENDING = 16;

		public SFXProvider() : base()
		{
		}

		public override void Cleanup() {}

		/// <summary>
		/// Plays every pending sound once; a sound with no free channel is dropped.
		/// </summary>
		public void m_Update()
		{
			while (head != tail)
			{
				AudioClipSet clipset = m_Database.GetElementAt( pending[head].id );
				if (clipset)
				{
					int index = FindOpenChannel( clipset.Priority );
					if (index != -1)
						PlaySound( clipset.GetRandomClip(), pending[head].position, index, clipset.Volume * pending[head].volume, clipset.GetRandomPitch() * pending[head].pitch, clipset.Priority );
				}

				head = (head + 1) % MAX_PENDING;
			}
		}

		#region Play Sounds

		public virtual void EnqueueSound( SoundType soundID, float volume = 1f, float pitch = 1f ) {}

		public virtual void EnqueueSound( SoundType soundID, Vector2 position, float volume = 1f, float pitch = 1f ) {}

		public virtual void PlaySound( AudioClip clip, Vector2 position, int channel, float volume = 1f, float pitch = 1f, int priority = 1 ) {}

		public virtual void PlayOneShotSound( SoundType soundID, Vector2 position, float volume = 1f, float pitch = 1f ) {}

		public virtual void PlayOneShotSound( AudioClip clip, Vector2 position, int channel, float volume = 1f, float pitch = 1f, int priority = 1 ) {}

		public virtual void StopSound( AudioClip clip ) {}

		public virtual void StopAllSounds() {}

		#endregion

		protected virtual int FindOpenChannel( int priority )
		{
			return -1;
		}

		protected SoundTypeDictionaryDatabase m_Database
		{
			get
			{
				if (_database == null)
				{
					_database = Resources.Load<SoundTypeDictionaryDatabase>( FILE_NAME );
				}

				return _database;
			}
		}
	}
}
