using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Short stun from hits; enough hits in a row move the actor to Beaten.
    /// </summary>
    public class State_Stunned : State<ActionType, Actor> {
        private int hitCount;
        private float stunnedTimer;
        private const int BEATEN_COUNT = 4, PLAYER_BEATEN_COUNT = 3; 
        private const float STUN_DURATION = .5f; 
        public State_Stunned() {}
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.Indisposed();
            // Uses the owner's stun duration with no minimum, unlike Beaten.
            stunnedTimer = owner.StunDuration;
            owner.UpdateJumpVelocity(0f);
            owner.ClearMoveVector();
            owner.ResetAttackInfo();
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (stunnedTimer <= 0f) {
                owner.RevertToDefaultState(false);
            } else {
                stunnedTimer -= deltaTime;
            }
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
        }

        public override void OnEvent(FSMEventType eventId) {
            if (eventId == FSMEventType.Hit) {
                // hitCount is not reset on Enter, so hits count across separate stuns until the
                // threshold resets it.
                hitCount += 1;
                // The player reaches Beaten after 3 hits and NPCs after 4; && binds tighter than
                // ||.
                if (GetOwner().IsPlayer && hitCount >= PLAYER_BEATEN_COUNT || !GetOwner().IsPlayer && hitCount >= BEATEN_COUNT) {
                    hitCount = 0;
                    fsm.Owner.ChangeState(ActionType.Beaten);
                }
            }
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

        public override bool IsKickable {
            get {
                // Uses the NPC threshold for every owner.
                return hitCount >= BEATEN_COUNT;
            }
        }
    }
}
