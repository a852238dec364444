/*
 * Shows the actor's avatar on the first tick and switches to idle at once, so the state lasts a
 * single update.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	public class State_Appear : State<ActionType, Actor>
	{
		public State_Appear() { }

		public override void Enter(Actor owner)
		{
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			owner.m_Avatar.enabled = true;
			owner.ChangeState(ActionType.Idle);
		}

		public override void Exit(Actor owner)
		{
		}
	}
}
