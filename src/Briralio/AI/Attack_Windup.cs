/*
 * First phase of State_Attack's sub-machine. It fires the attack trigger, stops the actor's
 * movement, then counts the windup down on the parent's shared timer before switching to Hit.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Stands still for the attack's windup, then moves on to the hit.
	/// </summary>
	public class Attack_Windup : State<AttackState, Actor>
	{
		protected State_Attack parent;

		private const string ATTACK_TRIGGER = "Attack Trigger";

		public Attack_Windup(State_Attack parent)
		{
			this.parent = parent;
		}

		public override void Enter(Actor owner)
		{
			owner.FireOnAttack(ATTACK_TRIGGER);
			owner.ClearMoveVector();

			// A zero or negative windup becomes zero, so the first Execute moves straight on to
			// Hit.
			parent.attackTimer = data.WindupDuration <= 0f ? 0f : data.WindupDuration;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (parent.attackTimer <= 0f)
			{
				fsm.ChangeState(AttackState.Hit);
			}
			else
			{
				parent.attackTimer -= deltaTime;
			}
		}

		protected AttackData data => parent.attackData;
	}
}
