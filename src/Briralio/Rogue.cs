/*
 * Configures an NPC's FSM with a rogue-specific approach and a Circle state. Its dodge uses
 * BASE_REACTION_TIME scaled by difficultyTier, so the first dodge argument grows linearly with
 * tier.
 */
using UnityEngine;

namespace Briralio
{
    public class Rogue : NPC
    {
        const float RAYCAST_DIST = .1f;

        const float BASE_CIRCLE_TIME = 2f;

        float circleTimer;

        int circleDirection = 1;

        /// <summary>
        /// Fixed buffer that holds up to ten raycast results.
        /// </summary>
        RaycastHit2D[] hits = new RaycastHit2D[10];

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
            FSM.AddState(ActionType.Approach, new AI.State_RogueApproach(this));

            FSM.AddState(ActionType.KnockedDown, new AI.State_NPCKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_Pursue());

            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());

            FSM.AddState(ActionType.JumpBack, new AI.State_NPCDodge(BASE_REACTION_TIME * difficultyTier, 1f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(0.45000002f));

            FSM.AddState(ActionType.Circle, new AI.State_Circle());
        }
    }
}
