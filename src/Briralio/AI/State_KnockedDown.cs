using UnityEngine;
using Common;


namespace Briralio.AI { 
    /// <summary>
    /// Outer knockdown state that runs a sub-machine starting in Supine; while it is active the
    /// owner cannot move or attack.
    /// </summary>
    public class State_KnockedDown : State<ActionType, Actor> {
        protected StateMachine<KnockDownState, Actor> subFSM;
        // Constructor. This consists of 3 sub-states: Supine, Getup, and Dying.
        // This constructor is used for Player
        public State_KnockedDown() {
        }
        /// <summary>
        /// Builds the basic Supine, Getup and Dying sub-states; subclasses use the parameterless
        /// constructor and fill subFSM themselves.
        /// </summary>
        public State_KnockedDown(Actor a) {
            subFSM = new StateMachine<KnockDownState, Actor>(a);
            InitSubFSM();
        }

        private void InitSubFSM() {
            subFSM.AddState(KnockDownState.Supine, new KnockDown_Supine());
            subFSM.AddState(KnockDownState.Getup, new KnockDown_Getup());
            subFSM.AddState(KnockDownState.Dying, new KnockDown_Dying());
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            // Always restarts at Supine, so being knocked down again mid-getup begins a fresh
            // fall.
            subFSM.ChangeState(KnockDownState.Supine);
            subFSM.Activate();
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            subFSM.m_Update(deltaTime);
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            subFSM.Deactivate();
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
        /// Whether rolling is blocked comes from the active sub-state.
        /// </summary>
        public override bool IsRollBusy {
            get {
                return subFSM.GetCurrentState().IsRollBusy;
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

        /// <summary>
        /// True if the state lets the NPC to be attacked.
        /// </summary>
        public override bool IsVulnerable { 
            get {
                // Normal attacks only land during Hesitate; Supine, Getup and Dying are immune.
                return subFSM.IsInState(KnockDownState.Hesitate);
            }
        }
        
        /// <summary>
        /// True if the state lets an NPC to be attacked by super specials. True by default.
        /// </summary>
        public override bool IsVulnerableToSpecials {
            get {
                // Specials hit in every sub-state except Dying.
                return !subFSM.IsInState(KnockDownState.Dying);
            }
        }
    }
}
