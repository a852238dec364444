using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Attack in phases run by a sub-machine: windup, hit, combo window, cooldown. The actor may
	/// chain the next attack only during the combo window.
	/// </summary>
	public class State_Attack : State<ActionType, Actor>
	{
		protected StateMachine<AttackState, Actor> subFSM;

		internal float attackTimer;
		internal Entity.AttackDirection attackDirection { get; private set; }
		internal AttackData attackData { get; private set; }

		public State_Attack() { }

		public State_Attack(Actor a, Entity.AttackDirection dir = Entity.AttackDirection.Front)
		{
			attackDirection = dir;
			InitSubFSM(a);
		}

		protected virtual void InitSubFSM(Actor a)
		{
			subFSM = new StateMachine<AttackState, Actor>(a);

			subFSM.AddState(AttackState.Windup, new Attack_Windup(this));
			subFSM.AddState(AttackState.Hit, new Attack_Hit(this));
			subFSM.AddState(AttackState.ComboWindow, new Attack_ComboWindow(this));
			subFSM.AddState(AttackState.Cooldown, new Attack_Cooldown(this));

			subFSM.SetDefaultState(AttackState.Windup);
		}

		public override void Enter(Actor owner)
		{
			// Captured before the windup enters, so every phase reads this attack's data.
			attackData = owner.GetLastAttackData();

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

		public override bool IsAttackBusy => !subFSM.IsInState(AttackState.ComboWindow);
		public override bool IsMoveBusy => true;
	}
}
