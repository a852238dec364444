/*
 * A prop that an actor kicks along the ground. Kick records the kicker, faces the kicker's forward
 * direction and lunges through a hurl state with a value of 1. The damage filters allow hits only
 * on props it faces, and never on itself or the last kicker. The prop counts as alive for as long
 * as its GameObject is active in the hierarchy.
 */
using UnityEngine;

using Briralio.AI;

namespace Briralio {
	public class Kickable : Actor {

		[Space]

		[SerializeField] private SoundType hitSoundType;
		[SerializeField] private SoundType koSoundType;

		private Actor lastKicker;

		/// <summary>
		/// Both damage filters reject every target while this is true.
		/// </summary>
		public bool IsDone { get; private set; }

		public Actor m_Kicker { get; private set; }

		/// <summary>
		/// Being alive here depends only on activation, not on health.
		/// </summary>
		public override bool IsAlive { get { return gameObject.activeInHierarchy; } }

		protected override void StartSetup () {
			base.StartSetup ();

			EnterStage ( EnterStageType.Appear );
		}

		protected override void SetupUniqueFSMStates () {
			FSM.AddState ( ActionType.Lunge, new State_Hurl (this, 1f) );
			FSM.AddState ( ActionType.Attacking, new State_Attack (this, AttackDirection.Front ) );
			FSM.AddState ( ActionType.Idle, new State_Idle() );
			FSM.AddState ( ActionType.KnockedDown, new State_KnockedDown ( this ) );
		}

		internal override bool ShouldDamageIgnore ( Entity e, AttackDirection attackDir ) {
			// Returns false, so the hit goes through, only when IsDone is false and all of these
			// hold. The target is a live Prop, not this object or the last kicker, and this object
			// faces it. A Heftable or Kickable target must be lunging. The target must not be an
			// Actor that is sliding or is not vulnerable.
			return !((!IsDone && e && e.IsAlive && e != this && e != lastKicker && e is Prop && IsFacing ( e.GraphicPosition ) )
				&& (!(e is Heftable) || (e as Heftable).IsInState (ActionType.Lunge) )
				&& (!(e is Kickable) || (e as Kickable).IsInState (ActionType.Lunge) ))
				|| ((e is Actor) && ((e as Actor).IsInState ( ActionType.Slide ) || !(e as Actor).IsInVulnerableState ( e )) );
		}

		protected override bool ShouldBypassScan ( Entity e, AttackDirection attackDir ) {
			// Uses the same rule as ShouldDamageIgnore, except that Pickups are always bypassed.
			return !((!IsDone && e && e.IsAlive && e != this && e != lastKicker && !(e is Pickup) && e is Prop && IsFacing ( e.GraphicPosition ) )
				&& (!(e is Heftable) || (e as Heftable).IsInState (ActionType.Lunge) )
				&& (!(e is Kickable) || (e as Kickable).IsInState (ActionType.Lunge) ))
				|| ((e is Actor) && ((e as Actor).IsInState ( ActionType.Slide ) || !(e as Actor).IsInVulnerableState ( e )) );
		}

		public void Kick ( Actor kicker ) {
			damageInfo.attacker = kicker;
			lastKicker = kicker;
			m_Kicker = kicker;
			// The facing is copied from the kicker so the lunge travels the way the kicker faces.
			UpdateSpriteFlip ( kicker.ForwardDirMultiplier );
			Lunge ();
		}

		/// <summary>
		/// The inspector's sound is used and the type argument is ignored.
		/// </summary>
		protected override void PlayHitSound ( SoundType type, bool isKnockdown = false ) {
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( hitSoundType, Position, 1, 1f );
		}

		internal override void PlayKnockOutSound () {
			ServiceLocator<SFXProvider>.GetService ().EnqueueSound ( koSoundType, Position, 1, 1f );
		}

	}

}
