/*
 * Moves an NPC underground toward its target. On entry it adds a 2.5 speed modifier, hides the
 * avatar and leaves a mound. On exit it clears the modifier, leaves another mound, shows the
 * avatar and forces a jump. Each tick it steers toward both the camera and the target, backing off
 * when too close. It reverts once the target is gone or no longer vulnerable, or once the NPC is
 * in view on the desired side and not too close. Meanwhile the NPC is attack-busy and immune to
 * attacks and specials.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
	public class State_UndergroundPursue : State<ActionType, Actor>
	{
        private const float UNDERGROUND_SPEED_MOD = 2.5f;

        public State_UndergroundPursue()
		{
		}

		public override void Enter(Actor owner)
		{
            // The modifier is keyed by the owner, the same key Exit uses to clear it.
            owner.AddSpeedModifier(owner, UNDERGROUND_SPEED_MOD);
            owner.m_Avatar.enabled = false;

            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (!npc)
            {
                // A non-NPC owner returns before any steering and stays in this state with its
                // avatar hidden.
                return;
            }

            if (!npc.Target || !npc.Target.IsInVulnerableState())
            {
                npc.RevertToDefaultState();
                return;
            }

            // A mound effect every 15th frame leaves a trail along the underground path.
            if(Time.frameCount % 15 == 0)
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, npc.Position, 1);

            npc.UpdateSpriteFlip(npc.Target.Position.x - npc.Position.x);

            Vector2 dir = Vector2.zero;

            // The direction sums the vectors to the camera and to the target. Within CloseBuffer
            // the target vector is cancelled, leaving only the camera pull. Example: camera (0,0),
            // NPC (2,0), target (5,0) gives (1,0), or (-2,0) when close.
            dir += GameCamera.Position - npc.Position; // pursue the player, but prefer that we stay in view
            dir += npc.Target.Position - npc.Position;

            if (npc.IsNear(npc.Target, npc.CloseBuffer))
            {
                dir += npc.Position - npc.Target.Position;
            }

            npc.UpdateDesiredMoveDirection(dir);

            Debug.DrawLine(npc.Position, npc.TargetPosition, Color.red);
            npc.AcquireTargetRelativePosition();

            // Mathf.Sign gives +1 when the camera is at or to the right of the target, and -1 when
            // it is to the left.
            int sign = (int)Mathf.Sign(GameCamera.m_Camera.transform.position.x - npc.Target.Position.x);
            
            if (owner.IsInView && npc.IsOnDesiredSide(npc.Target, sign) && !npc.IsNear(npc.Target, npc.CloseBuffer))
            {
                owner.RevertToDefaultState();
            }
        }

        public override void Exit(Actor owner)
        {
            owner.ClearSpeedModifier(owner);

            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
            owner.m_Avatar.enabled = true;

            // Every exit, including a revert because the target stopped being vulnerable, ends
            // with the NPC shown and forced into a jump.
            owner.ForceJump();
        }

        public override bool IsAttackBusy => true;
        public override bool IsVulnerable => false;
        public override bool IsVulnerableToSpecials => false;
    }
}
