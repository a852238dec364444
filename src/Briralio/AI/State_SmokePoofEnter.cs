/*
 * Makes an actor appear in a puff of smoke. Enter sets idle as its default; the first tick shows
 * the avatar, plays the poof sound and emits smoke at the graphic centre, at the top and at ten
 * random points within one unit of its position, then switches to idle.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
	public class State_SmokePoofEnter : State<ActionType, Actor>
	{
		public State_SmokePoofEnter() { }

		public override void Enter(Actor owner)
		{
			owner.SetDefaultState(ActionType.Idle);
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			owner.m_Avatar.enabled = true;
			EmitSmoke(owner);
			owner.ChangeState(ActionType.Idle);
		}

		public override void Exit(Actor owner)
		{
		}

		private void EmitSmoke(Actor a)
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.SmokePoof, a.GraphicPosition);
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, a.GraphicPosition, 1);
			ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, a.GetGraphicTopPoint(), 1);

			for (int i = 0; i < 10; i++)
				ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, UnityEngine.Random.insideUnitCircle + a.Position, 1);
		}
	}
}
