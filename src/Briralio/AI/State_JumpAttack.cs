using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Attack in mid-air: strikes the first things in reach in front once, and ends on landing.
	/// </summary>
	public class State_JumpAttack : State<ActionType, Actor>
	{
		AttackData attackData;
		bool hasHit;

		public State_JumpAttack() { }

		public override void Enter(Actor owner)
		{
			attackData = owner.GetLastAttackData();
			hasHit = false;

			owner.FireOnJumpAttack();
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (!hasHit)
			{
				hasHit = owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.Front, 1f);
			}

			if (owner.IsGrounded)
			{
				owner.RevertToDefaultState();
			}
		}

		public override void Exit(Actor owner)
		{
			attackData.Clear();
		}

		public override bool IsAttackBusy => true;
	}
}
