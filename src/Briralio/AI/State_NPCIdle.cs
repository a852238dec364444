using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    /// <summary>
    /// Default enemy idle: laughs while the target is invulnerable, otherwise approaches.
    /// </summary>
    public class State_NPCIdle : State_Idle
    {
        public State_NPCIdle() : base()
        {

        }

        public override void Enter(Actor owner)
        {
            base.Enter(owner);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Set base movement input to idle.
            owner.UpdateDesiredMoveDirection(Vector2.zero);

            // Check for confused input.
            if (owner.IsAlive && owner.IsConfused())
            {
                // Confusion takes priority over everything else, but only while alive.
                owner.ChangeState(ActionType.Confused);
                return;
            }

            var npc = owner as NPC;
            if (!npc)
            {
                return;
            }

            // With no target the NPC stays idle; it does not search for one here.
            if (!npc.Target)
            {
                return;
            }

            // Enemy checks if Target is in an attack or non-attackable state.
            if (npc.Target && !npc.Target.IsInVulnerableState())
            {
                npc.ChangeState(ActionType.Laugh);
                return;
            }
            else
            {
                UniqueIdleLogic(npc, deltaTime);
            }
        }

        public override void Exit(Actor owner)
        { }


        //NOTE - i can probably do this more intelligently!
        protected virtual void UniqueIdleLogic(NPC npc, float deltaTime)
        {
            // Randomness is rerolled before the relative position is taken, so each approach aims
            // at a fresh offset.
            npc.RerollRandomnessVector();
            npc.AcquireTargetRelativePosition();
            npc.ChangeState(ActionType.Approach);
            //NOTE - for now, just approach. Should add some randomness and more rules here however.
        }
    }
}
