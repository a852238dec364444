/*
 * Declares an NPC's state table and makes it vulnerable to a lunge from any attacker.
 */
using UnityEngine;

using Briralio.AI;

namespace Briralio {
	public class Spearat : NPC {

		const float COUNTER_CHANCE_01 = 0.25f;
		const float DODGE_SPEED_MULTIPLIER = 1.1f;
		const float AVOID_CHANCE_01 = 0.3f;

		const float MIN_AVOID_TIME = 0.5f;
		const float MAX_AVOID_TIME = 1f;
        const float MAX_PURSUE_DURATION = 2f;

		private float avoidTimer;

		protected override void SetupUniqueFSMStates () {
			FSM.AddState ( ActionType.WaitForBattleClear, new State_WaitForBattleClear (true) );
			FSM.AddState ( ActionType.DropIn, new State_DropIn ( GRAVITY ) );
			FSM.AddState ( ActionType.Idle, new State_NPCIdle () );
			FSM.AddState ( ActionType.Lunge, new State_Lunge (this) );
			FSM.AddState ( ActionType.Attacking, new State_NPCAttack (this, AttackDirection.Front ) );
			FSM.AddState ( ActionType.Laugh, new State_Laugh () );
			// The approach uses a 0.3 avoid chance and the 0.5-second minimum avoid time.
			FSM.AddState ( ActionType.Approach, new State_CautiousApproach (this, AVOID_CHANCE_01, MIN_AVOID_TIME) );
			// Each avoid lasts between 0.5 and 1 second.
			FSM.AddState ( ActionType.Avoid, new State_Avoid (MIN_AVOID_TIME, MAX_AVOID_TIME) );
			FSM.AddState ( ActionType.KnockedDown, new State_NPCKnockedDown (this) );
			// Pursuit is capped at 2 seconds.
			FSM.AddState ( ActionType.Pursue, new State_Pursue (MAX_PURSUE_DURATION) );
			FSM.AddState ( ActionType.Queueing, new State_Queueing () );
			// The counter chance grows with difficulty tier. Tier 1 gives 0.25, tier 2 gives 0.5
			// and tier 4 gives 1.0, so tiers above 4 exceed 1. Dodges move at 1.1 times normal
			// speed.
			FSM.AddState ( ActionType.JumpBack, new State_NPCDodge ( (difficultyTier*COUNTER_CHANCE_01), DODGE_SPEED_MULTIPLIER ) );
			FSM.AddState ( ActionType.JumpForward, new State_NPCJump (1f, AttackDirection.Front, 1f) );
            FSM.AddState ( ActionType.Hesitate, new State_Hesitate(0.45000002f));
        }

		public override bool IsVulnerableToLungeBy (Actor attacker) {
			return true;
		}

	}

}
