/*
 * Gives an actor a second of invulnerability while flickering its avatar every 0.1 seconds. If the
 * actor's last hit was a cliff, it goes straight to finding a valid position instead.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Revive : State<ActionType, Actor>
    {       
        const float REVIVE_INVINCIBLE_TIME = 1.0f;
        float stunnedTimer;
        float attackTimer;

        public State_Revive () 
        {}

        public override void Enter (Actor owner)
        {
            // The redirect happens inside Enter, so the revive event and timers are skipped
            // entirely.
            if (owner.lastHitCliff)
            {
                owner.ChangeState (ActionType.FindValidPosition);
                return;
            }

            owner.FireOnReviveEvent ();
            attackTimer = 0.1f;
            stunnedTimer = REVIVE_INVINCIBLE_TIME;
        }

        public override void Execute (Actor owner, float deltaTime)
        {
           if (attackTimer <= 0)
            {
                owner.m_Avatar.enabled = !owner.m_Avatar.enabled;  // Flickering effect
                attackTimer = 0.1f;
            }

            // Revert from state
            if (stunnedTimer <= 0)
            {
                // Visibility is forced back on so the avatar does not stay hidden when the final
                // toggle turned it off.
                owner.m_Avatar.enabled = true;
                owner.RevertToDefaultState ();
            }

            stunnedTimer -= deltaTime;
            attackTimer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {}

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return false; } }
        public override bool IsVulnerable { get { return false; } }
        public override bool IsVulnerableToSpecials { get { return false; } }
    }
}
