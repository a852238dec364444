using UnityEngine;
using Common;


namespace Briralio.AI { 
    /// <summary>
    /// Holds an actor in place until its entrance type stops being WaitForBattleClear, then hands
    /// it to Idle.
    /// </summary>
    public class State_WaitForBattleClear : State<ActionType, Actor> {
        // Constructor
        private bool shouldMoveToBG;
        private bool shouldLookAtTarget;
        public State_WaitForBattleClear(bool shouldLookAtTarget = true, bool shouldMoveToBG = false) {
            this.shouldLookAtTarget = shouldLookAtTarget;
            this.shouldMoveToBG = shouldMoveToBG;
        }
        /// <summary>
        /// Called when the fsm enters this state.
        /// </summary>
        public override void Enter(Actor owner) {
            // The sorting layer is changed only when requested, and Exit restores it only under
            // the same flag, so the two must stay paired.
            if (shouldMoveToBG)
            {
                // Changing the render layer of the NPC.
                owner.m_Avatar.SetSortingLayerName("Background/Landscape", short.MaxValue);
            }

            owner.m_Avatar.enabled = true;
            owner.FireOnWaitingEvent(true);
        }
    
        /// <summary>
        /// Called every frame within this state.
        /// </summary>
        public override void Execute(Actor owner, float deltaTime) {
            // The entrance type is checked every tick, so clearing it from outside is what
            // releases the actor.
            if (owner.m_EntranceType != EnterStageType.WaitForBattleClear) {
                owner.ChangeState(ActionType.Idle);
                return;
            }

            // Re-fired every tick so listeners that subscribe late still see the waiting flag.
            owner.FireOnWaitingEvent(true);

            NPC npc = owner as NPC;
            if (npc && shouldLookAtTarget) {
                npc.FaceTarget();
            }
        }
    
        /// <summary>
        /// Called when the fsm leaves this state.
        /// </summary>
        public override void Exit(Actor owner) {
            if (shouldMoveToBG)
            {
                // On Exit of WaitForBattleClear, NPC movement needs to be reset to default layer
                owner.m_Avatar.ResetSortingLayerID();
            }

            // Exit resets the default to Idle before clearing the waiting flag, so listeners
            // reacting to the false event see the reset default.
            owner.SetDefaultState(ActionType.Idle); // it is cautionary set-up measure. the entering script will immediately set the actual state.
            owner.FireOnWaitingEvent(false);
        }

        /// <summary>
        /// True if the state lets the NPC to be attacked.
        /// </summary>
        public override bool IsVulnerable { 
            get {
                // GreySquirrel instances cannot be hit while waiting; every other owner can, as
                // long as an owner exists.
                return GetOwner() != null && !(GetOwner() is GreySquirrel);
            }
        }

        
        /// <summary>
        /// True if the state lets an NPC to be attacked by super specials. True by default.
        /// </summary>
        public override bool IsVulnerableToSpecials {
            get {
                return GetOwner() != null && !(GetOwner() is GreySquirrel);
            }
        }
    }
}
