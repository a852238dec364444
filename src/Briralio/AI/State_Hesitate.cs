/*
 * Pauses an actor for a set time: it stops the actor's desired movement and blocks attacks and
 * movement. Afterwards it returns the actor to its default state and clears its last attack data.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Hesitate : State<ActionType, Actor>
    {
        const float MIN_ATTACK_DURATION = 0.15f;
        const float COOLDOWN = 0.45000002f; // Short enough to adjust back into combat, but enough to feel impactful

        float duration;
        float attackTimer;

        /// <summary>
        /// Duration defaults to COOLDOWN; a zero or negative value reverts on the first tick.
        /// </summary>
        public State_Hesitate (float duration = COOLDOWN)
        {
            this.duration = duration;
        }

        public override void Enter (Actor owner)
        {
            owner.UpdateDesiredMoveDirection (Vector2.zero);
            attackTimer = duration;
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            if (attackTimer <= 0)
            {
                owner.RevertToDefaultState ();
                return;
            }

            attackTimer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {
            owner.GetLastAttackData ().Clear ();
        }

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
    }
}
