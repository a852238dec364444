using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI { 
    /// <summary>
    /// Boss knockdown: same sub-states as other NPCs, with a faster counter-attack on getting up
    /// and a Hesitate sub-state.
    /// </summary>
    public class State_BossKnockedDown : State_KnockedDown {
        public State_BossKnockedDown(Actor a) : base() {
            subFSM = new StateMachine<KnockDownState, Actor>(a);
            InitSubFSM();
        }

        private void InitSubFSM() {
            subFSM.AddState(KnockDownState.Supine, new NPCKnockDown_Supine());
            subFSM.AddState(KnockDownState.Getup, new NPCKnockDown_BossGetup());
            subFSM.AddState(KnockDownState.Dying, new KnockDown_Dying());
            // Hesitate here lasts 0.65 s instead of the default.
            subFSM.AddState(KnockDownState.Hesitate, new Knockdown_Hesitate(.65f));
        }
        
        public override void Exit(Actor owner) {
            // The Hammernado event is turned off only after the base exit has deactivated the
            // sub-machine.
            base.Exit(owner);
            owner.FireOnHammernadoEvent(false); // Send OnHammernado event. This is called when entering was executed. Call this AFTER SuperSpecials State
        }
    }

    /// <summary>
    /// The boss will have faster attack speed once he breaks out of the knockdown state.
    /// </summary>
    class NPCKnockDown_BossGetup : KnockDown_Getup {
        /// <summary>
        /// Getup variant that counter-attacks at 2.5 times attack speed, or sprints, once the getup
        /// delay ends.
        /// </summary>
        private float defenseTimer;
        private const float GETUP_TIME = .3f;
        private const float GETUP_ATTACK_SPEED_MULTIPLIER = 2.5f;
        private const float LOW_HP_RELAX_ADDITION = .15f;
        // Ground-pound defense
        private const float SUPINE_GROUNDPOUND_RANGE = .5f;

        private const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;
        public NPCKnockDown_BossGetup() : base() {
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            owner.ClearMoveVector();
            // Getup takes between 0.3 and 0.6 s.
            getupTimer = GETUP_TIME + Random.value * GETUP_TIME;
            owner.FireOnGetUpEvent();
            // The defense window grows as health drops: at 40% health it is 0.15 * 0.6 = 0.09 s.
            defenseTimer = LOW_HP_RELAX_ADDITION * (1f - owner.Health01);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            // During the defense window the ground-pound check is skipped; after it, the check
            // runs every tick and takes priority over finishing the getup.
            if (defenseTimer > 0f) {
                defenseTimer -= deltaTime;
            } else if (IsGroundPoundDefenseValid(owner)) {
                owner.ChangeState(ActionType.JumpBack);
                return;
            }
            
            if (getupTimer <= 0f) {
                if (!InterruptTransition(owner)) {
                    // Falls back to the default state only when no attack or sprint was started.
                    owner.RevertToDefaultState(false);
                }
            } else {
                getupTimer -= deltaTime;
            }
        }

        /// <summary>
        /// True when an airborne target is within 0.5 units, prompting a JumpBack to avoid a ground
        /// pound.
        /// </summary>
        private bool IsGroundPoundDefenseValid(Actor owner) {
            // NOTE: Porcupine must not land on the ground since she'll be stuck on Ground State
            // and will not make her distance
            if (owner is Porcupine) return false;

            NPC npcOwner = owner as NPC;
            if (npcOwner && !npcOwner.Target) {
                // The located target is not assigned here; the check below still uses whatever
                // Target holds.
                npcOwner.LocateTarget();
            }
            return npcOwner && npcOwner.IsAlive && !npcOwner.IsConfused() && npcOwner.Target && !npcOwner.Target.IsGrounded && npcOwner.Target.IsNear(owner, SUPINE_GROUNDPOUND_RANGE);
        }


        /// <summary>
        /// Picks a follow-up after getting up: attack if in range, sprint if the target is far or
        /// out of view; returns false to let the caller revert.
        /// </summary>
        private bool InterruptTransition(Actor owner) {
            NPC npc = owner as NPC;
            if (!npc) return false;
            if (!npc.HasEnteredStage || npc.IsConfused()) return false;

            // Confidence and sprint desire build on every getup attempt, even when no action
            // follows.
            npc.AccumulateConfidence(.25f);
            npc.AccumulateSprintDesire(.25f);
            if (!npc.Target) {
                Actor newTarget = npc.LocateTarget();            
                if (newTarget) npc.SwapTarget(newTarget);
                if (!npc.Target) return false;
            }
    
            if (npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target))) {    // Spend desire to move forward, and attack
                npc.UpdateSpriteFlip(npc.Target.Position.x - npc.Position.x);
                // A grounded NPC jumps to the target's height so the counter-attack can reach an
                // airborne target.
                if (owner.IsGrounded && !npc.Target.IsGrounded) {
                    npc.ForceJump(npc.Target.GetYOffset());
                }
                npc.Attack(true, GETUP_ATTACK_SPEED_MULTIPLIER);
                return true;
            } else if (!npc.IsInView || npc.HasRequiredSprintBuildup()) { // Player is seemingly out of sight, must move forward
                // Sprints when the NPC is on the wrong side of the target, or when the target is
                // farther than MinSprintDistance and the front scan finds it; && binds tighter
                // than ||.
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
