using UnityEngine;
using Common;
using Briralio;
namespace Briralio.AI {
    /// <summary>
    /// Lying on the ground: the player stays down 0.5 s and NPCs 0.75 s, then the actor goes to
    /// Dying or Getup according to health.
    /// </summary>
    class KnockDown_Supine : State<KnockDownState, Actor> {
        private float getupTimer;
        private const float KNOCKDOWN_RELAX_TIME = .75f; // This is how long NPC stays on ground once they get knocked down.
        private const float PLAYER_KNOCKDOWN_RELAX_TIME = .5f; // This is how long the player stays on ground once they get knocked down.
        /// <summary>
        /// This constant is not read in this class.
        /// </summary>
        private const float LOW_HP_RELAX_ADDITION = .15f;
        public override void Enter(Actor owner) {
            EnqueueSound(SoundType.GroundFlop, owner);
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            getupTimer = owner.IsPlayer ? PLAYER_KNOCKDOWN_RELAX_TIME : KNOCKDOWN_RELAX_TIME;
            owner.FireOnSupineEvent(true); // Send OnSupine event. This is called when entering Supine 
            // Camera shake scales with the owner's weight.
            owner.ShakeCamera(owner.Weight);
        }

        public override void Execute(Actor owner, float deltaTime) {
            if (getupTimer <= 0f) {
                CheckForDeath(owner);
            } else {
                getupTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner) {
            owner.FireOnSupineEvent(false); // Send OnSupine event. This is called after entering leave supine in the case of being hammered back into supine state
        }
        
        /// <summary>
        /// Checks to see if the character should get up or go to the dying state.
        /// </summary>
        private void CheckForDeath(Actor owner) {
                // Health at zero or below leads to death; any positive health gets the actor up.
                if (owner.Health <= 0) {
                    fsm.ChangeState(KnockDownState.Dying);
                } else {
                    fsm.ChangeState(KnockDownState.Getup);
                }
        }
        private void EnqueueSound(SoundType type, Actor owner) {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(type, owner.Position);
        }

        /// <summary>
        /// Rolling is always blocked while supine.
        /// </summary>
        public override bool IsRollBusy { 
            get {
                return true;
            }
        }
    }
}
