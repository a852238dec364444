/*
 * Runs the airborne lunge and its recovery as sub-states of a parent lunge state. The lunge step
 * launches a jump sized from its height multiplier, pushes the owner forward at sprint speed each
 * tick and scans ahead. A blocking prop or a landed knockdown hit moves it to the hit-cooldown
 * step; otherwise it ends in cooldown once its half second is up and the owner is grounded.
 * Cooldown zeroes movement, waits 0.45 s and reverts the owner to its default state.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	internal class Lunge_Lunge : State<LungeSubState, Actor>
	{
		Prop[] hits;

		State_Lunge parent;
		float jumpTimer;
		float heightMultiplier = 1.0f;

		const float GRAVITY = -9.8f;
		const float LUNGE_TIME = 0.5f;
		const float LUNGE_RANGE_DIST_MULTIPLIER = 0.5f;
		const float BASE_JUMP_HEIGHT = 0.5f;

		public Lunge_Lunge(State_Lunge parent, float heightMultiplier)
		{
			this.parent = parent;
			this.heightMultiplier = heightMultiplier;
		}

		public override void Enter(Actor owner)
		{
			owner.UpdateSprintState(true);
			owner.FireOnLungeEvent();

			jumpTimer = LUNGE_TIME;
			// Launch speed is sqrt(2·|g|·h); with a multiplier of 1, h is 0.5 and the speed is
			// sqrt(9.8), about 3.13.
			owner.UpdateJumpVelocity(CalculateJumpVerticalSpeed(heightMultiplier * BASE_JUMP_HEIGHT));
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			owner.SetMoveVector(owner.ForwardDir, owner.SprintSpeed);

			if (owner.FrontScan(out hits, LUNGE_RANGE_DIST_MULTIPLIER, 1f))
			{
				for (int i = 0; i < hits.Length; i++)
				{
					// A prop that is not vulnerable to the lunge ends it at once; for a vulnerable
					// one a knockdown damage sphere is tried, and only a landed hit ends the
					// lunge, else the loop moves on to the next prop.
					if (!hits[i].IsVulnerableToLungeBy(owner))
					{
						LungeHit(owner);
						return;
					}
					else
					{
						owner.damageInfo.isKnockdown = true;
						if (owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.Front, LUNGE_RANGE_DIST_MULTIPLIER, 1f))
						{
							LungeHit(owner);
							return;
						}
					}
				}
			}

			// Both conditions are required, so a lunge still airborne after 0.5 s keeps moving
			// until it lands.
			if (jumpTimer <= 0 && owner.IsGrounded)
			{
				fsm.ChangeState(LungeSubState.Cooldown);
			}
			jumpTimer -= deltaTime;

			//inverse the flip
			owner.UpdateSpriteFlip(owner.ForwardDir.x);
		}

		public override void Exit(Actor owner)
		{
			// Clears the parent's attack data, reached through the data property, and drops the
			// sprint state set in Enter.
			data.Clear();
			owner.UpdateSprintState(false);
		}

		private float CalculateJumpVerticalSpeed(float targetJumpHeight)
		{
			return Mathf.Sqrt(2.0f * Mathf.Abs(GRAVITY) * targetJumpHeight);
		}

		protected void LungeHit(Actor owner)
		{
			// Zeroing the timer and the move vector stops the forward push before control passes
			// to the hit cooldown.
			jumpTimer = 0f;
			owner.ClearMoveVector();

			fsm.ChangeState(LungeSubState.HitCooldown);
		}

		AttackData data => parent.attackData;
	}

	internal class Lunge_Cooldown : State<LungeSubState, Actor>
	{
		float attackTimer;

		const float MIN_ATTACK_DURATION = 0.15f;
		const float LUNGE_COOLDOWN = 0.45f;

		public Lunge_Cooldown() { }

		public override void Enter(Actor owner)
		{
			//revert to idle at the end of the state
			owner.UpdateDesiredMoveDirection(Vector2.zero);

			// As with the other timers, the revert happens on the first tick after the 0.45 s
			// count reaches zero.
			attackTimer = LUNGE_COOLDOWN;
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
