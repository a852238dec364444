/*
 * Plays a laugh for at least half a second and resets an NPC owner's confidence on entry. It
 * returns to the default state once the target is gone or vulnerable again, and it reports attack-
 * and move-busy throughout.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_Laugh : Common.State<ActionType, Actor>
    {
        private float laughTimer;

        private const float MIN_LAUGH_DURATION = 0.5f;

        public State_Laugh()
        {
        }

        public override void Enter(Actor owner)
        {
            laughTimer = MIN_LAUGH_DURATION;

            owner.FireOnLaughingEvent(true);

            if (owner is NPC)
            {
                (owner as NPC).ResetConfidence();
            }
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (!npc)
            {
                return;
            }

            // Once the minimum time has passed, the laugh continues only while a target exists and
            // is not in a vulnerable state.
            if (laughTimer <= 0f && (!npc.Target || npc.Target.IsInVulnerableState()))
            {
                owner.RevertToDefaultState();
                return;
            }

            laughTimer -= deltaTime;
        }

        public override void Exit(Actor owner)
        {
            owner.FireOnLaughingEvent(false);
        }

        public override bool IsAttackBusy => true;

        public override bool IsMoveBusy => true;
    }
}
