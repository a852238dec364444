using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Thrown back by a slam: a small hop, pushed backwards every tick, then KnockedDown once the
    /// stun ends and the actor is grounded.
    /// </summary>
    public class State_Slammed : State<ActionType, Actor> {
        private float stunnedTimer;
        private const float STUN_TIME = .5f, BASE_JUMP_HEIGHT = .5f, GRAVITY = -9.8f;
        public State_Slammed() {
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            stunnedTimer = STUN_TIME;

            owner.Indisposed();
            // v = sqrt(2 * 9.8 * 0.5) ≈ 3.13, the launch speed for a 0.5 unit hop under this
            // gravity.
            owner.UpdateJumpVelocity(CalculateJumpVerticalSpeed(BASE_JUMP_HEIGHT));
            owner.FireOnSlammedEvent(true);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            // Direction of urchin wind from boom shroom wind collider.. Knockback force is determined there
            owner.SetMoveVector(-owner.ForwardDir, owner.lastSlamForce);

            // After the stun the state waits for landing, so an airborne actor stays slammed.
            if (stunnedTimer <= 0f) {
                if (owner.IsGrounded) {
                    owner.ChangeState(ActionType.KnockedDown);
                }
            } else {
                stunnedTimer -= deltaTime;
            }
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            stunnedTimer = 0f;            
            owner.FireOnSlammedEvent(false);
        }

        private float CalculateJumpVerticalSpeed(float targetJumpHeight) {
            return Mathf.Sqrt(2f * -GRAVITY * targetJumpHeight);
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
        /// True if the state lets the NPC to be attacked.
        /// </summary>
        public override bool IsVulnerable { 
            get {
                // The actor cannot be hit while being slammed.
                return false;
            }
        }
    }
}
