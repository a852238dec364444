/*
 * Picks the grey squirrel boss's next attack each tick: first a special attack, then a beeline
 * toward a special pickup, then a timed ground-slam family, changing state on the first check that
 * passes. The shockwave timer is the shared state. Enter and RollRandomAction re-arm it. Execute
 * counts it down only on ticks where nothing fired and the owner was not waiting, queued for
 * entrance or attack-busy.
 */
using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    public class GlobalState_GreySquirrel : State<ActionType, Actor>
    {
        const float FAR_ENEMY_DISTANCE = 2f;
        const float FAR_ENEMY_SQR_DIST = FAR_ENEMY_DISTANCE * FAR_ENEMY_DISTANCE;
        const float LOW_HP_01 = 0.5f;
        const float SHOCKWAVE_DELAY = 8f;
        const float SUBSEQUENT_SHOCKWAVE_DELAY = 7f;

        /// <summary>
        /// Enter overwrites this at once with the 15 to 16 second reset value.
        /// </summary>
        float shockwaveTimer = SHOCKWAVE_DELAY;

        public GlobalState_GreySquirrel(): base() { }

        public override void Enter(Actor owner)
        {
            ResetGroundSlamTimer();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Returning here also pauses the shockwave countdown below.
            if (owner.IsInState(ActionType.WaitForBattleClear) || owner.IsInState(ActionType.EntranceQueue) || owner.IsAttackBusy)
                return;

            //NOTE - experimenting with randomized shockwave and targetdance behaviour for now
            if (IsReadyForSpecial(owner))
            {
                owner.ChangeState(ActionType.Special);
                return;
            }

            if (IsReadyForBeeline(owner))
            {
                owner.ChangeState(ActionType.SpecialFungiBeeline);
                return;
            }

            if (IsReadyForGroundSlam(owner))
            {
                owner.ChangeState(RollRandomAction(owner));
                return;
            }
            else
            {
                // The timer keeps falling below zero while other conditions block the slam, and
                // only RollRandomAction re-arms it.
                shockwaveTimer -= deltaTime;
            }
        }



        public override void Exit(Actor owner)
        { }

        //NOTE - This is a bit too hardcoded, should iterate this and add percentage variability to exactly which action will occur next.
        private ActionType RollRandomAction(Actor owner)
        {
            ResetGroundSlamTimer();

            // Half health or lower takes this branch before any distance check.
            if (owner.Health01 <= LOW_HP_01)
            {
                // At or below half health: 60% Hammernado, 40% Attack.
                return Random.value > 0.4f ? ActionType.Hammernado : ActionType.Attack;
            }

            var npc = owner as NPC;
            if (npc && npc.Target && npc.IsInView)
            {
                // A target 3 units away gives 9, which passes the 4 threshold; one 1.5 units away
                // gives 2.25 and falls through to GroundSlam.
                var sqrDist = (npc.Target.Position - owner.Position).sqrMagnitude;

                // A visible target at least 2 units away gives 60% GroundSlam_Trail, 40% Attack;
                // otherwise GroundSlam.
                if (sqrDist >= FAR_ENEMY_SQR_DIST)
                {
                    return Random.value > 0.4f ? ActionType.GroundSlam_Trail : ActionType.Attack;
                }
            }

            // Also reached when the owner is not an NPC, has no target or is out of view.
            return ActionType.GroundSlam;
        }

        private void ResetGroundSlamTimer()
        {
            // 8 + 7 + Random.value gives 15 to 16 seconds until the next ground slam check can
            // pass.
            shockwaveTimer = SHOCKWAVE_DELAY + SUBSEQUENT_SHOCKWAVE_DELAY + Random.value;
        }

        private bool IsReadyForSpecial(Actor owner)
        {
            return owner.SpecialPoints >= owner.MaxSpecialPoints && owner.HasEnteredStage && owner.IsInView && !owner.IsAttackBusy && 
                    !owner.IsMoveBusy && !owner.IsInState(ActionType.WaitForBattleClear) && !owner.IsInState(ActionType.Special) 
                    && !owner.IsInState(ActionType.SpecialFungiBeeline);
        }
        /// <summary>
        /// Needs a SpecialPickup to exist in EntityManager, tested through Unity's object-to-bool
        /// conversion, plus every condition of the special check except the full meter.
        /// </summary>
        private bool IsReadyForBeeline(Actor owner)
        {
            // NOTE - having an issue here where we can mistakenly try to find a target after loading in from checkpoint.
            return owner.HasEnteredStage && owner.IsInView && !owner.IsAttackBusy && !owner.IsMoveBusy
                    && !owner.IsInState(ActionType.WaitForBattleClear) && !owner.IsInState(ActionType.Special) && !owner.IsInState(ActionType.SpecialFungiBeeline)  
                    && EntityManager.GetEntity<SpecialPickup>(true);
        }
        private bool IsReadyForGroundSlam(Actor owner)
        {
            return shockwaveTimer <= 0 && owner.HasEnteredStage 
            && !owner.IsAttackBusy && !owner.IsMoveBusy && !owner.IsInState(ActionType.WaitForBattleClear) 
            && !owner.IsInState(ActionType.Special) && !owner.IsInState(ActionType.SpecialFungiBeeline);
        }
    }
}
