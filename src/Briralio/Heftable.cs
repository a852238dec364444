/*
 * A prop that another actor can carry and throw. While it has a hefter, each update moves it to
 * the hefter's position. It also copies the hefter's facing and its jump, ledge, mount and hover
 * offsets, then updates its avatar. SetHefter and ClearHefter add and remove the lift offset. Hurl
 * records the thrower and lunges. The damage filters allow hits only on props it faces, and never
 * on the carrier or on the last thrower.
 */
using UnityEngine;

using Briralio.AI;

namespace Briralio {
    public class Heftable : Actor {

        /// <summary>
        /// This stays null while the object rests on the ground. When set, it drives this object's
        /// position each update.
        /// </summary>
        public Actor m_Hefter { get; private set; }

        [Space]

        [SerializeField] private SoundType hitSoundType;
        [SerializeField] private SoundType koSoundType;

        [Space]

        [SerializeField] private float hefterOffsetY = 1f;

        /// <summary>
        /// This is the height added as the Heft offset when the object is lifted.
        /// </summary>
        public float HefterOffsetY { get { return hefterOffsetY; } }

        /// <summary>
        /// The last thrower is kept so the thrown object never hits the actor that threw it.
        /// </summary>
        private Actor lastHurler;

        protected override void StartSetup () {
            base.StartSetup ();

            EnterStage ( EnterStageType.Appear );
        }

        protected override void SetupUniqueFSMStates () {
            FSM.AddState ( ActionType.Lunge, new State_Hurl (this, 0.25f) );
            FSM.AddState ( ActionType.Attacking, new State_Attack(this, AttackDirection.Front) );
            FSM.AddState ( ActionType.Idle, new State_Idle() );
            FSM.AddState ( ActionType.KnockedDown, new State_KnockedDown (this) );

        }

        public override void m_Update ( float deltaTime ) {
            base.m_Update ( deltaTime );

            if ( !m_Hefter ) return;

            transform.position = new Vector3 ( m_Hefter.Position.x, m_Hefter.Position.y, transform.position.z );
            UpdateSpriteFlip ( m_Hefter.ForwardDirMultiplier );
			CopyOffset ( OffsetType.Jump, m_Hefter );
			CopyOffset ( OffsetType.Ledge, m_Hefter );
			CopyOffset ( OffsetType.Mount, m_Hefter );
			CopyOffset ( OffsetType.Hover, m_Hefter );

			// The avatar is updated here after the position and offsets are copied, so it draws
			// from the carried pose.
			m_Avatar.m_Update ( deltaTime );

        }

        internal override bool ShouldDamageIgnore ( Entity e, AttackDirection attackDir ) {
            // Returns false, so the hit goes through, only when all of these hold. The target is a
            // live Prop that is not this object, its hefter or its last thrower, and this object
            // faces it. A Heftable or Kickable target must itself be lunging. The target must not
            // be an Actor that is sliding or is not in a vulnerable state. For example, a resting
            // Kickable in front is ignored because it is not lunging.
            return !((e && e.IsAlive && e != this && e != m_Hefter && e != lastHurler && e is Prop && IsFacing ( e.GraphicPosition ) )
				&& (!(e is Heftable) || (e as Heftable).IsInState (ActionType.Lunge) )
				&& (!(e is Kickable) || (e as Kickable).IsInState (ActionType.Lunge) ))
				|| ((e is Actor) && ((e as Actor).IsInState ( ActionType.Slide ) || !(e as Actor).IsInVulnerableState ( e )) );
        }

		protected override bool ShouldBypassScan ( Entity e, AttackDirection attackDir ) {
			// Uses the same rule as ShouldDamageIgnore, except that Pickups are also always
			// bypassed.
			return !((e && e.IsAlive && e != this && e != m_Hefter && e != lastHurler && !(e is Pickup) && e is Prop && IsFacing ( e.GraphicPosition ) )
				&& (!(e is Heftable) || (e as Heftable).IsInState (ActionType.Lunge) )
				&& (!(e is Kickable) || (e as Kickable).IsInState (ActionType.Lunge) ))
				|| ((e is Actor) && ((e as Actor).IsInState ( ActionType.Slide ) || !(e as Actor).IsInVulnerableState ( e )) );
		}

		public void Hurl ( Actor hurler ) {
			// The thrower becomes the attacker named in this object's own damage info when it hits
			// something.
			damageInfo.attacker = hurler;
			lastHurler = hurler;
			Lunge ();
		}

        public void SetHefter ( Actor a ) {
            // The object accepts a hefter only if it has none yet and the actor already holds this
            // object as its m_Heftable. The actor side must therefore be set first.
            if ( m_Hefter || a.m_Heftable != this ) return;

            m_Hefter = a;
            AddOffset ( OffsetType.Heft, HefterOffsetY );
        }

        public void ClearHefter () {
            if ( !m_Hefter ) return;

			// The combined Y offset is read before the lift offsets are cleared. It is then put
			// back as a jump offset, so the object drops from where it was carried instead of
			// snapping to the ground.
			float offset = GetYOffset ();

            ClearOffset ( OffsetType.Heft );
			ClearOffset ( OffsetType.Mount );
			ClearOffset ( OffsetType.Hover );

			AddOffset ( OffsetType.Jump, offset );
            m_Hefter.SetMount ( null );
            m_Hefter = null;
        }

		protected override void PlayHitSound ( SoundType type, bool isKnockdown = false ) {
			// Every hit uses the sound chosen in the inspector, and the type argument is ignored.
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( hitSoundType, Position, 1, 1f );
		}

        internal override void PlayKnockOutSound () {
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( koSoundType, Position, 1, 1f );
        }

    }

}
