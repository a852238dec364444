/*
 * Runs the half-second get-up after a knockdown: Enter clears movement and fires the get-up event,
 * Execute counts getupTimer down and then reverts the actor to its default state.
 */
using UnityEngine;
using Common;
using Briralio;
namespace Briralio.AI {
    class KnockDown_Getup : State<KnockDownState, Actor> {
        protected float getupTimer; //This is how long the character stays down before getting back up
        private const float GETUP_TIME =  .5f;
        private const float GETUP_ROLL_FRACTION = .5f;
        // Overrides
        public override void Enter(Actor owner) {
            owner.ClearMoveVector();
            getupTimer = GETUP_TIME; 
            owner.FireOnGetUpEvent();
        }

        public override void Execute(Actor owner, float deltaTime) {
            if (getupTimer <= 0f) {
                owner.RevertToDefaultState(false);
            } else {
                getupTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner) {
        }

        public override bool IsRollBusy { 
            get {
                // Roll stays busy until the timer falls below 0.5 × 0.5 = 0.25, which is the first
                // quarter second of the get-up.
                return getupTimer >= GETUP_ROLL_FRACTION * GETUP_TIME;
            }
        }
    }
}
