/*
 * Shows the actor and makes idle its default state, then switches to sprint on the first tick, so
 * the actor enters already sprinting.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	public class State_SprintIn : Common.State<ActionType, Actor>
	{
		public State_SprintIn() { }

		public override void Enter(Actor owner)
		{
			owner.SetDefaultState(ActionType.Idle);
			owner.m_Avatar.enabled = true;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			owner.ChangeState(ActionType.Sprint);
		}

		public override void Exit(Actor owner)
		{
		}
	}
}
