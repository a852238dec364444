/*
 * Configures a spiny Grunt. Attackers who lunge, slide or ground-pound and fail are damaged in
 * return, with spike effects. Ground pounds always fail. A lunge lands only if the porcupine faces
 * the attacker and is not itself lunging, and a slide lands only if it faces the attacker.
 * ProximityDamage reuses one DamageInfo, built in AwakeSetup, to hit every prop within
 * proximityDamageRange.
 */
using UnityEngine;

namespace Briralio
{
    public class Porcupine : Grunt
    {
        [Header("Porcupine")]
        [SerializeField]
        private bool shouldUseProximityChecks = true;
        [SerializeField]
        private int proximityDamage = 10;
        [SerializeField]
        private float proximityCheckIntervals = 0.5f;
        [SerializeField]
        private float proximityDamageRange = 1f;

        float proximityTimer;
        DamageInfo proximityDamageInfo;

        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            // Built once with no hit target; ProximityDamage fills hit in before each use.
            proximityDamageInfo = new DamageInfo(this, null, proximityDamage, DamageType.Standard);
        }

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
            FSM.AddState(ActionType.Approach, new AI.State_Approach(this));

            FSM.AddState(ActionType.Jump, new AI.State_GroundPoundJump());
            FSM.AddState(ActionType.KnockedDown, new AI.State_BossKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_Pursue());

            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());

            FSM.AddState(ActionType.JumpBack, new AI.State_NPCDodge(0.1f * difficultyTier, 1f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(0.45000002f));
        }

        public override void m_Update(float deltaTime)
        {
            base.m_Update(deltaTime);
        }

        private void ProximityDamage()
        {
            Prop[] props = ScanRange(proximityDamageRange);
            for (int i = 0; i < props.Length; i++)
            {
                // The cast to object forces a plain reference null check rather than any ==
                // operator Prop may define.
                if ((object)props[i] == null)
                {
                    continue;
                }

                // hit is set for each prop just before Hit is called, so every prop receives info
                // naming itself.
                proximityDamageInfo.hit = props[i];
                props[i].Hit(proximityDamageInfo);
            }
        }

        public override bool IsVulnerableToLungeBy(Actor attacker)
        {
            // Facing the attacker is not enough while the porcupine is lunging.
            if (IsFacing(attacker.Position) && !IsInState(ActionType.Lunge))
            {
                return true;
            }

            HitSpikeyEffects(attacker);
            attacker.Hit(new DamageInfo(this, attacker, damageInfo.damage, DamageType.Standard, true));

            return false;
        }

        public override bool IsVulnerableToSlideBy(Actor attacker)
        {
            if (IsFacing(attacker.Position))
            {
                return true;
            }

            HitSpikeyEffects(attacker);
            attacker.Hit(new DamageInfo(this, attacker, damageInfo.damage, DamageType.Standard, true));

            return false;
        }

        /// <summary>
        /// Never vulnerable, so every ground pound triggers the spikes and damages the attacker.
        /// </summary>
        public override bool IsVulnerableToGroundPoundBy(Actor attacker)
        {
            HitSpikeyEffects(attacker);
            attacker.Hit(new DamageInfo(this, attacker, damageInfo.damage, DamageType.Standard, true));

            return false;
        }
    }
}
