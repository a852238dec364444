/*
 * Last phase of a special: it waits until no special is active, raises the begin event with the
 * owner's special points, and then holds for at least MIN_DURATION before it asks the owner to
 * return to its previous state. The points are spent and the end event is queued when the phase
 * exits.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    #region Scored State
    class Special_Damage : State<SpecialState, Actor>
    {
        const float MIN_DURATION = 0.5f;
        bool isInSpecial;
        float timer;

        public override void Enter (Actor owner)
        {
            isInSpecial = false;
            timer = MIN_DURATION;
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            owner.UpdateJumpVelocity (0);
            // While any special is still active this phase only waits, and its timer does not run.
            if (SpecialsManager.HasActiveSpecial)
                return;

            if (!isInSpecial)
            {
                EventManager.RaiseGlobalEvent (new SpecialBeginEvent (this, owner, owner.SpecialPoints, 0));
                isInSpecial = true;
            }
            else if (timer <= 0 && !SpecialsManager.HasActiveSpecial)
            {
                owner.RevertToPreviousState ();
                return;
            }
            else
            {
                timer -= deltaTime;
            }
        }

        public override void Exit (Actor owner)
        {
            owner.DepleteSpecialPoints ();
            EventManager.QueueGlobalEvent (new SpecialEndEvent (this, 0));
        }
    }
    #endregion
}
