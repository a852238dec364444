using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Longer stun entered after repeated hits; the actor cannot move or attack and can be kicked.
    /// </summary>
    public class State_Beaten : State<ActionType, Actor> {
        private const float STUN_DURATION = 1f;
        private float stunnedTimer;
        public State_Beaten() {
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.Indisposed();
            // Uses the owner's stun duration but never less than 1 second.
            stunnedTimer = Mathf.Max(owner.StunDuration, STUN_DURATION);
            // Vertical speed, move vector and attack info are cleared so no leftover motion or
            // attack carries into the stun.
            owner.UpdateJumpVelocity(0f);
            owner.ClearMoveVector();
            owner.ResetAttackInfo();
            owner.FireOnBeatenEvent(true); // Send OnBeaten event. This is called once NPC gets kicked by player.
            owner.FireOnHit(false);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (stunnedTimer <= 0f) {
                // Returns to the owner's default state rather than a fixed state.
                owner.RevertToDefaultState(false);
                return;
            } else {
                stunnedTimer -= deltaTime;
            }
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            owner.FireOnBeatenEvent(false); // Send OnBeaten event. This is called after the animation plays through
        }

        /// <summary>
        /// True if the state prevents an entity from attacking. False by default.
        /// </summary>
        public override bool IsAttackBusy { 
            get {
                return true;
            }
        }

        /// <summary>
        /// True if the state prevents an entity from moving. False by default.
        /// </summary>
        public override bool IsMoveBusy {
            get {
                return true;
            }
        }

        /// <summary>
        /// Always kickable while beaten, unlike Stunned, which is only kickable after enough hits.
        /// </summary>
        public override bool IsKickable {
            get {
                return true;
            }
        }
    }
}
