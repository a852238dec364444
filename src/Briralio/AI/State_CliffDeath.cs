/*
 * Keeps an actor thrown off a cliff busy and immune to attacks and specials for two seconds, with
 * its slammed event raised, and then calls Death on it. Exit clears the slammed flag again.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// A state for Actors thrown off the cliff
    /// </summary>
	public class State_CliffDeath : State<ActionType, Actor>
	{
        private float timer;

        private const float CLIFF_DELAY = 2f;

        public State_CliffDeath()
        {
        }

        public override void Enter(Actor owner)
        {
            timer = CLIFF_DELAY; //allow the Actor to flash a little bit before disappearing
            owner.FireDeathGroanEvent();
            owner.FireOnSlammedEvent(true);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // The timer is never reset, so Death is called again on every later tick for as long
            // as the actor stays in this state.
            if(timer <= 0)
            {
                owner.Death();
            }
            else
            {
                timer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            owner.FireOnSlammedEvent(false);
        }

        public override bool IsAttackBusy => true;

        public override bool IsMoveBusy => true;

        public override bool IsVulnerable => false;

        public override bool IsVulnerableToSpecials => false;
	}
}
