using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// A short window in which the attack is not busy, so another attack chains on; when it runs
	/// out the attack cools down.
	/// </summary>
	public class Attack_ComboWindow : State<AttackState, Actor>
	{
		protected State_Attack parent;

		private const float COMBO_WINDOW_DURATION = 0.3f;

		public Attack_ComboWindow(State_Attack parent)
		{
			this.parent = parent;
		}

		public override void Enter(Actor owner)
		{
			parent.attackTimer = COMBO_WINDOW_DURATION;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (parent.attackTimer <= 0f)
			{
				fsm.ChangeState(AttackState.Cooldown);
			}
			else
			{
				parent.attackTimer -= deltaTime;
			}
		}
	}
}
