using UnityEngine;
using Common;


using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Waits a short random delay, then until the NPC's target comes within sight distance.
    /// </summary>
    public class State_WaitForProximity : State<ActionType, Actor> {
        // Constructor
        private float waitTimer;
        private const float WAIT_DURATION = .5f;
        public State_WaitForProximity() {}
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.m_Avatar.enabled = true;
            owner.FireOnWaitingEvent(true);
            // Staggers start-up: 0.5 s plus 0 to 1 s.
            waitTimer = WAIT_DURATION + Random.value;
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            owner.FireOnWaitingEvent(true);

            if (waitTimer > 0f) {
                waitTimer -= deltaTime;
                return;
            } 
            
            NPC npcOwner = owner as NPC;
            if (npcOwner) {
                // With no target the NPC stays here indefinitely; there is no timeout in this
                // state.
                if (!npcOwner.Target) return;

                if (npcOwner.IsNear(npcOwner.Target, npcOwner.SightDistance)) {
                    // Turns toward the target before going Idle so the first Idle frame already
                    // faces it.
                    npcOwner.UpdateSpriteFlip(npcOwner.Target.Position.x - npcOwner.Position.x);
                    npcOwner.ChangeState(ActionType.Idle);
                }
            } else {
                // Owners that are not NPCs have no target or sight distance, so they go straight
                // to Idle.
                owner.ChangeState(ActionType.Idle);
            }
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            owner.SetDefaultState(ActionType.Idle); // it is cautionary set-up measure. the entering script will immediately set the actual state.
            owner.FireOnWaitingEvent(false);
        }
    }
}
