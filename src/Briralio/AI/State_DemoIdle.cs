using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    /// <summary>
    /// Idle for the demo player: it attacks or approaches targets, or walks right toward the exit
    /// when none remain.
    /// </summary>
    public class State_DemoIdle : State_Idle
    {
        private const float EXIT_STAGE_Y_ADJUST = 1.25f;

        public State_DemoIdle() : base()
        {

        }

        public override void Enter(Actor owner)
        {
            base.Enter(owner);
            var npc = owner as DemoPlayer;
            if (!npc)
                return;

            npc.LocateTarget();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Set base movement input to idle.
            owner.UpdateDesiredMoveDirection(Vector2.zero);

            // Check for confused input.
            if (owner.IsAlive && owner.IsConfused())
            {
                owner.ChangeState(ActionType.Confused);
                return;
            }

            var npc = owner as DemoPlayer;
            if (!npc)
            {
                return;
            }

            // There isnt a target at the moment. Move towards the exit doors (NOTE - extremely specific to the demo scene's layout)
            if (!npc.Target)
            {
                // Moves vertically toward a line EXIT_STAGE_Y_ADJUST below the camera centre, with
                // strength proportional to the offset.
                var yAdjust = GameCamera.Position.y - EXIT_STAGE_Y_ADJUST - owner.Position.y;
                var dir = Vector2.right + Vector2.up * yAdjust;
                owner.UpdateDesiredMoveDirection(dir);
                owner.UpdateSpriteFlip(dir.x);

                // Reaching 95% of the viewport width counts as arriving at the exit.
                if (GameCamera.m_Camera.WorldToViewportPoint(npc.Position3D).x >= 0.95f)
                {
                    npc.ChangeState(ActionType.Hesitate);
                }
            }
            // Check if target is no longer there.
            //NOTE - can cause fast transitions when there are no valid enemies in the middle of the screen.
            else if (npc.Target && !npc.Target.IsInVulnerableState())
            {
                // An invulnerable target is replaced; the demo player does not wait for it.
                npc.LocateTarget();
            }
            else
            {
                UniqueIdleLogic(npc, deltaTime);
            }
        }

        public override void Exit(Actor owner)
        { }


        //NOTE - i can probably do this more intelligently!
        protected virtual void UniqueIdleLogic(DemoPlayer npc, float deltaTime)
        {
            // Heftable held, attack.
            if (npc.m_Heftable)
            {
                // Attack while holding a heftable, then still fall through to approach.
                npc.Attack();
            }
            // Clear environmental issues.
            else if (Random.value > 0.5f && npc.BackScan(out var props))
            {
                npc.PowerAttack();
                return;
            }

            npc.RerollRandomnessVector();
            npc.AcquireTargetRelativePosition();
            npc.ChangeState(ActionType.Approach);
        }
    }
}
