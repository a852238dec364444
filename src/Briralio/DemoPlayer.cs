/*
 * Drives a Player from AI code instead of input: it picks its own targets and positions itself
 * beside them. Each m_Update first applies at most one queued target swap when neither move nor
 * attack is busy. It then polls the TargetSystem, queueing any better target, and only then runs
 * the base update, where the FSM states registered here act. Target and attackSide are shared by
 * all of this. UpdateAttackSide claims a free left or right side on the target, and
 * AcquireTargetRelativePosition uses that side to place TargetPosition beside the target with a
 * random offset. Swapping targets, or the target's death, unregisters this actor as an attacker on
 * the old target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    public class DemoPlayer : Player
    {
        [Space]//ideal range
        [SerializeField]
        private Vector2 targetPointRandomness = new Vector2(0.5f, 0.25f);
        [SerializeField]//distance at which to back off from attacking
        private float queueDistance = 2f;
        [SerializeField]//buffer around ideal distance
        private float closeBuffer = 0.5f;

        [SerializeField]//minimum distance to target before a sprint can commence
        private float minSprintDist = 1f;

        [Space]//check targets
        [SerializeField]
        private float targetCheckIntervals = 0.5f;
        [SerializeField]
        private float aggressivenessTimer = 0.5f;

        //internal trackers
        private Queue<Actor> targetQueue = new Queue<Actor>();

        /// <summary>
        /// Sign that multiplies Vector2.right to choose which side of the target to stand on; it
        /// starts at 1 and is only changed by UpdateAttackSide.
        /// </summary>
        private int attackSide = 1;
        private int targetLookSide = 1;

        //multipliers
        private const float SPRINT_BUILDUP_DURATION = 2f;
        private const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;

        private const float LUNGE_DIST_MULTIPLIER = 1.5f;
        private float sprintChargeBuildup;
        private float confidence;
        private float aggressivenessModifier;
        private float targetCheckTimer;

        public Actor Target
        {
            get;
            private set;
        }

        internal Vector2 TargetPosition
        {
            get;
            set;
        }

        private Vector2 Randomness
        {
            get;
            set;
        }
        /// <summary>
        /// Squared so it can be compared against sqrMagnitude values without taking a square root.
        /// </summary>
        private float QueueDistanceSquared
        {
            get { return queueDistance * queueDistance; }
        }
        /// <summary>
        /// Compared in AcquireTargetRelativePosition against the squared goal-to-target distance;
        /// with closeBuffer 0.5 the threshold is 0.25.
        /// </summary>
        private float CloseBufferSquared
        {
            get { return closeBuffer * closeBuffer; }
        }

        protected TargetSystem m_TargetSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// If no TargetSystem is on this GameObject, m_TargetSystem stays null and
        /// ShouldPollForATarget returns false, so target polling never runs.
        /// </summary>
        protected override void StartSetup()
        {
            base.StartSetup();
            m_TargetSystem = GetComponent<TargetSystem>();
        }

        public override void m_Update(float deltaTime)
        {
            // Queued swaps are applied at the start of a later update, once no move or attack is
            // busy. At most one is taken per frame, so a target change never lands partway through
            // base.m_Update or a swing; one that is no longer alive is dropped.
            if (targetQueue.Count > 0 && !IsMoveBusy && !IsAttackBusy)
            {
                Actor queued = targetQueue.Dequeue();
                if (queued.IsAlive)
                {
                    SwapTarget(queued);
                }
            }
            // Uses the same not-busy test as the dequeue above, so in a busy frame neither swaps
            // nor polls happen.
            if (ShouldPollForATarget())
            {
                LocateTarget();
            }

            // Runs after the target bookkeeping so the FSM states see this frame's Target.
            base.m_Update(deltaTime);
        }

        protected override void SubscribeLifetimeEvents(bool shouldSubscribe)
        {
            base.SubscribeLifetimeEvents(shouldSubscribe);

            // The same handler is added and removed, so subscribe and unsubscribe calls must be
            // paired to avoid duplicate death handling.
            if (shouldSubscribe)
            {
                EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
            }
            else
            {
                EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
            }
        }

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.Idle, new AI.State_DemoIdle());
            // The attack state is typed to DemoPlayer and always attacks from the front.
            FSM.AddState(ActionType.Attacking, new AI.State_AIAttack<DemoPlayer>(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
            FSM.AddState(ActionType.Approach, new AI.State_DemoPlayerApproach(this));
            FSM.AddState(ActionType.KnockedDown, new AI.State_NPCKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new AI.State_DemoPlayerPursue());

            FSM.AddState(ActionType.Queueing, new AI.State_Queueing());
            FSM.AddState(ActionType.DropIn, new AI.State_DropIn(GRAVITY));

            FSM.AddState(ActionType.Lunge, new AI.State_Lunge(this, 1f));

            FSM.AddState(ActionType.Hesitate, new AI.State_Hesitate(0.45000002f));
        }

        /// <summary>
        /// Magenta marks the claimed side point one unit from the target and links it to
        /// TargetPosition; gray links this actor to TargetPosition.
        /// </summary>
        protected override void DrawGizmos()
        {
            base.DrawGizmos();

            Gizmos.color = Color.magenta;
            if (Target)
            {
                Gizmos.DrawWireSphere(Target.Position + (Vector2.right * attackSide), .1f);
                Gizmos.DrawLine(TargetPosition, Target.Position + (Vector2.right * attackSide));
            }

            Gizmos.DrawWireSphere(TargetPosition, .05f);

            Gizmos.color = Color.gray;
            Gizmos.DrawLine(TargetPosition, Position);
        }

        /// <summary>
        /// Returns the chosen target without swapping it right away. A different target is only
        /// enqueued, and Target stays as it is until a later m_Update dequeues it.
        /// </summary>
        internal Actor LocateTarget()
        {
            var newTarget = m_TargetSystem.GetMostDesirableTarget();

            if (!newTarget)
            {
                return null;
            }
            if (newTarget == Target)
            {
                return newTarget;
            }

            EnqueueTargetSwap(newTarget);
            // Target has not changed yet because newTarget is only queued, so this refreshes the
            // side claimed on the current Target.
            UpdateAttackSide();

            return newTarget;
        }

        /// <summary>
        /// Keeps the current goal point while it is still usable and only picks a new one when it
        /// fails a check. Note that the distances are measured from TargetPosition to the target,
        /// not from this actor.
        /// </summary>
        internal void AcquireTargetRelativePosition()
        {
            if (!Target)
            {
                return;
            }

            var delta = TargetPosition - Target.Position;

            // Squared length of the full 2D delta, so it includes the vertical offset as well.
            var sqrHorDist = delta.sqrMagnitude;
            // A new point is chosen if the point is beyond attack range, inside the close buffer,
            // too far vertically, or on the wrong side. For example, with attack range 1.5
            // (squared 2.25) and closeBuffer 0.5 (squared 0.25), a point 1 unit away passes both
            // distance checks.
            if (sqrHorDist > Mathf.Pow(GetAttackRange(Target, AttackDirection.None), 2f) ||
                sqrHorDist <= CloseBufferSquared ||
                Mathf.Abs(TargetPosition.y - Target.Position.y) > UP_DOWN_BASE_RANGE ||
                !IsOnDesiredSide(Target, attackSide))
            {
                // The side is updated before rerolling because RerollRandomnessVector reads
                // attackSide to orient its offset.
                UpdateAttackSide();
                RerollRandomnessVector();

                // With width 1, attackSide 1 and the default randomness (0.5, 0.25), x lands
                // between Target.x + 0.5 and Target.x + 1, and y lands within 0.25 of Target.y.
                TargetPosition = Target.Position + (Vector2.right * GetWidth()) * attackSide + Randomness;
            }
        }
        internal void RerollRandomnessVector()
        {
            // The x offset is multiplied by -attackSide, so it always pulls the point back toward
            // the target, never further away.
            Randomness = new Vector2(Random.Range(0, targetPointRandomness.x) * -attackSide, Random.Range(-targetPointRandomness.y, targetPointRandomness.y));
        }

        private void EnqueueTargetSwap(Actor a)
        {
            targetQueue.Enqueue(a);
        }

        /// <summary>
        /// Returns without any change if there is no target, if the target has no free side, if the
        /// camera-nearest side is taken for this actor, or if that side is already held. Only Left
        /// or Right are applied; any other side value leaves attackSide as it is.
        /// </summary>
        private void UpdateAttackSide()
        {
            if (!Target)
            {
                return;
            }
            if (!Target.HasFreeAttackerSide())
            {
                return;
            }

            var targetSide = Target.GetAttackSideClosestToCam();

            if (!Target.IsSideFree(this, targetSide))
            {
                return;
            }
            if (Target.HasAttacker(this) && attackSide == targetSide.GetAttackSideInt())
            {
                return;
            }

            if (targetSide == AttackSide.Left || targetSide == AttackSide.Right)
            {
                attackSide = targetSide.GetAttackSideInt();
                // Registers this actor on the target so that other attackers see the side as
                // occupied.
                Target.SetAttacker(this, targetSide);
            }
        }

        internal bool ShouldPollForATarget()
        {
            return m_TargetSystem && !IsMoveBusy && !IsAttackBusy;
        }

        /// <summary>
        /// Passing null leaves this actor with no target; passing the current target does nothing.
        /// </summary>
        internal void SwapTarget(Actor newTarget)
        {
            if (Target == newTarget)
            {
                return;
            }

            if (Target)
            {
                Target.ClearAttacker(this);
            }
            // Target is cleared before Indisposed runs, so that call sees no target.
            Target = null;
            Indisposed();

            Target = newTarget;
            if (Target)
            {
                UpdateAttackSide();
            }
        }

        internal void CheckForMeleeAttack(float deltaTime)
        {
            Prop[] props;
            // Stops moving and attacks either when airborne or when FrontScan reports something
            // ahead.
            if (!IsGrounded || FrontScan(out props))
            {
                DesiredMoveDirection = Vector2.zero;
                if (HasRequiredConfidence())
                {
                    Attack(false);
                }

            }
        }

        /// <summary>
        /// Always returns true, so CheckForMeleeAttack attacks whenever its scan condition holds.
        /// </summary>
        private bool HasRequiredConfidence()
        {
            return true;
        }
        /// <summary>
        /// Receives every global DeathEvent but only acts when the victim is the current Target;
        /// queued targets that die are dropped later, when they are dequeued.
        /// </summary>
        private void HandleOnDeath(DeathEvent e)
        {
            if (e.Victim == Target)
            {
                Target.ClearAttacker(this);
                Target = null;
            }
        }
    }
}
