using UnityEngine;
using Common;


using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Walks the actor horizontally toward the camera until it is in view and a minimum walk time
    /// has passed, then pauses and goes Idle.
    /// </summary>
    public class State_WalkIn : State<ActionType, Actor> {
        private float waitTimer, walkTimer; // separate timer of state transition due to different update rate of state machine vs displacement.
        private const float BASE_WALK_IN_TIME = .5f;
        // Constructor
        public State_WalkIn() {}
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.m_Avatar.enabled = true;
            // Both timers are randomised separately, each 0.5 to 1.5 s.
            walkTimer = Random.value + BASE_WALK_IN_TIME;
            waitTimer = Random.value + BASE_WALK_IN_TIME;
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            // Walking continues while off screen even after walkTimer expires, so the actor always
            // ends up in view before stopping.
            if (!owner.IsInView || walkTimer > 0f) {
                Vector2 targetOffset = GameCamera.Position - owner.Position;
                // Vertical offset is zeroed so the walk-in never changes depth, only horizontal
                // position.
                targetOffset.y = 0;

                owner.UpdateDesiredMoveDirection(targetOffset);
                owner.UpdateSpriteFlip(targetOffset.x);
            } else {
                if (waitTimer <= 0f) {
                    owner.ChangeState(ActionType.Idle);
                    return;
                } else {
                    waitTimer -= deltaTime;
                }
            }

            walkTimer -= deltaTime;
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            // Clears the desired direction so the actor does not keep drifting in the next state.
            owner.UpdateDesiredMoveDirection(Vector2.zero);
        }
    }
}
