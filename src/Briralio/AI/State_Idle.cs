/*
 * Resting state that registers itself as the owner's default. For players and NPCs only, it
 * switches to knocked down once the owner is no longer alive.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Idle : State<ActionType, Actor>
    {
        public State_Idle () { }

        public override void Enter (Actor owner)
        {
            owner.SetDefaultState (ActionType.Idle);
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            if (owner.IsPlayer || owner is NPC)
            {
                if (!owner.IsAlive)
                    fsm.ChangeState (ActionType.KnockedDown);
            }
        }

        public override void Exit (Actor owner)
        {}
    }
}
