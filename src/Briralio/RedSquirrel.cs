/*
 * Configures a shield-bearing NPC. It registers standard NPC states plus Block. A lunge lands only
 * from behind or while the squirrel is confused, stunned, lunging or sprinting. Otherwise it
 * enters Block and plays a spike-style effect and a shield sound, without the counter damage
 * GreySquirrel deals.
 */
using UnityEngine;

namespace Briralio
{
    public class RedSquirrel : NPC
    {
        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
            FSM.AddState(ActionType.Approach, new AI.State_Approach(this));

            FSM.AddState(ActionType.KnockedDown, new AI.State_BossKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_Pursue());

            FSM.AddState(ActionType.Jump, new AI.State_GroundPoundJump());
            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());

            FSM.AddState(ActionType.JumpBack, new AI.State_NPCDodge(0.1f * difficultyTier, 1f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(0.45000002f));

            FSM.AddState(ActionType.Block, new AI.State_Block());
        }

        public override bool IsVulnerableToLungeBy(Actor attacker)
        {
            // The facing test is the reverse of GreySquirrel's: facing the attacker is what
            // protects this squirrel.
            bool isVulnerable = !IsFacing(attacker.Position) 
                || IsInState(ActionType.Confused) 
                || IsInState(ActionType.Stunned)
                || IsInState(ActionType.Lunge)
                || IsInState(ActionType.Sprint);

            if (!isVulnerable)
            {
                CommenceShieldBonkFX(attacker.GraphicPosition);
            }

            return isVulnerable;
        }

        private void CommenceShieldBonkFX(Vector2 attackerPos)
        {
            ChangeState(ActionType.Block);

            // For example, an attacker at (0,0) and a graphic at (2,0) with half height 1 put the
            // effect at (1, 0.5).
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.PointyDefense, (attackerPos + (GraphicPosition + Vector2.up * GetHalfHeight())) * .5f, 3);

            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.ShieldBonk, Position, 1f, 1f);
        }
    }
}
