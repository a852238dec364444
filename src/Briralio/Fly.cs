/*
 * A flying NPC that registers its own states and handles hits in its own way. Each valid hit costs
 * exactly one health and knocks it down. Each hit also spawns a pickup that springs out at the
 * fly's current height. While it is exiting, the update skips the base NPC update and runs only
 * the entity and actor updates.
 */
using UnityEngine;

using Briralio.AI;

namespace Briralio {
	public sealed class Fly : NPC {

		const float FLIP_DURATION = 0.5f;
		const float FLY_DURATION = 10f;

        [Header("Fly")]

        [SerializeField] private float flyAwaySpeed = 6;

        [Space]

        [SerializeField] private Vector2 pursueTimeoutRange = new Vector2(2, 4);
        [SerializeField] private Vector2 waitTimeRange = new Vector2(1, 2);

        [SerializeField] private Pickup pickupPrefab;

		private float flipTime;
		private float leaveTimer = FLY_DURATION;
        private float waitTime;
        private float pursueTime;

        private bool isExiting = false;

		protected override void SetupUniqueFSMStates () {			
			FSM.AddState ( ActionType.DropIn, new State_DropIn ( GRAVITY ) );
			FSM.AddState ( ActionType.Idle, new State_Fly (this) );
			FSM.AddState ( ActionType.Lunge, new State_Lunge (this) );
			FSM.AddState ( ActionType.KnockedDown, new State_KnockedDown (this) );
			FSM.AddState ( ActionType.FlyAway, new State_FlyAway ( flyAwaySpeed ) );
			FSM.AddState ( ActionType.JumpForward, new State_NPCJump (1f, AttackDirection.Front, 1f) );
            FSM.AddState(ActionType.Hesitate, new State_Hesitate(0.45000002f));
        }

		protected override void Disable() {
			base.Disable ();

			// The leave timer is set back to the full 10 seconds, so a re-enabled fly starts a
			// fresh countdown.
			leaveTimer = FLY_DURATION;
		}

		public override void m_Update (float deltaTime) {
			// The isExiting flag is set by ToFlyAway and UpdateExitingStatus. While it is set,
			// only the entity and actor layers update and base.m_Update is not called.
			if (isExiting) {
				UpdateEntity ( deltaTime );
				UpdateActor ( deltaTime );
			} else {
				base.m_Update ( deltaTime );
            }
		}

		public override void Hit ( DamageInfo damageInfo ) {
			// A hit is ignored while the fly has no health, is already knocked down, or is not
			// vulnerable to the damage type.
			if ( Health <= 0 || IsInState ( ActionType.KnockedDown ) || !IsVulnerableToDamageType ( damageInfo.type ) ) return;

			lastAttacker = damageInfo.attacker;
			// One point is removed whatever the damage amount.
			DepleteHealth (1);
			Knockdown ( 7f );
			Pickup p = Instantiate(pickupPrefab, transform.position, Quaternion.identity);
			if(damageInfo.attacker)
			p.UpdateSpriteFlip(damageInfo.attacker.Position.x - Position.x);
            p.EnterStage(EnterStageType.SpringForth);
			// The pickup takes the fly's current Y offset as a jump offset, so it starts at the
			// fly's height and not at ground level.
			p.AddOffset(OffsetType.Jump, GetYOffset());
			UpdateSpriteFlip ( damageInfo.GetAttackSource().x - Position.x );
			PlayHitSound ( damageInfo.hitSound, true );
			FireHitEvent ( damageInfo );
			FireOnHit ( damageInfo.isKnockdown );
		}

        private void ToPursue()	{
            PlayFlySound();
            ChangeState(ActionType.Pursue);
        }

        private void ToFlyAway() {
            PlayFlyAwaySound();
            // The flag is set before the state change, so the next update already takes the
            // reduced path.
            isExiting = true;
            ChangeState(ActionType.FlyAway);
        }

        private void PlayFlySound () {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.FlyFly, Position, 1, 1f );
        }

        private void PlayFlyAwaySound() {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.FlyFlyAway, Position, 1, 1f );
        }

        public override bool IsCapableOfBeingThrown() {
			return false;
		}

        /// <summary>
        /// Lets other code in the assembly set or clear the exiting flag, for example when the
        /// fly-away finishes.
        /// </summary>
        internal void UpdateExitingStatus( bool value ) {
            isExiting = value;
        }

        protected override void DrawGizmos () {
			base.DrawGizmos ();
		}

	}

}
