using UnityEngine;
using Common;
using Briralio;
namespace Briralio.AI {
    /// <summary>
    /// NPC supine: always 0.75 s on the ground, then Dying or Getup according to health.
    /// </summary>
    class NPCKnockDown_Supine : State<KnockDownState, Actor> {
        private float getupTimer;
        private const float SUPINE_GROUNDPOUND_RANGE = 1f;
        private const float KNOCKDOWN_RELAX_TIME = .75f; // This is how long NPC stays on ground once they get knocked down.
        public override void Enter(Actor owner) {
            EnqueueSound(SoundType.GroundFlop, owner);
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            getupTimer = KNOCKDOWN_RELAX_TIME;
            owner.FireOnSupineEvent(true); // Send OnSupine event. This is called when entering Supine 
            owner.ShakeCamera(owner.Weight);
        }

        public override void Execute(Actor owner, float deltaTime) {
            if (getupTimer <= 0f) {
                if (owner.Health <= 0) {
                    fsm.ChangeState(KnockDownState.Dying);
                } else {
                    fsm.ChangeState(KnockDownState.Getup);
                }
                // Returns straight after the sub-state change so the timer is not touched on the
                // same tick.
                return;
            } else {
                getupTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner) {
            owner.FireOnSupineEvent(false); // Send OnSupine event. This is called after entering leave supine in the case of being hammered back into supine state
        }
       
        
        /// <summary>
        /// This check is not called from within the class.
        /// </summary>
        private bool IsGroundPoundDefenseValid(Actor owner) {
            NPC npcOwner = owner as NPC;
            if (!npcOwner.Target) {
                npcOwner.LocateTarget();
            }
            return npcOwner && npcOwner.IsAlive && !npcOwner.IsConfused() && npcOwner.Target && !npcOwner.Target.IsGrounded;
        }

        private void EnqueueSound(SoundType type, Actor owner) {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(type, owner.Position);
        }
    }
}
