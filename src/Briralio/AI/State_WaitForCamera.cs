using UnityEngine;
using Common;


using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Waits until the actor is on screen for a short random delay, or until the failsafe expires,
    /// then switches to Idle.
    /// </summary>
    public class State_WaitForCamera : State<ActionType, Actor> {
        // Constructor
        private float failsafeTimer, waitTimer;
        private const float FAILSAFE_DURATION = 10f, WAIT_DURATION = .5f;
        public State_WaitForCamera() {}
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.m_Avatar.enabled = true;
            owner.FireOnWaitingEvent(true);
            // Random.value adds 0 to 1 second, so on-screen actors leave between 0.5 and 1.5
            // seconds apart instead of all together.
            waitTimer = WAIT_DURATION + Random.value;
            failsafeTimer = FAILSAFE_DURATION;
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            owner.FireOnWaitingEvent(true);

            // The wait timer only runs down while the actor is in view; off screen it keeps its
            // value.
            if (owner.IsInView) {
                if (waitTimer <= 0f) {
                    owner.ChangeState(ActionType.Idle);
                } else {
                    waitTimer -= deltaTime;
                }
            } 

            // The failsafe runs regardless of visibility, so an actor never seen still leaves
            // after about 10 seconds.
            if (failsafeTimer <= 0f) {
                owner.ChangeState(ActionType.Idle);
            } else {
                failsafeTimer -= deltaTime;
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
