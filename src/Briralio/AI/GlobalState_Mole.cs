/*
 * Counts down a timer for the mole boss and switches it to ThrowPickup once the timer has expired
 * and the mole is able and willing to throw. Each throw re-arms the timer to 11 to 12 seconds.
 * Enter does not reset it, so the first throw waits for the 6 second initial value.
 */
using Common;
using UnityEngine;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    // NOTE - Boss global state shares a lot of functionality, should make a base and override.
    public class GlobalState_Mole: State<ActionType, Actor>
    {
        const float SHOCKWAVE_DELAY = 6f;
        const float SUBSEQUENT_SHOCKWAVE_DELAY = 5f;

        float pickupTossTimer = SHOCKWAVE_DELAY;

        public GlobalState_Mole() : base() { }

        public override void Enter(Actor owner)
        {

        }

        public override void Execute(Actor owner, float deltaTime)
        {
            var npc = owner as Mole;
            // A non-Mole owner returns here without ticking the timer.
            if (!npc)
                return;

            if (IsReadyForPickupToss(npc))
            {
                ResetTimer();
                owner.ChangeState(ActionType.ThrowPickup);
                return;
            }
            else
            {
                // Keeps counting below zero while ShouldThrowPickups or the busy checks hold the
                // throw back.
                pickupTossTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
        }

        private void ResetTimer()
        {
            pickupTossTimer = SHOCKWAVE_DELAY + SUBSEQUENT_SHOCKWAVE_DELAY + Random.value;
        }

        private bool IsReadyForPickupToss(Mole owner)
        {
            return pickupTossTimer <= 0 && owner.ShouldThrowPickups() && owner.HasEnteredStage && owner.IsInView
            && !owner.IsAttackBusy && !owner.IsMoveBusy && !owner.IsInState(ActionType.WaitForBattleClear)
            && !owner.IsInState(ActionType.Special) && !owner.IsInState(ActionType.SpecialFungiBeeline);
        }
    }
}
