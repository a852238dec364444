/*
 * Spawns an actor in front of the scene and jumps it into play. Enter disables its collider and
 * shows it enlarged, grey and on a foreground sorting layer. Each tick, the climb offset grows
 * until the graphic midpoint is above the camera's bottom edge; then a random delay runs, after
 * which the climb offset is folded into the jump offset and a jump is forced. At the apex the look
 * is restored, the body is shifted up and control passes to the after-apex state.
 */
using Common;
using Magnus;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Spawn in with some special effects and then attempt to jump up.
	/// Intended for foreground spawnees.
	/// </summary>

	#region Class
	public class State_ForegroundJumpIn : State<ActionType, Actor>
	{
		float jumpTimer;
		float translateMultiplier = 1;
		float repeatMultiplier = 1;

		//temp
		const float BASE_JUMP_HEIGHT = 0.5f;
		const float JUMP_IN_HEIGHT = 3f;
		const float TRANSLATE_SPEED = 1.5f;
		const float JUMP_DELAY = 1.25f;

		public State_ForegroundJumpIn() { }

		public override void Enter(Actor owner)
		{
			owner.m_Collider.enabled = false;
			owner.m_Avatar.SetSortingLayerName("Foreground/Landscape", 10000);
			owner.m_Avatar.UpdateScale(1.4f);
			owner.m_Avatar.SetDefaultColor(Color.gray);
			owner.m_Avatar.enabled = true;
			// The delay is between 1.25 and 2.5 s and only counts down once the climb has
			// finished.
			jumpTimer = JUMP_DELAY + UnityEngine.Random.value * JUMP_DELAY;

			//spawn above cam view
			translateMultiplier = GameCamera.Position.y - owner.Position.y;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (!owner.m_Avatar.enabled)
			{
				//should not happen; just in case.
				owner.m_Avatar.enabled = true;
			}

			if (!owner.GetGraphicMidPoint().IsAboveCameraBottomView())
			{
				// The climb rate is deltaTime times repeatMultiplier, which grows by one on each
				// exit, so on its second run the same instance climbs at 2 units per second.
				owner.AddOffset(OffsetType.JumpInClimb, owner.GetYOffset(OffsetType.JumpInClimb) + deltaTime * repeatMultiplier);
			}
			else if (jumpTimer > 0f)
			{
				jumpTimer -= deltaTime;
				if (jumpTimer <= 0f)
				{
					owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump) + owner.GetYOffset(OffsetType.JumpInClimb));
					owner.ClearOffset(OffsetType.JumpInClimb);
					owner.ForceJump(JUMP_IN_HEIGHT * owner.JumpHeight);
				}
			}
			else if (owner.JumpVelocity <= 0f)
			{
				// At the apex, the body moves up by half the jump offset and AddOffset receives
				// the other half; an offset of 2 moves it by 1 and passes 1.
				owner.transform.Translate(Vector3.up * (owner.GetYOffset(OffsetType.Jump)*0.5f));
				owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump) * 0.5f);
				owner.m_Avatar.SetDefaultColor(Color.white);
				owner.m_Avatar.UpdateScale(1f);
				owner.m_Avatar.ResetSortingLayerID();
				owner.m_Collider.enabled = true;
				owner.ChangeState(ActionType.JumpInAfterApex);
			}
		}

		public override void Exit(Actor owner)
		{
			// repeatMultiplier lives on the instance, so it keeps counting across every entry of
			// this state object.
			repeatMultiplier++;
			if (owner.GetYOffset(OffsetType.JumpInClimb) > 0f)
			{
				owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump) + owner.GetYOffset(OffsetType.JumpInClimb));
				owner.ClearOffset(OffsetType.JumpInClimb);
			}
		}

		public override bool IsVulnerable => false;
		public override bool IsVulnerableToSpecials => true;

	}
	#endregion
}
