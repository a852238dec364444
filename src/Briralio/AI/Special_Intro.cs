/*
 * Opening phase of a special: it clears the owner's movement, plays the fly-away sound and a
 * particle burst sized by the owner's special points, and emits sparkles every other frame. After
 * STUN_TIME it hands over to the effect phase.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    #region Intro State
    class Special_Intro : State<SpecialState, Actor>
    {
        const float STUN_TIME = 0.5f;
        float stunnedTimer = STUN_TIME;

        public override void Enter (Actor owner)
        {
            owner.ClearMoveVector ();
            stunnedTimer = STUN_TIME;

            ServiceLocator<SFXProvider>.GetService ().EnqueueSound (SoundType.Special_FungiFlyAway, owner.GraphicPosition);
            ServiceLocator<ParticleFXProvider>.GetService ().EnqueueEffect (ParticleType.FungiFlyAway, owner.GraphicPosition, owner.SpecialPoints);
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            // Sparkles are queued on even frames only, which halves their rate whatever the frame
            // time.
            if (Time.frameCount % 2 == 0)
                ServiceLocator<ParticleFXProvider> .GetService().EnqueueEffect (ParticleType.Sparkles_Special, owner.GraphicPosition, 1);
            
            owner.UpdateJumpVelocity (0);

            if (stunnedTimer <= 0)
            {
                fsm.ChangeState (SpecialState.Effect);
                return;
            }

            stunnedTimer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {}
    }
    #endregion
}
