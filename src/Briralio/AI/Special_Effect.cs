/*
 * Middle phase of a special: it spends one special point every FUNGI_DELAY seconds on a swirl
 * effect and sound at the camera's view center. Once the count reaches zero it moves the
 * sub-machine to the damage phase.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    #region Effect State
    class Special_Effect : State<SpecialState, Actor>
    {
        const float FUNGI_DELAY = 0.4f;
        float getupTimer = FUNGI_DELAY;
        int fungiCount;

        public override void Enter (Actor owner)
        {
            // The count is a copy, so the owner's points stay intact for the damage phase to
            // report and spend.
            fungiCount = owner.SpecialPoints;
            getupTimer = FUNGI_DELAY;

            owner.FireOnSpecialEvent ();
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            if (Time.frameCount % 2 == 0)
                ServiceLocator<ParticleFXProvider> .GetService().EnqueueEffect (ParticleType.Sparkles_Special, owner.GraphicPosition, 1);
            
            owner.UpdateJumpVelocity (0);

            // With 3 points, swirls play near 0.4, 0.8 and 1.2 seconds and the next tick switches
            // to damage. With 0 points the switch happens on the first tick.
            if (fungiCount <= 0)
            {
                fsm.ChangeState (SpecialState.Damage);
                return;
            }
            else if (getupTimer <= 0)
            {
                fungiCount--;
                getupTimer = FUNGI_DELAY;

                ServiceLocator<ParticleFXProvider> .GetService().EnqueueEffect (ParticleType.FungiSwirl, new Vector2(CameraCenter.x, CameraCenter.y), 1);
                ServiceLocator<SFXProvider>.GetService ().EnqueueSound (SoundType.Special_FungiSwirl, CameraCenter);
            }
            else
            {
                getupTimer -= deltaTime;
            }
        }

        Vector3 CameraCenter { get { return GameCamera.m_Camera.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f)); } }

        public override void Exit (Actor owner)
        {}
    }
    #endregion
}
