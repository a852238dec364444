using UnityEngine;
using Common;
using Briralio;
namespace Briralio.AI {
    /// <summary>
    /// Regular NPC getup: after a defense window scaled by missing health, it attacks with full
    /// confidence, or jumps back from an airborne target, or sprints.
    /// </summary>
    class NPCKnockDown_Getup : KnockDown_Getup {
        private float defenseTimer;
        private const float LOW_HP_RELAX_ADDITION = .25f;
        // Ground-pound defense
        private const float SUPINE_GROUNDPOUND_RANGE = 1f;

        private const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;
        // Constructor
        public NPCKnockDown_Getup() : base() {
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            base.Enter(owner);
            // Up to 0.25 s: at 50% health it is 0.125 s.
            defenseTimer = LOW_HP_RELAX_ADDITION * (1f - owner.Health01);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (defenseTimer > 0f) {
                defenseTimer -= deltaTime;
            } else if (IsGroundPoundDefenseValid(owner)) {
                // An airborne target within 1 unit makes the NPC jump back instead of finishing
                // the getup.
                owner.ChangeState(ActionType.JumpBack);
                return;
            }
            
            if (getupTimer <= 0f) {
                if (!InterruptTransition(owner)) {
                    owner.RevertToDefaultState(false);
                }
            } else {
                getupTimer -= deltaTime;
            }
        }

        private bool IsGroundPoundDefenseValid(Actor owner) {
            // NOTE: Porcupine must not land on the ground since she'll be stuck on Ground State
            // and will not make her distance
            if (owner is Porcupine) return false;

            NPC npcOwner = owner as NPC;
            if (npcOwner && !npcOwner.Target) {
                npcOwner.LocateTarget();
            }
            return npcOwner && npcOwner.IsAlive && !npcOwner.IsConfused() && npcOwner.Target && !npcOwner.Target.IsGrounded && npcOwner.Target.IsNear(owner, SUPINE_GROUNDPOUND_RANGE);
        }


        private bool InterruptTransition(Actor owner) {
            NPC collectableOwner = owner as NPC;
            if (!collectableOwner) return false;
            // Unlike the boss and squirrel variants, a dead NPC also skips the follow-up.
            if (!collectableOwner.HasEnteredStage || !collectableOwner.IsAlive || collectableOwner.IsConfused()) return false;

            collectableOwner.AccumulateConfidence(LOW_HP_RELAX_ADDITION);
            collectableOwner.AccumulateSprintDesire(LOW_HP_RELAX_ADDITION);
            if (!collectableOwner.Target) {
                Actor newTarget = collectableOwner.LocateTarget();            
                if (newTarget) collectableOwner.SwapTarget(newTarget);
                if (!collectableOwner.Target) return false;
            }
    
            if (collectableOwner.IsNear(collectableOwner.Target, collectableOwner.GetAttackRange(collectableOwner.Target))) {    // Spend desire to move forward, and attack
                if (collectableOwner.HasRequiredConfidence()) {
                    collectableOwner.UpdateSpriteFlip(collectableOwner.Target.Position.x - collectableOwner.Position.x);
                    if (owner.IsGrounded && !collectableOwner.Target.IsGrounded) {
                        collectableOwner.ForceJump(collectableOwner.Target.GetYOffset());
                    }
                    // Attacks at normal speed, unlike the boss, which attacks at 2.5 times speed.
                    collectableOwner.Attack(true);
                    return true;
                } else {
                    // Jump back to confront
                    if (!collectableOwner.Target.IsGrounded) {
                        // Without full confidence, the NPC backs off from an airborne target.
                        collectableOwner.ChangeState(ActionType.JumpBack);
                        return true;
                    }
                }
            }
            if (!collectableOwner.IsInView || collectableOwner.HasRequiredSprintBuildup()) { // Player is seemingly out of sight, must move forward
                if (!collectableOwner.IsOnDesiredSide(collectableOwner.Target, collectableOwner.attackSide) || 
                    Mathf.Abs(collectableOwner.Target.Position.x - collectableOwner.Position.x) > collectableOwner.MinSprintDistance && 
                    collectableOwner.FrontScanTarget(out collectableOwner.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER)) {          
                    collectableOwner.ChangeState(ActionType.Sprint);
                    return true;
                }
            }
            return false;
        }
    }
}
