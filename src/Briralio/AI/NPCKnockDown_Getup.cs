/*
 * Extends the basic get-up for NPCs. A short delay grows as health falls. After it, an airborne
 * target within range makes the NPC jump back. Once the inherited getupTimer runs out,
 * InterruptTransition may start an attack, a jump back or a sprint instead of the default state.
 */
using UnityEngine;
using Common;
using Briralio;
namespace Briralio.AI {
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
            // The delay is scaled by missing health. At Health01 0.4 it is 0.25 × 0.6 = 0.15
            // seconds. At full health it is zero, so the defense check can run on the first frame.
            defenseTimer = LOW_HP_RELAX_ADDITION * (1f - owner.Health01);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (defenseTimer > 0f) {
                defenseTimer -= deltaTime;
            } else if (IsGroundPoundDefenseValid(owner)) {
                owner.ChangeState(ActionType.JumpBack);
                // Returning skips the get-up countdown for this frame because the actor has
                // already been sent to JumpBack.
                return;
            }
            
            if (getupTimer <= 0f) {
                // InterruptTransition returns true only after it has changed state itself, so the
                // default state is the fallback.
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
            NPC npc = owner as NPC;
            if (!npc) return false;
            if (!npc.HasEnteredStage || !npc.IsAlive || npc.IsConfused()) return false;

            // Both boosts are applied before any target checks, so they happen even when the
            // method then returns false.
            npc.AccumulateConfidence(LOW_HP_RELAX_ADDITION);
            npc.AccumulateSprintDesire(LOW_HP_RELAX_ADDITION);
            if (!npc.Target) {
                Actor newTarget = npc.LocateTarget();            
                if (newTarget) npc.SwapTarget(newTarget);
                if (!npc.Target) return false;
            }
    
            // In range, a confident NPC faces the target, jumps to its height if it is airborne
            // and attacks. An unconfident one jumps back only if the target is airborne; otherwise
            // it falls through to the sprint check.
            if (npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target))) {    // Spend desire to move forward, and attack
                if (npc.HasRequiredConfidence()) {
                    npc.UpdateSpriteFlip(npc.Target.Position.x - npc.Position.x);
                    if (owner.IsGrounded && !npc.Target.IsGrounded) {
                        npc.ForceJump(npc.Target.GetYOffset());
                    }
                    npc.Attack(true);
                    return true;
                } else {
                    // Jump back to confront
                    if (!npc.Target.IsGrounded) {
                        npc.ChangeState(ActionType.JumpBack);
                        return true;
                    }
                }
            }
            if (!npc.IsInView || npc.HasRequiredSprintBuildup()) { // Player is seemingly out of sight, must move forward
                // && binds tighter than ||, so the NPC sprints when it is off its desired side, or
                // when the gap exceeds MinSprintDistance and the front scan succeeds.
                if (!npc.IsOnDesiredSide(npc.Target, npc.attackSide) || 
                    Mathf.Abs(npc.Target.Position.x - npc.Position.x) > npc.MinSprintDistance && 
                    npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER)) {          
                    npc.ChangeState(ActionType.Sprint);
                    return true;
                }
            }
            return false;
        }
    }
}
