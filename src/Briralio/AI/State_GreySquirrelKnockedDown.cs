using UnityEngine;
using Common;
using Briralio;


namespace Briralio.AI { 
    /// <summary>
    /// Grey squirrel knockdown: the getup can trigger a Hammernado special, followed by a Hesitate
    /// of 0.65 s.
    /// </summary>
    public class State_GreySquirrelKnockedDown : State_KnockedDown {
        /// <summary>
        /// Constructor. This consists of 4 sub-states: Supine, Getup, Dying, and Hesitate.
        /// </summary>
        public State_GreySquirrelKnockedDown(Actor a) : base() {
            subFSM = new StateMachine<KnockDownState, Actor>(a);
            InitSubFSM();
        }

        private void InitSubFSM() {
            subFSM.AddState(KnockDownState.Supine, new NPCKnockDown_Supine());
            subFSM.AddState(KnockDownState.Getup, new NPCKnockDown_AngryGetup());
            subFSM.AddState(KnockDownState.Dying, new KnockDown_Dying());
            subFSM.AddState(KnockDownState.Hesitate, new Knockdown_Hesitate(.65f));
        }
        
        public override void Exit(Actor owner) {
            base.Exit(owner);
            // Clears the Hammernado flag set in NPCKnockDown_AngryGetup, after the sub-machine has
            // been deactivated.
            owner.FireOnHammernadoEvent(false); // Send OnHammernado event. This is called when entering was executed. Call this AFTER SuperSpecials State
        }
    }

    /// <summary>
    /// Getup variant that uses a Hammernado special when confidence is full, otherwise hops or
    /// sprints.
    /// </summary>
    class NPCKnockDown_AngryGetup : KnockDown_Getup{
        private float defenseTimer;
        private const float LOW_HP_RELAX_ADDITION = .25f;
        // Ground-pound defense
        private const float SUPINE_GROUNDPOUND_RANGE = .5f;

        private const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;
        // Constructor
        public NPCKnockDown_AngryGetup() : base() {
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            base.Enter(owner);
            // The defense window is up to 0.25 s, scaled by missing health: at 20% health it is
            // 0.2 s.
            defenseTimer = LOW_HP_RELAX_ADDITION * (1f - owner.Health01);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            if (defenseTimer > 0f) {
                defenseTimer -= deltaTime;
            } else if (IsGroundPoundDefenseValid(owner)) {
                // Escapes an airborne target with Jump, unlike the other getups, which use
                // JumpBack.
                owner.ChangeState(ActionType.Jump);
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

        /// <summary>
        /// True when an airborne target is within 0.5 units.
        /// </summary>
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
            if (!npc.HasEnteredStage || npc.IsConfused()) return false;


            // LOW_HP_RELAX_ADDITION doubles here as the 0.25 confidence and sprint-desire gain per
            // getup.
            npc.AccumulateConfidence(LOW_HP_RELAX_ADDITION);
            npc.AccumulateSprintDesire(LOW_HP_RELAX_ADDITION);
            if (!npc.Target) {
                Actor newTarget = npc.LocateTarget();
                if (newTarget) npc.SwapTarget(newTarget);
                if (!npc.Target) return false;
            }
            
             if (npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target))) {    // Spend desire to move forward, and attack
                    // Only use Super if our confidence is maxed out.
                    if (npc.HasRequiredConfidence()) {
                        npc.UpdateSpriteFlip(npc.Target.Position.x - npc.Position.x);
                        if (owner.IsGrounded && !npc.Target.IsGrounded) {
                            npc.ForceJump(npc.Target.GetYOffset());
                        }
                        // Order matters: sound, then the Hammernado event, then the area damage,
                        // then Hesitate within this sub-machine, so the outer state stays
                        // KnockedDown.
                        ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Swing, owner.Position, 1f, .8f);
                        owner.FireOnHammernadoEvent(true); // Send OnHammernado event. This is called when entering Super state 
                        owner.DamageSphere(owner.AttackPower);
                        // The move to Hesitate also makes the actor vulnerable again, through
                        // State_KnockedDown.IsVulnerable.
                        fsm.ChangeState(KnockDownState.Hesitate);
                        return true;
                    } else {
                        // Hop if the target is not grounded, since the target might be near
                        if (!npc.Target.IsGrounded) {
                            // Without full confidence, an airborne target in range is met with a
                            // jump; a grounded one falls through to the sprint check.
                            npc.ChangeState(ActionType.Jump);
                            return true;
                        }
                    } 
                }
            // Reached when the target is out of range, or in range but grounded without full
            // confidence.
            if (!npc.IsInView || npc.HasRequiredSprintBuildup()) { // Player is seemingly out of sight, must move forward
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
