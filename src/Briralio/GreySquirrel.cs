/*
 * Configures a boss-like NPC. It registers its FSM states, including ground slams, a hammernado, a
 * beeline toward SpecialPickup and a global state. It speeds up as its health falls. The final
 * blow queues FinalBossDefeatedEvent and adds a slow-motion timescale modifier, which is removed
 * again on Death or Destroy. A lunge or slide only lands while it faces the attacker or is in
 * certain states; otherwise it blocks behind and damages the attacker. Its attack range is halved
 * while lunging and its width is halved during the hammernado.
 */
using UnityEngine;

namespace Briralio
{
    public class GreySquirrel : NPC
    {
        [Header("Grey Squirrel")]
        [SerializeField]
        private Actor[] fallingDebris;

        [SerializeField]
        private Actor[] shockwaveTrails;

        /// <summary>
        /// Passed both to the cautious approach and to the Hesitate state.
        /// </summary>
        const float HESITATE_DURATION = 0f;
        const float COUNTER_CHANCE_01 = 1f;
        const float LOW_HP_SPEED_BOOST = 0.3f;
        const float FINAL_BLOW_SLOWMO_MULTIPLIER = 0.25f;

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Block, new AI.State_Block());
            FSM.AddState(ActionType.Block_Behind, new AI.State_Block());

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());

            FSM.AddState(ActionType.Avoid, new AI.State_Avoid(0.5f, 1f));

            FSM.AddState(ActionType.Approach, new AI.State_CautiousApproach(this, 0.25f, HESITATE_DURATION));
            FSM.AddState(ActionType.KnockedDown, new AI.State_GreySquirrelKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_Pursue());

            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());

            FSM.AddState(ActionType.Jump, new AI.State_GroundPoundJump());
            FSM.AddState(ActionType.JumpBack, new AI.State_NPCSmartDodge(1f, COUNTER_CHANCE_01, 1f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(HESITATE_DURATION));

            FSM.AddState(ActionType.GroundSlam, new AI.State_GroundSlam(this, fallingDebris));
            FSM.AddState(ActionType.GroundSlam_Trail, new AI.State_GroundSlamTrail(this, shockwaveTrails));

            FSM.AddState(ActionType.SpecialFungiBeeline, new AI.State_Beeline<SpecialPickup>());

            FSM.AddState(ActionType.Hammernado, new AI.State_Hammernado(this));

            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear(false, true));

            // The global state is set after all per-action states are added.
            FSM.SetGlobalState(new AI.GlobalState_GreySquirrel());
        }

        public override void Hit(DamageInfo damageInfo)
        {
            // Hits after death are ignored, so the defeat event and slow motion fire only once, on
            // the hit that takes health from above zero to zero or below.
            if (Health <= 0)
            {
                return;
            }

            base.Hit(damageInfo);

            // The multiplier rises linearly as health drops: 1.0 at full health, 1.15 at half, and
            // 1.3 at zero.
            AddSpeedModifier(this, 1f + (LOW_HP_SPEED_BOOST * (1f - Health01)));

            if (Health <= 0)
            {
                EventManager.QueueGlobalEvent(new FinalBossDefeatedEvent(this, 0));
                // Keyed by this squirrel so Death and Destroy can remove the same modifier.
                ServiceLocator<TimescaleProvider>.GetService().AddTimescaleMod(this, FINAL_BLOW_SLOWMO_MULTIPLIER);
            }
        }

        internal override void Death()
        {
            base.Death();
            // Removed both here and in Destroy so the slow motion does not outlast the squirrel on
            // either path.
            ServiceLocator<TimescaleProvider>.GetService().RemoveTimescaleMod(this);
        }

        protected override void Destroy()
        {
            base.Destroy();
            ServiceLocator<TimescaleProvider>.GetService().RemoveTimescaleMod(this);
        }

        /// <summary>
        /// Checking vulnerability also has side effects: when the check fails, the squirrel changes
        /// state and the attacker takes damage.
        /// </summary>
        public override bool IsVulnerableToLungeBy(Actor attacker)
        {
            bool isVulnerable = IsFacing(attacker.Position) 
                || IsInState(ActionType.Confused) 
                || IsInState(ActionType.Stunned) 
                || IsInState(ActionType.Beaten)
                || IsInState(ActionType.Sprint);

            if (!isVulnerable)
            {
                CommenceTailWhipFX(attacker);
            }

            return isVulnerable;
        }

        public override bool IsVulnerableToSlideBy(Actor attacker)
        {
            // Same as the lunge check, except that a squirrel in the Hammernado state is also
            // vulnerable.
            bool isVulnerable = IsFacing(attacker.Position) 
                || IsInState(ActionType.Hammernado) 
                || IsInState(ActionType.Confused) 
                || IsInState(ActionType.Stunned) 
                || IsInState(ActionType.Beaten) 
                || IsInState(ActionType.Sprint);

            if (!isVulnerable)
            {
                CommenceTailWhipFX(attacker);
            }

            return isVulnerable;
        }

        private void CommenceTailWhipFX(Actor attacker)
        {
            ChangeState(ActionType.Block_Behind);
            // The attacker is hit for this squirrel's own damage value.
            attacker.Hit(new DamageInfo(this, attacker, damageInfo.damage, DamageType.Standard, true));

            // The effect is placed midway between the attacker and a point raised above this
            // squirrel.
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.PointyDefense, (attacker.GraphicPosition + GraphicPosition + Vector2.up * GetHalfHeight()) * .5f, 3);

            // The sound plays at the squirrel's Position rather than at the effect's midpoint.
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Whip, Position, 1f, 1f);
        }
        
        internal override float GetAttackRange(AttackDirection dir, float distMultiplier = 1)
        {
            // For example, a base range of 2 becomes 1 while lunging.
            return IsInState(ActionType.Lunge) ?  base.GetAttackRange(dir, distMultiplier) * .5f :  base.GetAttackRange(dir, distMultiplier);
        }
        
        public override float GetWidth()
        {
            return IsInState(ActionType.Hammernado) ? base.GetWidth() * .5f : base.GetWidth();
        }
    }
}
