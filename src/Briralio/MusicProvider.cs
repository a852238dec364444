/*
 * Picks and plays background music. Play requests wait in a static six-slot ring buffer read at
 * head. Each m_Update takes at most one request, loads its AudioClipSet from the "Music" resource
 * database, hands a random clip to a channel, and then cross-fades the current and next
 * AudioSource. Channels, sources, playback and queuing are virtual no-ops here for subclasses to
 * supply. The base only tracks the current MusicType, which is static and carries over between
 * instances. EnqueueNextTrack steps through the non-accent music types in enum order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	[System.Serializable]
	public class MusicProvider : Service
	{
		private MusicTypeDictionaryDatabase _database;

		/// finite state machine for music
		FSM<float> fsm;
		Dictionary<int, FSMState<float>> fsmStateLookup;
		
		const string FILE_NAME = "Music";

		protected Queue<PlayMessage> interruptQueue { get; private set; }
		protected Queue<PlayMessage> musicQueue { get; private set; }

		private static MusicType currentMusicType = MusicType.None;

		protected struct PlayMessage
		{
			public MusicType id;
			public float volume;
			public float pitch;

			public PlayMessage(MusicType type, float vol = 1f, float pitch = 1f)
			{
				id = type;
				volume = vol;
				this.pitch = pitch;
			}
		}

		/// <summary>
		/// The ring buffer is empty when head equals tail. Indices wrap modulo MAX_PENDING, so the
		/// slot after 5 is 0.
		/// </summary>
		protected static PlayMessage[] pending = new PlayMessage[MAX_PENDING];
		protected static int head;
		protected static int tail;
		protected const int MAX_PENDING = 6;

		protected float targetMusicVolume = 1f;

		public MusicProvider() : base()
		{
			// Initialized arrays
			interruptQueue = new Queue<PlayMessage>();
			musicQueue = new Queue<PlayMessage>();

			// Requeues whichever type was last current, which is None for the first instance; the
			// arguments are pitch, then volume.
			EnqueueMusic( currentMusicType, 1f, 1f );
		}

		public void m_Update()
		{
			ProcessQueue();
			Fading( Time.unscaledDeltaTime );
		}

		private void ProcessQueue()
		{
			if (head == tail)
			{
				return;
			}

			// In Demo mode the request is dropped unplayed, but head still advances.
			if(m_GameMode != GameMode.Demo)
			{
				// Load Clipset from Dictionary
				AudioClipSet clipset = LoadClipSet( pending[head].id );

				// Find Next Channel
				int index = FindOpenChannel( clipset.Priority );
				// With no open channel, head is not advanced, so the same request is retried on
				// the next update.
				if (index == -1)
					return;

				currentMusicType = pending[head].id;

				// Play Next Clip
				PlayClip( clipset.GetRandomClip(), index, clipset.GetRandomPitch() * pending[head].pitch, clipset.Volume * pending[head].volume, 1 );
			}

			// Increment
			head = (head + 1) % MAX_PENDING;
		}

		void Fading( float deltaTime )
		{
			// The base sources are null, so the base class never fades.
			if (IsInAccent || !CurrentMusicSource)
			{
				return;
			}

			//fade in
			CurrentMusicSource.volume = Mathf.Lerp(CurrentMusicSource.volume, targetMusicVolume, deltaTime);

			// fade out
			NextMusicSource.volume -= deltaTime;
		}

		protected void NextMusicIndex()
		{
			// Rewinds the next source before the swap so it starts from the beginning.
			NextMusicSource.time = 0f;
			NextSource();
		}

		protected AudioClipSet LoadClipSet( MusicType id )
		{
			return m_Database.GetElementAt( id );
		}

		protected virtual int FindOpenChannel(int priority)
		{
			return 0;
		}

		public override void Cleanup() {}

		protected virtual void PlayClip( AudioClip clip, int channel, float pitch = 1f, float volume = 1f, int priority = 1 )
		{

		}

		public virtual void PlayOneShotMusicClip( MusicType clip, float pitch = 1f, float volume = 1f )
		{

		}

		protected virtual void FadeVolume( float targetVolume, float deltaTime )
		{

		}

		protected virtual void NextSource()
		{

		}

		public virtual void EnqueueMusic( MusicType musicType, float pitch = 1f, float volume = 1f )
		{
			currentMusicType = musicType;
		}

		public virtual void PauseMusic()
		{

		}

		public virtual void ResumeMusic()
		{

		}

		public void EnqueueNextTrack()
		{
			EnqueueMusic( GetNextMusicTrackID(), 1f, 1f );
		}

		MusicType GetNextMusicTrackID()
		{
			// lastVal is set only once, so it holds the first eligible type and serves as the
			// wrap-around value. With eligible types A, B, C: current B gives C, while current C,
			// None or an accent gives A.
			var allVals = System.Enum.GetValues( typeof( MusicType ) );

			MusicType? lastVal = null;
			MusicType? nextVal = null;
			bool shouldSet = false;
			foreach (MusicType item in allVals)
			{
				if (item == MusicType.None)
					continue;

				if (Briralio.MusicTypeExtensions.IsAccent( item ))
					continue;

				if (shouldSet)
				{
					nextVal = item;
					break;
				}

				if (lastVal == null)
				{
					lastVal = item;
				}

				if (currentMusicType == item)
				{
					shouldSet = true;
				}
			}

			if (nextVal == null)
				nextVal = lastVal.Value;

			return nextVal.Value;
		}

		GameMode m_GameMode { get { return GameManager.m_GameMode; } }

		public virtual bool IsInAccent { get { return false; } }
		public virtual AudioSource CurrentMusicSource { get { return null; } }
		public virtual AudioSource NextMusicSource { get { return null; } }

		/// <summary>
		/// Play the given music track through console. Ex: play track <MusicType>
		/// </summary>
		/// <param name="args">The name of the MusicType to play.</param>
		[CUDLR.Command("play track", "play desired music track", true)]
		public static void PlayTrack_Console(string[] args)
		{
			if (args.Length < 1)
			{
				CUDLR.Console.Log("expected : object print <MusicType>");
				return;
			}

			string trackName = args[0];
			MusicType val;
			try
			{
				// This overload is case-sensitive and also accepts numeric strings. Any failure is
				// logged and nothing is queued.
				val = (MusicType)System.Enum.Parse(typeof(MusicType), trackName);
			}
			catch
			{
				Debug.LogError(trackName + " is not a valid MusicType");
				return;
			}

			ServiceLocator<MusicProvider>.GetService().EnqueueMusic( val, 1f, 1f );
		}

		protected MusicTypeDictionaryDatabase m_Database
		{
			get
			{
				// Loaded lazily on first access and cached. If Resources.Load finds nothing, the
				// field stays null and the next access tries again.
				if (_database == null)
				{
					_database = Resources.Load<MusicTypeDictionaryDatabase>( FILE_NAME );
				}

				return _database;
			}
		}
	}
}
