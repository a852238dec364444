/*
 * Moves an actor underground toward a random point in camera view and then surfaces. Enter picks
 * the point, adds a speed modifier, hides the avatar and leaves a mound effect. While the NPC is
 * out of view, each tick steers it toward the point and leaves mounds every 15th frame. Once it is
 * in view, a timer of 1.25 to 2.25 s runs down before a switch to idle, and Exit removes the
 * modifier, shows the avatar and forces a jump.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Underground movement starting a specific position.
	/// </summary>
	public class State_BurrowIn : State<ActionType, Actor>
	{
		float timer;
		Vector3 cameraRelativeTarget;

		#region Static
		const float VISIBLE_DURATION = 1.25f;
		const float UNDERGROUND_SPEED_MOD = 2.5f;
		#endregion

		public State_BurrowIn()
		{

		}

		public override void Enter(Actor owner)
		{
			timer = VISIBLE_DURATION + UnityEngine.Random.value;
			SelectNextTargetPoint();
			owner.AddSpeedModifier(owner, UNDERGROUND_SPEED_MOD);
			owner.m_Avatar.enabled = false;
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			NPC npc = owner as NPC;

			// Owners that are not NPCs do nothing here and so remain in this state.
			if (!npc)
				return;

			if(Time.frameCount % 15 == 0)
				ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, npc.Position, 1);

			if (!owner.IsInView)
			{
				// The stored point is converted back through the camera's current inverse
				// transform, and only its x and y are used for steering.
				Vector3 worldTarget = GameCamera.m_Camera.transform.InverseTransformPoint(cameraRelativeTarget);
				Vector2 tar = new Vector2(worldTarget.x, worldTarget.y);
				npc.UpdateDesiredMoveDirection(tar - owner.Position);
				npc.UpdateSpriteFlip(tar.x - owner.Position.x);
			}
			else
			{
				// The timer only runs while the actor is in view, so time spent off-screen does
				// not count.
				if (timer <= 0)
				{
					owner.ChangeState(ActionType.Idle);
				}

				timer -= deltaTime;
			}
		}

		public override void Exit(Actor owner)
		{
			owner.ClearSpeedModifier(owner);
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
			owner.m_Avatar.enabled = true;
			owner.ForceJump();
		}

		private void SelectNextTargetPoint()
		{
			Camera cam = GameCamera.m_Camera;
			// Without a camera the previous target is kept, which is the zero vector on first use.
			if (!cam)
				return;

			// Viewport x in 0.2 to 0.8 and y in 0.35 to 0.65 keep the point in the middle band of
			// the screen, with the camera's z position passed as the depth.
			Vector3 point = cam.ViewportToWorldPoint(new Vector3(Random.Range(0.2f, 0.8f), Random.Range(0.35f, 0.65f), cam.transform.position.z));

			cameraRelativeTarget = cam.transform.TransformPoint(point);
		}

		public override bool IsAttackBusy => true;
		public override bool IsVulnerable => false;
		public override bool IsVulnerableToSpecials => false;
	}

}
