/*
 * Keeps a jukebox in step with whether a MusicProvider service is registered. When one is
 * registered, the notes particles play, the animator's play bool is set and the extra behaviours
 * are enabled. Otherwise all three are turned off. The jukebox resyncs at start and whenever that
 * service changes. Any hit plays a recovery sound and effect and asks the music provider for the
 * next track.
 */
using UnityEngine;

namespace Briralio {
	public class Jukebox : Actor {

        [Header("Jukebox")]

        [SerializeField] private ParticleSystem notesParticle;
		[SerializeField] private Animator animator;
		/// <summary>
		/// Every behaviour in this array is switched on only while music is available.
		/// </summary>
		[SerializeField] private Behaviour[] jukeboxBehaviours;

		private const string ANIMATOR_PLAY_BOOL = "Play Bool";

		private BoxCollider2D boxCollider;

		protected override void StartSetup () {
			base.StartSetup ();

			boxCollider = GetComponent<BoxCollider2D> ();

			EnterStage ( EnterStageType.Appear );
			UpdateStatus ();
		}

		protected override void SubscribeLifetimeEvents ( bool shouldSubscribe ) {
			base.SubscribeLifetimeEvents ( shouldSubscribe );

			// The same handler is added or removed, so each subscribe call needs a matching
			// unsubscribe call.
			if  ( shouldSubscribe ) {
				ServiceLocator<MusicProvider>.OnServiceChanged += Handle_OnServiceChanged;
			} else {
				ServiceLocator<MusicProvider>.OnServiceChanged -= Handle_OnServiceChanged;
			}
		}

		public override void Hit (DamageInfo damageInfo) {
			// No checks are made on the damage info, so every hit changes the track.
			HitEffect ();
			PlaySound ();
			SwapMusicTrack ();
		}

		private void PlaySound() {
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( SoundType.StatusRecover, Position, 1, 1f );
			ServiceLocator<ParticleFXProvider>.GetService ().EnqueueEffect ( ParticleType.StatusRecover, Position  ); 
		}

		private void SwapMusicTrack() {
			ServiceLocator<MusicProvider>.GetService ().EnqueueNextTrack ();
		}

		private void Handle_OnServiceChanged ( object sender, System.EventArgs e ) {
			UpdateStatus ();
		}

		private void UpdateStatus () {
			// A null or default service counts as no music.
			bool musicIsPlaying = !ServiceLocator<MusicProvider>.IsNullOrDefaultService ();

			if ( !musicIsPlaying ) {
				notesParticle.Stop ();
				animator.SetBool ( ANIMATOR_PLAY_BOOL, false );
			}
			else {
				notesParticle.Play ();
				animator.SetBool ( ANIMATOR_PLAY_BOOL, true );
			}

			for ( int i = 0; i < jukeboxBehaviours.Length; i++ ) {
				jukeboxBehaviours [i].enabled = musicIsPlaying;
			}
		}

        public override bool IsCapableOfBeingThrown () {
            return false;
        }

		public override bool IsVulnerableToSpecials () {
			return false;
		}

        /// <summary>
        /// Both properties return zero when there is no collider.
        /// </summary>
        private Vector2 Size { get { return boxCollider ? boxCollider.size : Vector2.zero; } }
        private Vector2 Offset { get { return boxCollider ? boxCollider.offset : Vector2.zero; } }
    }

}
