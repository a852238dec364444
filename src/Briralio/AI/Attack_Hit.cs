using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Strikes everything in reach on the attack's side once, then lasts the attack's length before
	/// the combo window opens.
	/// </summary>
	public class Attack_Hit : State<AttackState, Actor>
	{
		protected State_Attack parent;

		public Attack_Hit(State_Attack parent)
		{
			this.parent = parent;
		}

		public override void Enter(Actor owner)
		{
			parent.attackTimer = Mathf.Max(Actor.MIN_ATTACK_DURATION, data.AttackLength);

			// Counted before the strike, so the reset to zero on a killing blow stands; a miss
			// takes the count back.
			owner.attackInfo.hitCount++;
			if (!owner.DamageSphere(owner.AttackPower, parent.attackDirection, 1f))
			{
				owner.attackInfo.hitCount--;
			}
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (parent.attackTimer <= 0f)
			{
				fsm.ChangeState(AttackState.ComboWindow);
			}
			else
			{
				parent.attackTimer -= deltaTime;
			}
		}

		protected AttackData data => parent.attackData;
	}
}
