using UnityEngine;
using Common;
namespace Briralio.AI {
    /// <summary>
    /// Blinks the avatar every 0.1 s for one second, then calls Death; a cliff hit skips the delay.
    /// </summary>
    class KnockDown_Dying : State<KnockDownState, Actor> {
        private float getupTimer;
        private float stunnedTimer;
        private const float DYING_DELAY = 1f;
        public override void Enter(Actor owner) {
            // Supine is fired again so the lying animation shows even though Supine's Exit has
            // just cleared it.
            owner.FireOnSupineEvent(true); // Send OnSupine event. This ensures the correct animation plays before dying
            owner.FireDeathGroanEvent();
            getupTimer = owner.lastHitCliff ? 0f : DYING_DELAY;
            stunnedTimer = .1f;
        }

        public override void Execute(Actor owner, float deltaTime) {
            // Movement is cleared every tick so nothing slides the body while it blinks.
            owner.ClearMoveVector();
            if (getupTimer > 0f) {
                if (stunnedTimer <= 0f) {
                    // The sprite is toggled every 0.1 s: about ten toggles over 1 second.
                    owner.m_Avatar.enabled = !owner.m_Avatar.enabled;
                    stunnedTimer = .1f;
                }

                getupTimer -= deltaTime;
                stunnedTimer -= deltaTime;
                return;
            }

            // Called on every tick once the delay has ended, until the state is left.
            owner.Death();
        }

        public override void Exit(Actor owner) {
            owner.FireOnSupineEvent(false); // At the point this function is called, the entity will be dead.
            owner.ClearMoveVector();
        }
    }
}
