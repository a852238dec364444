using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// NPC sprint toward a target. It hands off to Lunge when something is in front, and gives up
    /// after the failsafe time.
    /// </summary>
    public class State_Sprint : State<ActionType, Actor>
    {       
        const float FAILSAFE_DURATION = 2.5f; // Prevent getting stuck in this state
        protected const float LUNGE_SCAN_DIST_MULTIPLIER = 1.5f;
        float failsafeTimer;

        public State_Sprint () { }

        public override void Enter (Actor owner)
        {
            failsafeTimer = FAILSAFE_DURATION;
            NPC npc = owner as NPC;
            // For non-NPCs only the failsafe timer is set, and Execute does nothing for them.
            if (!npc)
                return;

            // Target closest enemy, if we haven't got one yet
            if (npc.ShouldPollForATarget ())
            {
                npc.LocateTarget ();

                if (npc.Target)
                    npc.UpdateTargetLookSide (Mathf.RoundToInt(Mathf.Sign(npc.Target.Position.x - npc.Position.x)));
                else
                    npc.UpdateTargetLookSide (Mathf.RoundToInt(Mathf.Sign(GameCamera.Position.x - npc.Position.x)));
            }

            npc.UpdateSprintState (true);
            npc.ResetConfidence ();
        }

        public override void Execute (Actor owner, float deltaTime) 
        {         
            NPC npc = owner as NPC;
            if (!npc)
                return;

            // Leaves the sprint when the target is gone or the NPC became attack-busy.
            if (!npc.Target || npc.IsAttackBusy)
            {
                npc.RevertToDefaultState ();
                return;
            }

            // The run direction is purely horizontal.
            Vector2 dir = Vector2.right * npc.targetLookSide;
            npc.UpdateDesiredMoveDirection (dir);
            npc.UpdateSpriteFlip (npc.targetLookSide);

            // Condition for going through enemy to arrive at free space, back off and try again
            if (npc.IsOnDesiredSide (npc.Target, npc.targetLookSide))
            {
                npc.RevertToDefaultState ();
                return;
            }

            // Check if there's someone in front of you
            if (npc.FrontScanTarget (out npc.damageInfo.hit, LUNGE_SCAN_DIST_MULTIPLIER))
            {
                npc.ChangeState (ActionType.Lunge);
                return;
            }
            
            if (failsafeTimer <= 0)
            {
                // Perhaps we can't get there for some reason, give up
                npc.RevertToDefaultState ();
            }
            else
                failsafeTimer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {
            // The sprint flag and desired direction are cleared however the state is left.
            owner.UpdateSprintState (false);
            owner.UpdateDesiredMoveDirection (Vector2.zero);
        }
    }
}
