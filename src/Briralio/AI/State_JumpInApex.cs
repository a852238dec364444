using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Lands a jumped-in spawnee and restores its normal scale and sorting.
	/// </summary>
	public class State_JumpInApex : State<ActionType, Actor>
	{
		public State_JumpInApex() { }

		public override void Enter(Actor owner)
		{
			owner.SetDefaultState(ActionType.Idle);
			owner.m_Avatar.UpdateScale(1f);
			owner.m_Avatar.ResetSortingLayerID();
			owner.SetShadowEnabled(true);
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (!owner.m_Avatar.enabled)
			{
				//should not happen; just in case.
				owner.m_Avatar.enabled = true;
			}

			if (owner.IsGrounded)
			{
				// Only weight 2 or more shakes the camera, so weight 2 gives a shake of 0.5.
				if(owner.Weight >= 2f)
					owner.ShakeCamera(owner.Weight - 1.5f);
				owner.ChangeState(ActionType.Idle);
			}
		}

		public override void Exit(Actor owner)
		{

		}
	}
}
