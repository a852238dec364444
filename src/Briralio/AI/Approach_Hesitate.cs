using UnityEngine;
using Common;


namespace Briralio.AI { 
    /// <summary>
    /// Pause before approaching that shortens as the NPC gains confidence.
    /// </summary>
    class Approach_Hesitate : State<ApproachState, Actor> {
        private float duration, attackTimer;
        private const float COOLDOWN = .5f;
        // Constructors
        public Approach_Hesitate(float duration = COOLDOWN) : base() {
            // The stored duration is not used; the pause is always based on COOLDOWN.
            this.duration = duration;
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            NPC npcOwner = owner as NPC;
            if (npcOwner) {
                // At 60% confidence the pause is 0.5 * 0.4 = 0.2 s; at full confidence the NPC
                // approaches on the next tick.
                attackTimer = COOLDOWN * (1f - npcOwner.Confidence01);
            } else {
                attackTimer = COOLDOWN;
            }
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (attackTimer <= 0f) {
                fsm.ChangeState(ApproachState.Approach);
            } else {
                attackTimer -= deltaTime;
            }
        }

        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
        }
    }
}
