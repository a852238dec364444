/*
 * Lifts a heftable: it fires the heft event, keeps the owner busy for HEFT_DURATION, and then
 * returns the owner to its default state.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_PickupHeftable : State<ActionType, Actor>
    {
        const float HEFT_DURATION = 0.4f;
        float timer;

        public State_PickupHeftable () { }

        public override void Enter (Actor owner)
        {
            timer = HEFT_DURATION;
            owner.FireOnHeftEvent ();
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            if (timer <= 0)
            {
                owner.RevertToDefaultState ();
                return;
            }

            timer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {
            // Ownership passes only if the full duration ran out and nobody else holds the object;
            // an interrupted pickup leaves it unheld by this owner.
            if (owner.m_Heftable && owner.m_Heftable.m_Hefter == null && timer <= 0)
                owner.m_Heftable.SetHefter (owner);
        }

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
    }
}
