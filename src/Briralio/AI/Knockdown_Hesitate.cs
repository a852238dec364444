using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI {
    /// <summary>
    /// Short pause after a knockdown special in which the actor can neither move nor attack; while
    /// it is active the knocked-down state counts as vulnerable.
    /// </summary>
    class Knockdown_Hesitate : State<KnockDownState, Actor> {
        private float duration, attackTimer;
        private const float MIN_ATTACK_DURATION = .15f;
        private const float COOLDOWN = .45000002f;
        // Constructor
        public Knockdown_Hesitate(float duration = COOLDOWN) : base() {
            // The stored duration is not used for timing; the pause always lasts COOLDOWN.
            this.duration = duration;
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            attackTimer = COOLDOWN;
        }

        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (attackTimer <= 0f) {
                owner.RevertToDefaultState(false);
            } else {
                attackTimer -= deltaTime;
            }
        }

        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            // Clears the last attack data so the special that led here does not register again.
            owner.GetLastAttackData().Clear();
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
    }
}
