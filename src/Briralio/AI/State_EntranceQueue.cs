/*
 * Waits while the actor's entrance type is None. On the first tick with any other type, it
 * switches the actor into the matching entrance action, so that value decides how the actor comes
 * on stage. The actor is immune to attacks and specials while it waits here.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
	public class State_EntranceQueue : State<ActionType, Actor>
	{
		public State_EntranceQueue()
		{
		}

		public override void Enter(Actor owner)
		{
		}

        public override void Execute(Actor owner, float deltaTime)
        {
            // With None there is no transition, and the actor leaves this state only once
            // m_EntranceType holds another value.
            if (owner.m_EntranceType == EnterStageType.None)
                return;

            switch (owner.m_EntranceType)
            {
                case EnterStageType.BackgroundJumpIn:
                    owner.ChangeState(ActionType.BackgroundJumpIn);
                    break;
                case EnterStageType.ForegroundJumpIn:
                    owner.ChangeState(ActionType.ForegroundJumpIn);
                    break;
                case EnterStageType.DropIn:
                    owner.ChangeState(ActionType.DropIn);
                    break;
                case EnterStageType.FadeIn:
                    owner.ChangeState(ActionType.FadeIn);
                    break;
                case EnterStageType.BurrowIn:
                    owner.ChangeState(ActionType.BurrowIn);
                    break;
                case EnterStageType.SprintIn:
                    owner.ChangeState(ActionType.SprintIn);
                    break;
                // SmokePoof is the only case whose action name differs from its entrance name: it
                // maps to SmokePoofEnter rather than to an action of the same name.
                case EnterStageType.SmokePoof:
                    owner.ChangeState(ActionType.SmokePoofEnter);
                    break;
                case EnterStageType.SpringForth:
                    owner.ChangeState(ActionType.SpringForth);
                    break;
                case EnterStageType.WaitForBattleClear:
                    owner.ChangeState(ActionType.WaitForBattleClear);
                    break;
                case EnterStageType.WaitForCamera:
                    owner.ChangeState(ActionType.WaitForCamera);
                    break;
                case EnterStageType.WaitForProximity:
                    owner.ChangeState(ActionType.WaitForProximity);
                    break;
                // Any entrance type value without its own case, apart from None, falls back to the
                // Appear action.
                default:
                    owner.ChangeState(ActionType.Appear);
                    break;
            }
        }

        public override void Exit(Actor owner)
        {
        }

        public override bool IsVulnerable => false;

        public override bool IsVulnerableToSpecials => false;
	}
}
