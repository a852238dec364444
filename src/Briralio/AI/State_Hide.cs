/*
 * Hides the actor for two seconds. The avatar is disabled and a mound effect plays on entry. On
 * exit the mound plays again, the avatar is re-enabled and the actor is forced to jump. While
 * hidden, the state reports attack-busy and not vulnerable, including to specials.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_Hide : Common.State<ActionType, Actor>
    {
        private float avoidTimer;

        private const float HIDE_TIME = 2f;

        public State_Hide()
        {
        }

        public override void Enter(Actor owner)
        {
            avoidTimer = HIDE_TIME;
            owner.m_Avatar.enabled = false;

            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position);            
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (avoidTimer <= 0f)
            {
                owner.RevertToDefaultState();
            }

            avoidTimer -= deltaTime;
        }

        public override void Exit(Actor owner)
        {
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position);
            owner.m_Avatar.enabled = true;
            owner.ForceJump();
        }

        public override bool IsAttackBusy => true;
        public override bool IsVulnerable => false;
        public override bool IsVulnerableToSpecials => false;
    }
}
