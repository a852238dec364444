/*
 * Drives a demo player toward its target through a two-step sub-state machine nested inside one
 * top-level action state. Each entry restarts the sub-machine at a short random pause that zeroes
 * movement, then a go step steers toward the target's relative position every tick. The go step
 * hands control back to the owner's top-level machine: to its default state when the target is
 * missing or not vulnerable, to queueing when no attacker side is free, and to pursue once the
 * owner is within the front attack range.
 */
using Common;
using System;
using UnityEngine;

namespace Briralio.AI
{
	#region DemoPlayerApproach
	public class State_DemoPlayerApproach : State<ActionType, Actor>
	{
		protected StateMachine<ApproachState, DemoPlayer> subFSM;

		public State_DemoPlayerApproach() { }
		/// <summary>
		/// Only this overload builds subFSM, so an instance must be created with an actor before
		/// Enter, Execute or Exit is called.
		/// </summary>
		public State_DemoPlayerApproach(Actor a)
		{
			SetupSubFSM(a);
		}

		void SetupSubFSM(Actor a)
		{
			DemoPlayer n = a as DemoPlayer;

			subFSM = new StateMachine<ApproachState, DemoPlayer>(n);

			subFSM.AddState(ApproachState.Hesitate, new Approach_DemoHesitate(0.1f));
			subFSM.AddState(ApproachState.Approach, new Approach_DemoGo());

			subFSM.SetDefaultState(ApproachState.Hesitate);
		}

		public override void Enter(Actor owner)
		{
			// Resetting before activation makes every entry start at the hesitate pause, even if
			// the previous run ended in the go step.
			subFSM.RevertToDefaultState();
			subFSM.Activate();
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			subFSM.m_Update(deltaTime);
		}

		public override void Exit(Actor owner)
		{
			subFSM.Deactivate();
		}
	}

	internal class Approach_DemoHesitate : State<ApproachState, DemoPlayer>
	{
		float duration = .1f;
		float attackTimer = 0f;

		const float COOLDOWN = .1f;

		public Approach_DemoHesitate(float duration = 0.1f) => this.duration = duration;

		public override void Enter(DemoPlayer owner)
		{
			owner.UpdateDesiredMoveDirection(Vector2.zero);
			// Random.value lies in 0 to 1, so the pause is at most 0.1 s; a draw of 0.4 gives 0.04
			// s, about two or three frames at 60 fps.
			attackTimer = COOLDOWN * UnityEngine.Random.value;
		}

		public override void Execute(DemoPlayer owner, float deltaTime)
		{
			// The timer is checked before it is decremented, so the switch happens on the tick
			// after it reaches zero; a draw of zero switches on the first tick.
			if (attackTimer <= 0)
			{
				fsm.ChangeState(ApproachState.Approach);
			}
			else
			{
				attackTimer -= deltaTime;
			}
		}

		public override void Exit(DemoPlayer owner) { }
	}

	internal class Approach_DemoGo : State<ApproachState, DemoPlayer>
	{
		protected const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;

		public Approach_DemoGo() { }

		public override void Enter(DemoPlayer owner)
		{

		}

		public override void Execute(DemoPlayer owner, float deltaTime)
		{
			//do not think without a target.
			if (!owner.Target || !owner.Target.IsInVulnerableState())
			{
				owner.RevertToDefaultState(false);
				return;
			}

			//target has no free sides.
			if (!owner.Target.HasFreeAttackerSide() && !owner.Target.HasAttacker(owner))
			{
				// Queueing is chosen only when the target is full and this owner is not already
				// one of its attackers, so an existing attacker keeps approaching.
				owner.ChangeState(ActionType.Queueing);
				return;
			}

			// Refreshed before TargetPosition is read below, so the direction uses this tick's
			// relative position.
			owner.AcquireTargetRelativePosition();

			// The flip uses the direction stored on the previous tick, because the new direction
			// is only set a few lines later.
			owner.UpdateSpriteFlip(owner.DesiredMoveDirection.x);

			Vector2 dir = owner.TargetPosition - owner.Position;

			owner.UpdateDesiredMoveDirection(dir); //default.

			//close enough to approach.
			if (IsInPursueRange(owner))
			{
				owner.ChangeState(ActionType.Pursue);
				return;
			}
		}


		public override void Exit(DemoPlayer owner) { }

		protected bool HasRequiredConfidence(DemoPlayer owner) => true;

		protected bool HasRequiredSprintBuildup(DemoPlayer owner) => true;

		protected bool IsInPursueRange(DemoPlayer owner)
		{
			if (!owner.Target)
				return false;

			return owner.IsNear(owner.Target, owner.GetAttackRange(owner.Target, Entity.AttackDirection.Front, 2f));
		}
	}

	#endregion
}
