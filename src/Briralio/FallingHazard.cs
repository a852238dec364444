/*
 * Drops a hazard on the player and then damages every character standing under it. The drop starts
 * when an object tagged Player enters its trigger, or when a camera shake happens close by while
 * the hazard is in view. Starting the drop turns off the box collider and uses a slow-gravity
 * drop-in state. Each update after that, once the hazard has entered the stage and is grounded,
 * adds time until the damage delay is reached. It then damages every character overlapping the
 * collider's box, plays a smash sound and deactivates its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

using Briralio;
using Briralio.AI;

namespace Briralio {
	public class FallingHazard : Actor {

		const int SHOCKWAVE_PARTICLE_COUNT = 3;
		const float SLOW_GRAVITY = -5f;

		[Header("Falling Hazard")]

		[SerializeField] private float damageDelay = 0.1f;
		[SerializeField] private float maxReactDistance = 3f;

		private float timer;

		private BoxCollider2D boxCollider;

		protected override void AwakeSetup () {
			base.AwakeSetup ();
		}

		protected override void StartSetup () {
			CacheComponents ();

			boxCollider = GetComponent<BoxCollider2D> ();

			InitializeDamageInfo ();
			InitializeAttackData ();
		}

		protected override void SetupUniqueFSMStates () {
			FSM.AddState ( ActionType.Idle, new State_Idle () );
			// The drop-in state gets the slower gravity of -5 rather than a default value.
			FSM.AddState ( ActionType.DropIn, new State_HazardDropIn (this, SLOW_GRAVITY) );
		}

		protected override void Enable() {
			base.Enable ();

			EventManager.AddGlobalListener<CameraShakeEvent> (HandleEventDelegate);
		}

		protected override void Disable() {
			base.Disable ();

			EventManager.RemoveGlobalListener<CameraShakeEvent> (HandleEventDelegate);
		}

		public override void m_Update (float deltaTime) {
			base.m_Update (deltaTime);

			// While the hazard is still waiting in the entrance queue it never counts toward
			// damage.
			if (IsInState ( ActionType.EntranceQueue )) return;

			if ( HasEnteredStage && IsGrounded ) {
				// The timer grows only while it is below the delay, so the damage fires on a later
				// grounded frame. With a delay of 0.1 and frames of 0.05, the timer reads 0, then
				// 0.05, then 0.1, and the third grounded frame calls SplashDamage.
				if (timer >= damageDelay) {
					SplashDamage ();
				}
				else timer += deltaTime;
			}
		}

		private void SplashDamage() {
			ServiceLocator<ParticleFXProvider>.GetService ().EnqueueEffect (ParticleType.Shockwave, Position, SHOCKWAVE_PARTICLE_COUNT);
			// The box takes its size and offset from the box collider. Activate has disabled that
			// collider, but these values still read correctly.
			Collider2D[] overlap = Physics2D.OverlapBoxAll ( Position + Offset, Size, 0f, Masks.Character );
			for (int i = 0; i < overlap.Length; i++) {
				Actor actor = EntityManager.GetActorByCollider (overlap [i]);
				// Colliders that EntityManager does not map to an actor are skipped.
				if (!actor) continue; 
				actor.Hit ( new DamageInfo ( this, actor, AttackPower, DamageType.Standard, true ) ); 
			}

			PlayHitSound ();
			gameObject.SetActive ( false );
		}

		/// <summary>
		/// Returns true for every entity and direction, whatever is asked.
		/// </summary>
		internal override bool ShouldDamageIgnore ( Entity e, AttackDirection attackDir ) {
			return true;
		}

		protected override bool ShouldBypassScan ( Entity e, AttackDirection attackDir ) {
			return true;
		}

		private void OnTriggerEnter2D ( Collider2D other ) {
			if ( other.CompareTag ( "Player" ) ) Activate ();
		}

		private void Activate() {
			// Both triggers can fire more than once, so this guard keeps the drop and the
			// crumbling sound from starting again after the hazard has entered the stage.
			if ( HasEnteredStage ) return;

			// Turning the trigger collider off also stops OnTriggerEnter2D from firing again
			// during the fall.
			boxCollider.enabled = false;
			EnterStage ( EnterStageType.DropIn );

			PlayFallBeginSound ();
		}

		private void PlayFallBeginSound () {
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( SoundType.Crumbling, Position, 1f, 1f );
		}

		private void PlayHitSound () {
			ServiceLocator<SFXProvider>.GetService().EnqueueSound ( SoundType.RockSmash, Position, 1f, 1f );
		}

		private void HandleEventDelegate (CameraShakeEvent e) {
			if ( !IsInView ) return;
			// Only horizontal distance counts, and height is ignored. For a hazard at x=5, a shake
			// at x=7.5 gives 2.5, which is within 3, so the hazard activates. A shake at x=8.5
			// gives 3.5, so it does not.
			if (Mathf.Abs ((Position - e.Source).x) <= maxReactDistance) {
				Activate ();
			}
		}

		public override bool IsCapableOfBeingThrown() {
			return false;
		}

		void OnDrawGizmos() {
			// The collider is fetched again here because gizmos can draw in the editor before
			// StartSetup has run.
			boxCollider = GetComponent<BoxCollider2D> ();
			if (!boxCollider) return;

			Gizmos.color = Color.red;
			Gizmos.DrawWireCube (transform.position + new Vector3 (Offset.x, Offset.y, 0), Size);
		}

		/// <summary>
		/// Both properties return zero when there is no collider, so the damage box and gizmo
		/// shrink to nothing rather than throwing.
		/// </summary>
		private Vector2 Size { get { return boxCollider ? boxCollider.size : Vector2.zero; } }
		private Vector2 Offset { get { return boxCollider ? boxCollider.offset : Vector2.zero; } }

		protected override float ShadowInterpolator { get { return 0.1f; } }

	}

}
