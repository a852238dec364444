using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Lunge attack: a hop forward that strikes what it meets, then a cooldown. Busy for attacks
	/// and movement for its whole duration.
	/// </summary>
	public class State_Lunge : State<ActionType, Actor>
	{
		StateMachine<LungeSubState, Actor> subFSM;

		internal AttackData attackData { get; private set; }

		public State_Lunge(Actor a, float heightMultiplier = 1f)
		{
			subFSM = new StateMachine<LungeSubState, Actor>(a);
			subFSM.AddState(LungeSubState.Lunge, new Lunge_Lunge(this, heightMultiplier));
			subFSM.AddState(LungeSubState.Cooldown, new Lunge_Cooldown());
			// A lunge stopped by a hit cools down the same way as one that ran its course.
			subFSM.AddState(LungeSubState.HitCooldown, new Lunge_Cooldown());
		}

		public override void Enter(Actor owner)
		{
			// Captured on entry and cleared on exit, so children read one attack's data through
			// the parent.
			attackData = owner.GetLastAttackData();

			subFSM.ChangeState(LungeSubState.Lunge);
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
	}
}
