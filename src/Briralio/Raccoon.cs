/*
 * Configures an NPC's FSM with a cautious approach that uses a one-third avoid chance and a short
 * hesitate, a Pursue state limited by MAX_PURSUE_DURATION, a raccoon-specific dodge with counter
 * chance 1, boss-style knockdown, and a ground-pound jump.
 */
using UnityEngine;

namespace Briralio
{
    public class Raccoon : NPC
    {
        float avoidTimer;

        const float HESITATE_DURATION = .1f;
        const float COUNTER_CHANCE_01 = 1f;

        const float MAX_PURSUE_DURATION = .8f;

        /// <summary>
        /// Passed to State_CautiousApproach alongside HESITATE_DURATION.
        /// </summary>
        const float AVOID_CHANCE_01 = 1f / 3f;

        const float MIN_AVOID_TIME = .25f;
        const float MAX_AVOID_TIME = 1f;

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
            FSM.AddState(ActionType.Approach, new AI.State_CautiousApproach(this, AVOID_CHANCE_01, HESITATE_DURATION));

            FSM.AddState(ActionType.Avoid, new AI.State_Avoid(MIN_AVOID_TIME, MAX_AVOID_TIME));

            FSM.AddState(ActionType.KnockedDown, new AI.State_BossKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_Pursue(MAX_PURSUE_DURATION));

            FSM.AddState(ActionType.Jump, new AI.State_GroundPoundJump());
            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());

            FSM.AddState(ActionType.JumpBack, new AI.State_RaccoonDodge(1f, COUNTER_CHANCE_01, 1f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));
            
            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(HESITATE_DURATION));
        }
    }
}
