/*
 * Drops an actor from above. Enter makes idle its default, applies the configured gravity, lifts
 * it with a 5 unit jump offset and shows its shadow and avatar. Once grounded, it shakes the
 * camera by weight minus one and switches to idle; Exit restores gravity to -9.8.
 */
using Common;
using Magnus;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Forces the Entity to fall from the sky.
	/// </summary>
	public class State_DropIn : State<ActionType, Actor>
	{
		private float gravity = -9.8f;

		public State_DropIn(float gravity = -9.8f) => this.gravity = gravity;

		public override void Enter(Actor owner)
		{
			owner.SetDefaultState(ActionType.Idle);
			owner.SetGravity(gravity);
			owner.AddOffset(OffsetType.Jump, 5f);
			owner.SetShadowEnabled(true);
			owner.m_Avatar.enabled = true;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (owner.IsGrounded)
			{
				owner.ShakeCamera(owner.Weight - 1f);
				owner.ChangeState(ActionType.Idle);
			}
		}

		public override void Exit(Actor owner)
		{
			owner.SetGravity(-9.8f);
		}
	}
}
