/*
 * Makes a hazard crumble in place and then drop from above. The top-level drop-in state owns a
 * two-step sub-machine that restarts in crumble on every entry. Crumble turns gravity off, raises
 * the actor by a jump offset, plays crumbling sound and particles at jittered points above it and
 * waits the fall delay plus up to one random second. Fall then applies the configured gravity,
 * waits until the actor is grounded, shakes the camera and hands the top-level machine to idle,
 * restoring standard gravity on exit.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	#region State_HazardDropIn
	public class State_HazardDropIn : State<ActionType, Actor>
	{
		protected StateMachine<HazardState, Actor> subFSM;
		private float gravity = -9.8f;

		#region Static
		private const float FALL_DELAY = 0.65f;
		#endregion

		public State_HazardDropIn(Actor a, float gravity = -9.8f)
		{
			this.gravity = gravity;

			subFSM = new StateMachine<HazardState, Actor>(a);
			subFSM.AddState(HazardState.Crumble, new Hazard_Crumble(FALL_DELAY));
			// The sub-machine is built once, bound to the actor passed in, and the constructor's
			// gravity goes to the fall step.
			subFSM.AddState(HazardState.Fall, new Hazard_DropIn(gravity));

			subFSM.SetDefaultState(HazardState.Crumble);
		}

		public override void Enter(Actor owner)
		{
			// Resetting first makes each entry begin with the crumble step.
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
	}

	internal class Hazard_DropIn : State<HazardState, Actor>
	{
		private float gravity = -9.8f;

		public Hazard_DropIn(float gravity = -9.8f) => this.gravity = gravity;

		public override void Enter(Actor owner)
		{
			// Makes idle the owner's default state from this point on.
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
				// A weight of 1 gives no shake and heavier actors shake more; a weight of 3 shakes
				// by 2.
				owner.ShakeCamera(owner.Weight - 1f);
				owner.ChangeState(ActionType.Idle);
			}
		}

		public override void Exit(Actor owner)
		{
			// Restores -9.8 whatever gravity value was set in Enter.
			owner.SetGravity(-9.8f);
		}
	}

	internal class Hazard_Crumble : State<HazardState, Actor>
	{
		float duration;
		float attackTimer;

		const float DROP_IN_HEIGHT = 5f;
		const float RADIUS = 0.25f;

		public Hazard_Crumble(float duration = 1f)
		{
			this.duration = duration;
		}


		public override void Enter(Actor owner)
		{
			owner.SetGravity(0f);
			owner.AddOffset(OffsetType.Jump, DROP_IN_HEIGHT);
			owner.SetShadowEnabled(true);
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Crumbling, GetDropInPoint(owner));
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Crumbling, GetDropInPoint(owner), 5, true);

			owner.UpdateDesiredMoveDirection(Vector2.zero);

			// duration is FALL_DELAY from the parent, so the wait falls between 0.65 and 1.65
			// seconds.
			attackTimer = duration + Random.value;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			if (attackTimer <= 0f)
			{
				fsm.ChangeState(HazardState.Fall);
			}
			else
			{
				// A smaller two-particle burst is added on every tenth rendered frame, so its rate
				// follows the frame rate rather than elapsed time.
				if (Time.frameCount % 10 == 0)
				{
					ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Crumbling, GetDropInPoint(owner), 2, true);
				}
				attackTimer -= deltaTime;
			}
		}

		public override void Exit(Actor owner)
		{

		}

		private Vector3 GetDropInPoint(Actor owner)
		{
			// A unit-sphere point scaled by RADIUS and flattened in z gives x/y jitter of up to
			// 0.25 around the spot DROP_IN_HEIGHT above the actor; each call draws a new point, so
			// the sound and particles in Enter land at different spots.
			Vector3 circlepoint = Random.onUnitSphere * RADIUS;
			circlepoint.z = 0;
			return owner.Position3D + Vector3.up * DROP_IN_HEIGHT + circlepoint;
		}
	}
	#endregion
}
