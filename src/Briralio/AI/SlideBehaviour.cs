/*
 * Runs a slide attack as a top-level action state that owns a slide step and a cooldown step.
 * Entering captures the owner's last attack data, forces the sub-machine into the slide step and
 * activates it; while active, the state reports itself attack-busy, move-busy and kickable. The
 * slide step pushes the owner forward at sprint speed and leaves smoke while nothing is ahead. A
 * blocking prop or a landed knockdown hit kicks the first kickable prop in front before moving to
 * cooldown. Cooldown waits 0.45 s and reverts the owner to its default state.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	public class State_Slide : State<ActionType, Actor>
	{
		StateMachine<SlideSubState, Actor> subFSM;

		internal AttackData attackData { get; private set; }

		public State_Slide(Actor a)
		{
			subFSM = new StateMachine<SlideSubState, Actor>(a);
			subFSM.AddState(SlideSubState.Slide, new Slide_Slide(this));
			// No default state is set; Enter selects the slide step directly instead.
			subFSM.AddState(SlideSubState.Cooldown, new Slide_Cooldown());
		}

		public override void Enter(Actor owner)
		{
			// The captured data is what the slide step clears through its parent, and Exit clears
			// it once more.
			attackData = owner.GetLastAttackData();

			// Changing state directly restarts the slide step on every entry, whichever step the
			// last run ended in.
			subFSM.ChangeState(SlideSubState.Slide);
			subFSM.Activate();
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			subFSM.m_Update(deltaTime);
		}

		public override void Exit(Actor owner)
		{
			subFSM.Deactivate();
			attackData.Clear();
		}

		public override bool IsAttackBusy => true;
		public override bool IsMoveBusy => true;
		public override bool IsKickable => true;
	}

	internal class Slide_Slide : State<SlideSubState, Actor>
	{
		Prop[] hits;

		State_Slide parent;
		float jumpTimer;

		const float SLIDE_TIME = 0.5f;
		const float SLIDE_RANGE_DIST_MULTIPLIER = 0.5f;

		public Slide_Slide(State_Slide parent)
		{
			this.parent = parent;
		}

		public override void Enter(Actor owner)
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Sliding, owner.Position, 1f);
			owner.UpdateSprintState(true);
			owner.FireOnSlideEvent();
			jumpTimer = SLIDE_TIME;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			owner.SetMoveVector(owner.ForwardDir, owner.SprintSpeed);

			// Props are checked in scan order: the first one not vulnerable to the slide ends it
			// at once, while a vulnerable one triggers a knockdown damage sphere that ends the
			// slide only if it lands.
			if (owner.FrontScan(out hits, SLIDE_RANGE_DIST_MULTIPLIER, 1f))
			{
				foreach (Prop p in hits)
				{
					if (!p.IsVulnerableToSlideBy(owner))
					{
						SlideHit(owner);
						return;
					}
					else
					{
						owner.damageInfo.isKnockdown = true;
						if (owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.Front, SLIDE_RANGE_DIST_MULTIPLIER, 1f))
						{
							SlideHit(owner);
							return;
						}
					}
				}
			}
			else
			{
				// Smoke is emitted only on ticks where the scan finds nothing ahead.
				ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, owner.Position, 1);
			}

			// Both conditions are required, so a slide still airborne after 0.5 s keeps going
			// until it lands.
			if (jumpTimer <= 0 && owner.IsGrounded)
			{
				fsm.ChangeState(SlideSubState.Cooldown);
			}
			jumpTimer -= deltaTime;

			//inverse the flip
			owner.UpdateSpriteFlip(owner.ForwardDir.x);
		}

		public override void Exit(Actor owner)
		{
			// Clears the parent's attack data and drops the sprint state set in Enter.
			data.Clear();
			owner.UpdateSprintState(false);
		}

		protected void SlideHit(Actor owner)
		{
			// A second scan with range multiplier 1.0 instead of 0.5 looks for something to kick;
			// only the first Kickable found is kicked, and finding none still ends the slide.
			owner.FrontScan(out Prop[] hits, 1.0f, 1.0f);
			Kickable p = null;
			for(int i = 0; i < hits.Length; i++)
			{
				if(hits[i] is Kickable)
				{
					p = hits[i] as Kickable;
					break;
				}
			}
			if (p)
				p.Kick(owner);
			jumpTimer = 0f;
			owner.ClearMoveVector();

			fsm.ChangeState(SlideSubState.Cooldown);
		}

		AttackData data => parent.attackData;
	}

	internal class Slide_Cooldown : State<SlideSubState, Actor>
	{
		float attackTimer;

		const float MIN_ATTACK_DURATION = 0.15f;
		const float SLIDE_COOLDOWN = 0.45f;

		public Slide_Cooldown() { }

		public override void Enter(Actor owner)
		{
			//revert to idle at the end of the state
			owner.UpdateDesiredMoveDirection(Vector2.zero);

			attackTimer = SLIDE_COOLDOWN;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (attackTimer <= 0.0f)
			{
				owner.RevertToDefaultState(false);
			}
			else
			{
				attackTimer -= deltaTime;
			}
		}

		public override void Exit(Actor owner)
		{

		}
	}
}
