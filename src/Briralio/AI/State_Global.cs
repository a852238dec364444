/*
 * An empty state: Enter, Execute and Exit do nothing, so being in it has no effect on the actor.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Global : State<ActionType, Actor>
    {
        public State_Global()
        {

        }

        public override void Enter(Actor owner)
        {

        }

        public override void Execute(Actor owner, float deltaTime)
        {
        }

        public override void Exit(Actor owner)
        {
        }
    }

}
