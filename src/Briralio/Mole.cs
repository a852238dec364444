/*
 * Configures a burrowing NPC that throws pickups. Along with the usual combat states, it registers
 * underground states (Hide, Creep and BurrowIn) and a state that throws thrownPickupPrefab.
 * pickupInstances counts live thrown pickups against MAX_PICKUPS. A PickupCollectedEvent for one
 * of them removes it and frees a slot, which lets ShouldThrowPickups return true again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    public class Mole : NPC
    {
        [Space]
        [SerializeField]
        private Pickup thrownPickupPrefab;

        internal List<Pickup> pickupInstances;

        float avoidTimer;

        const float AVOID_CHANCE_01 = 0.25f;

        const float MIN_AVOID_TIME = .5f;
        const float MAX_AVOID_TIME = 1f;

        const float PICKUP_THROW_TIME = 1f;

        const float HIDE_TIME = 2f;

        const float UNDERGROUND_SPEED_MOD = 2.5f;
        const int MAX_PICKUPS = 1;
        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            // The capacity is only an initial size; the cap itself is enforced by the count check
            // in ShouldThrowPickups.
            pickupInstances = new List<Pickup>(MAX_PICKUPS);
        }

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.Pursue, new AI.State_MolePursue());
            FSM.AddState(ActionType.Queueing, new AI.State_MoleQueueing());
            FSM.AddState(ActionType.Approach, new AI.State_MoleApproach(this, AVOID_CHANCE_01));
            FSM.AddState(ActionType.WaitForBattleClear, new AI.State_WaitForBattleClear());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Idle, new AI.State_NPCIdle());

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Attacking, new AI.State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());

            FSM.AddState(ActionType.Avoid, new AI.State_Avoid(MIN_AVOID_TIME, MAX_AVOID_TIME));

            FSM.AddState(ActionType.KnockedDown, new AI.State_NPCKnockedDown(this));
          
            // The first dodge argument grows linearly with difficultyTier; for example, tier 2
            // gives 0.5.
            FSM.AddState(ActionType.JumpBack, new AI.State_NPCDodge(0.25f * difficultyTier, 1.25f));
            FSM.AddState(ActionType.JumpForward, new AI.State_NPCJump(1f, AttackDirection.Front, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(0.45000002f));

            FSM.AddState(ActionType.Hide, new AI.State_Hide());

            FSM.AddState(ActionType.Creep, new AI.State_UndergroundPursue());
            FSM.AddState(ActionType.ThrowPickup, new AI.State_ThrowPickup(thrownPickupPrefab));

            FSM.AddState(ActionType.BurrowIn, new AI.State_BurrowIn());
        }

        protected override void SubscribeLifetimeEvents(bool shouldSubscribe)
        {
            base.SubscribeLifetimeEvents(shouldSubscribe);
            if (shouldSubscribe)
            {
                EventManager.AddGlobalListener<PickupCollectedEvent>(HandlePickupCollected);
            }
            else
            {
                EventManager.RemoveGlobalListener<PickupCollectedEvent>(HandlePickupCollected);
            }
        }
        private void HandlePickupCollected(PickupCollectedEvent e)
        {
            // Remove returns false for pickups not in this mole's list, so collections of other
            // pickups change nothing.
            if (pickupInstances.Remove(e.CollectedPickup))
            {
            }
        }
        internal bool ShouldThrowPickups()
        {
            // Requires the prefab to be assigned and the mole to be in view; with MAX_PICKUPS 1,
            // it returns false while one pickup is out.
            return IsInView && thrownPickupPrefab && pickupInstances.Count < MAX_PICKUPS;
        }
    }
}
