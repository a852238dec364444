using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Waits out the attack's cooldown, then hands control back to the owner's default state. The
	/// combo ends here, so the next attack starts a fresh one.
	/// </summary>
	public class Attack_Cooldown : State<AttackState, Actor>
	{
		protected State_Attack parent;

		public Attack_Cooldown(State_Attack parent)
		{
			this.parent = parent;
		}

		public override void Enter(Actor owner)
		{
			parent.attackTimer = data.Cooldown;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (parent.attackTimer <= 0f)
			{
				owner.RevertToDefaultState();
			}
			else
			{
				parent.attackTimer -= deltaTime;
			}
		}

		public override void Exit(Actor owner)
		{
			owner.ResetAttackInfo();
		}

		protected AttackData data => parent.attackData;
	}
}
