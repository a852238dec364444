/*
 * Uses the empty base constructor, then builds its own sub-machine with the NPC Supine and Getup
 * states plus the shared Dying state. No Hesitate state is added.
 */
using UnityEngine;
using Common;
using Briralio;

namespace Briralio.AI { 
    public class State_NPCKnockedDown : State_KnockedDown {
        public State_NPCKnockedDown(Actor a) : base() {
            subFSM = new StateMachine<KnockDownState, Actor>(a);
            InitSubFSM();
        }

        private void InitSubFSM() {
            subFSM.AddState(KnockDownState.Supine, new NPCKnockDown_Supine());
            subFSM.AddState(KnockDownState.Getup, new NPCKnockDown_Getup());
            subFSM.AddState(KnockDownState.Dying, new KnockDown_Dying());
        }
    }
}
