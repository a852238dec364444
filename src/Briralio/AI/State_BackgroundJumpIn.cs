/*
 * Spawns an actor behind the scene and has it jump into play. Enter disables its collider and
 * shows a smaller, tinted avatar with zero alpha on a background sorting layer. Each tick first
 * fades the alpha in, then runs a random delay and forces a jump. Once the jump starts falling,
 * the look, scale, sorting and collider are restored, the body is shifted, and control passes to
 * the after-apex state.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Spawn in with some special effects and then attempt to jump up.
	/// Intended for background spawnees.
	/// </summary>
	public class State_BackgroundJumpIn : State<ActionType, Actor>
	{
		float jumpTimer;
		readonly Color bgTint = new Color(.9f, .9f, 1f, 0f);

		//temp
		const float BASE_JUMP_HEIGHT = 0.5f;
		const float JUMP_IN_HEIGHT = 2f;
		const float TRANSLATE_SPEED = 1.25f;
		const float JUMP_DELAY = 1.25f;

		public State_BackgroundJumpIn() { }

		public override void Enter(Actor owner)
		{
			owner.m_Collider.enabled = false;
			owner.m_Avatar.SetSortingLayerName("Background/Landscape");
			owner.m_Avatar.UpdateScale(0.9f);
			owner.m_Avatar.SetDefaultColor(bgTint);
			owner.m_Avatar.enabled = true;
			// The delay is between 1.25 and 2.5 s, and the countdown only starts once the fade-in
			// has finished.
			jumpTimer = JUMP_DELAY + UnityEngine.Random.value * JUMP_DELAY;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (!owner.m_Avatar.enabled)
			{
				//should not happen; just in case.
				owner.m_Avatar.enabled = true;
			}

			// The branches run one after another across ticks: fade until alpha reaches 1, then
			// the delay, then the wait for the apex.
			if (owner.m_Avatar.m_SpriteRenderer.color.a < 1f)
			{
				owner.m_Avatar.AddAlpha(deltaTime);
			}
			else if (jumpTimer > 0f)
			{
				jumpTimer -= deltaTime;
				if (jumpTimer <= 0f)
				{
					// The height scales with the actor's own JumpHeight; a JumpHeight of 0.5 gives
					// a jump of 1.
					owner.ForceJump(JUMP_IN_HEIGHT * owner.JumpHeight);
				}
			}
			else if (owner.JumpVelocity <= 0f)
			{
				// Vertical velocity at or below zero marks the apex; an offset of 2 moves the body
				// down by 1 and passes 3 to AddOffset.
				owner.transform.Translate(Vector3.down * (owner.GetYOffset(OffsetType.Jump)*0.5f));
				owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump)*1.5f);
				owner.m_Avatar.SetDefaultColor(Color.white);
				owner.m_Avatar.UpdateScale(1f);
				owner.m_Avatar.ResetSortingLayerID();
				owner.m_Collider.enabled = true;
				owner.ChangeState(ActionType.JumpInAfterApex);
			}
		}

		public override void Exit(Actor owner)
		{
			// Folds any leftover climb offset into the jump offset and clears it, so no climb
			// offset carries into the next state.
			if(owner.GetYOffset(OffsetType.JumpInClimb) > 0f)
			{
				owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump) + owner.GetYOffset(OffsetType.JumpInClimb));
				owner.ClearOffset(OffsetType.JumpInClimb);
			}
		}

		public override bool IsVulnerable => false;
		public override bool IsVulnerableToSpecials => true;
	}
}
