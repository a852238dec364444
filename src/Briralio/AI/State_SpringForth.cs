using Magnus;
using UnityEngine;
using Common;

namespace Briralio.AI
{
	/// <summary>
	/// A behaviour that handles Entity spring out movement.
	/// </summary>
	public class State_SpringForth : State<ActionType, Actor>
	{
		float timer;
		bool isReady;

		const float ACTIVATE_TIME = 0.75f;

		public State_SpringForth() { }

		public override void Enter(Actor owner)
		{
			// Needs airborne time: it leaves for Idle once grounded or after ACTIVATE_TIME.
			owner.Jump(1f);
			timer = ACTIVATE_TIME;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			Pickup n = owner as Pickup;

			if (!n)
				return;

			if (!n.IsGrounded && timer > 0f)
			{
				//move the entity in the direction of the spring
				n.SetMoveVector(n.TargetDir == Vector2.zero ? n.ForwardDir : n.TargetDir, n.TargetForce + n.SprintSpeed);
			}
			else
			{
				owner.ChangeState(ActionType.Idle);
			}

			timer -= deltaTime;
		}

		public override void Exit(Actor owner)
		{
			// Clears the spring push so it does not carry into Idle.
			owner.ClearMoveVector();
		}
	}

}
