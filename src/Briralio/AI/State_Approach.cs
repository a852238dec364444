using UnityEngine;
using Common;


namespace Briralio.AI { 
    /// <summary>
    /// Approach state whose sub-machine first hesitates and then approaches.
    /// </summary>
    public class State_Approach : State<ActionType, Actor> {
        protected StateMachine<ApproachState, Actor> subFSM;
        // This constructor is used by collectables
        public State_Approach() : base() {
        }
        /// <summary>
        /// Only this constructor builds the sub-machine; the parameterless one leaves subFSM null.
        /// </summary>
        public State_Approach(Actor a) : base(){
            SetupSubFSM(a);
        }

        
        private void SetupSubFSM(Actor a) {
            subFSM = new StateMachine<ApproachState, Actor>(a);
            subFSM.AddState(ApproachState.Hesitate, new Approach_Hesitate());
            subFSM.AddState(ApproachState.Approach, new Approach_Go());
            subFSM.SetDefaultState(ApproachState.Hesitate);
        }

        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            // Each entry starts again from Hesitate.
            subFSM.RevertToDefaultState();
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
    }
}
