/*
 * Shared enemy AI for NPC actors: choosing a target, claiming a side of it, picking a goal point
 * beside it and building the confidence meters that gate attacks. Each update applies at most one
 * queued target swap, polls the TargetSystem, runs the base actor update and then a ledge check.
 * Every target change goes through SwapTarget, which moves the jump subscription and attacker
 * claim from the old target to the new one and resets confidence. Confidence rises with time and
 * damage taken, and an attack fires once it reaches patience plus a random modifier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using CUDLR;
using Briralio.AI;

namespace Briralio {
    public abstract class NPC : Actor {
        private const float MIN_HEIGHT_FOR_GROUND_POUND = 2f;
        private const float SPRINT_BUILDUP_DURATION = 2f;
        internal const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;
        protected const float LUNGE_SCAN_DIST_MULTIPLIER = 1.5f;
        protected const float BASE_REACTION_TIME = 0.25f;
        /// <summary>
        /// Static, so ToggleAI pauses or resumes every NPC at once through IsReadyForUpdate.
        /// </summary>
        private static bool ShouldUpdateAI = true;

        [Space]
        [SerializeField] protected Vector2 targetPointRandomness = new Vector2(0.5f, 0.25f);
        [Space]
        [SerializeField] protected float sightDistance = 3f;
        [SerializeField] protected float queueDistance = 2f;
        [SerializeField] protected float minSprintDist = 1f;
        [Space]
        [SerializeField, FormerlySerializedAs("aggressivenessTimer")]
        protected float patience = 0.5f;
        [SerializeField] protected float sprintPatience = 2f;
        [SerializeField] protected Vector2 patienceRandomRange = Vector2.zero;

        [HeaderAttribute("NPC")]
        [TooltipAttribute("Difficulty tier of NPC, should be tied to color tints")]
        [RangeAttribute(1, 3)]
        [SerializeField] protected int difficultyTier;

        /// <summary>
        /// Targets found while polling wait here; m_Update applies at most one per update, and
        /// every SwapTarget empties the queue through Indisposed.
        /// </summary>
        private Queue<Actor> targetQueue = new Queue<Actor>();
        private float reactionTimer = BASE_REACTION_TIME;

        protected float PatienceModifier { get; private set;}
        protected float SprintConfidence { get; private set; }
        protected float Confidence { get; private set; }

        public Actor Target { get; private set; }
        protected TargetSystem m_TargetSystem { get; private set; }
        internal Vector2 Randomness { get; set; }
        internal Vector2 TargetPosition { get; set; }
        /// <summary>
        /// Within this distance of the goal point MoveToward slows down, and
        /// AcquireTargetRelativePosition treats a goal point this close to the target as too close.
        /// </summary>
        public float CloseBuffer => GetHalfWidth();
        public float QueueDistance => queueDistance;
        public float MinSprintDistance => minSprintDist;
        internal float CloseBufferSquared => CloseBuffer * CloseBuffer;
        internal float QueueDistanceSquared => queueDistance * queueDistance;

        /// <summary>
        /// Confidence thresholds: the configured patience plus the current random modifier,
        /// rerolled after each melee attack. With patience 0.5 and a modifier of 0.1 the meter is
        /// full at 0.6.
        /// </summary>
        internal float MaxSprintConfidence => sprintPatience + PatienceModifier;
        internal float MaxConfidence => patience + PatienceModifier;
        /// <summary>
        /// Fractions of the threshold; they can exceed 1 because the meters are not clamped when
        /// they grow.
        /// </summary>
        public float Confidence01 => Confidence / MaxConfidence;
        public float SprintConfidence01 => SprintConfidence / MaxSprintConfidence;

        /// <summary>
        /// Horizontal sign of the claimed side: -1 left of the target, 1 right; 0 until
        /// UpdateAttackSide first sets it.
        /// </summary>
        public int attackSide { get; protected set; }
        public int targetLookSide { get; protected set; }

        public float SightDistance => sightDistance;

        /// <summary>
        /// Base readiness and the static AI flag must both hold.
        /// </summary>
        public override bool IsReadyForUpdate => ShouldUpdateAI && base.IsReadyForUpdate;

        protected override void AwakeSetup() {
            base.AwakeSetup();
        }

        /// <summary>
        /// Caches the TargetSystem; without one, ShouldPollForATarget stays false and no target is
        /// ever polled for.
        /// </summary>
        protected override void StartSetup() {
            CacheComponents();
            m_TargetSystem = GetComponent<TargetSystem>();
            InitializeDamageInfo();
            InitializeAttackData();
        }

        /// <summary>
        /// Listeners are added when shouldSubscribe is true and removed otherwise, so calls must
        /// pair up to avoid duplicate or lingering handlers.
        /// </summary>
        protected override void SubscribeLifetimeEvents(bool shouldSubscribe) {
            base.SubscribeLifetimeEvents(shouldSubscribe);

            if (shouldSubscribe) {
                EventManager.AddGlobalListener<FinalBossDefeatedEvent>(HandleFinalBossDefeated);
                EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
                return;
            }

            EventManager.RemoveGlobalListener<FinalBossDefeatedEvent>(HandleFinalBossDefeated);
            EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
        }

        /// <summary>
        /// Apply at most one queued swap per update before polling, so a target found this update
        /// takes effect on the next one; one that is no longer alive is dropped.
        /// </summary>
        public override void m_Update(float deltaTime) {
            if (targetQueue.Count > 0) {
                var calledTarget = targetQueue.Dequeue();
                if (calledTarget.IsAlive)
                    SwapTarget(calledTarget);
            }

            if (ShouldPollForATarget()) {
                LocateTarget();
            }
            
            base.m_Update(deltaTime);

            UpdateNPC(Time.fixedDeltaTime);
        }

        private void UpdateNPC(float deltaTime) {
            // Leading edge of the collider: its right side when moving right or standing still,
            // its left side when moving left.
            var scanSide = Velocity3D.x >= 0 ? m_Collider.bounds.min + Vector3.right * m_Collider.bounds.size.x : m_Collider.bounds.min;
            // One step of travel at the current velocity, used to look ahead for a ledge.
            var offsetPos = Velocity3D * deltaTime;

            CheckLedgeJump(scanSide, offsetPos);
        }

        protected override void SetupUniqueFSMStates() {
            FSM.AddState(ActionType.WaitForBattleClear, new State_WaitForBattleClear(true, false));
            FSM.AddState(ActionType.DropIn, new State_DropIn(GRAVITY));
            FSM.AddState(ActionType.Idle, new State_NPCIdle());
            FSM.AddState(ActionType.Lunge, new State_Lunge(this, 1f));
            FSM.AddState(ActionType.Attacking, new State_NPCAttack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Laugh, new State_Laugh());
            FSM.AddState(ActionType.Approach, new State_Approach(this));
            FSM.AddState(ActionType.KnockedDown, new State_NPCKnockedDown(this));
            FSM.AddState(ActionType.Pursue, new State_Pursue());
            FSM.AddState(ActionType.Queueing, new State_Queueing());
            // Dodge parameter grows with difficulty tier: 0.1, 0.2 or 0.3 for tiers 1 to 3.
            FSM.AddState(ActionType.JumpBack, new State_NPCDodge(0.1f * difficultyTier));
            FSM.AddState(ActionType.JumpForward, new State_NPCJump(1f, AttackDirection.Front));
            
            FSM.AddState(ActionType.Hesitate, new State_Hesitate(0.45000002f));
        }

        /// <summary>
        /// After the base handling, drops the target and any queued swaps. SwapTarget calls this
        /// after setting Target to null, so the nested SwapTarget(null) returns early and only the
        /// queue is cleared.
        /// </summary>
        internal sealed override void Indisposed() {
            base.Indisposed();
            ClearTarget();
        }

        public void ClearTarget() {
            SwapTarget(null);
            targetQueue.Clear();
        }

        /// <summary>
        /// Unlike ClearTarget, keeps Target and its jump subscription and only gives up the claimed
        /// side and pending swaps.
        /// </summary>
        public void ClearTargetRegistry() {
            if (Target)
                Target.ClearAttacker(this);

            targetQueue.Clear();
        }

        /// <summary>
        /// Returns the most desirable target at once, but a different one only replaces Target on a
        /// later update via the queue; null means none was found and the current target stays.
        /// </summary>
        internal Actor LocateTarget() {
            var best = m_TargetSystem.GetMostDesirableTarget();

            if (!best)
                return null;

            if (best == Target)
                return best;

            EnqueueTargetSwap(best);
            return best;
        }

        private void EnqueueTargetSwap(Actor a) {
            targetQueue.Enqueue(a);
        }

        internal void SwapTarget(Actor newTarget) {
            // Same target, including null to null, is a no-op, so confidence and side claims
            // survive repeated calls.
            if (Target == newTarget)
                return;

            // Detach from the old target first so it stops notifying this NPC of jumps and frees
            // the side this NPC claimed.
            if (Target) {
                Target.OnJump -= HandleTargetJump;
                Target.ClearAttacker(this);
            }
            ResetConfidence();
            // Target must be null before Indisposed runs; see the note there.
            Target = null;
            Indisposed();
            Target = newTarget;

            if (Target) {
                Target.OnJump += HandleTargetJump;
                // A side is claimed only when there is a new target; swapping to null leaves
                // attackSide at its old value.
                UpdateAttackSide();
            }
        }

        private void UpdateAttackSide() {
            if (!Target)
                return;

            // Prefer the side facing the camera, fall back to the opposite one, and give up the
            // claim when both are taken, keeping the previous attackSide.
            var side = Target.GetAttackSideClosestToCam();

            if (!Target.IsSideFree(this, side))
                side = side.GetOppositeAttackSide();
            if (!Target.IsSideFree(this, side)) {
                Target.ClearAttacker(this);
                return;
            }

            // Already holding this same side: keep the registration and the built-up confidence.
            if (Target.HasAttacker(this) && attackSide == side.GetAttackSideInt())
                return;

            attackSide = side.GetAttackSideInt();
            // Changing sides restarts the attack build-up.
            ResetConfidence();

            // Only Left and Right are registered with the target; None releases the claim, and the
            // other sides set attackSide to 1 without touching the registration.
            switch (side) {
                case AttackSide.None:
                    Target.ClearAttacker(this);
                    break;
                case AttackSide.Left:
                case AttackSide.Right:
                    Target.SetAttacker(this, side);
                    break;
            }
        }
        
        internal void AcquireTargetRelativePosition() {
            if (!Target)
                return;

            // Offset of the current goal point from the target.
            var v = TargetPosition - Target.Position;
            var sqrMag = v.sqrMagnitude;
            var range = Mathf.Pow(GetAttackRange(Target), 2);

            // The goal point is rerolled when it is beyond attack range, within the close buffer,
            // too far apart vertically, or not on the desired side; squared distances avoid square
            // roots.
            if (sqrMag > range || sqrMag <= CloseBufferSquared || (Mathf.Abs(TargetPosition.y - Target.Position.y) > UP_DOWN_BASE_RANGE || !IsOnDesiredSide(Target, attackSide))) {
                UpdateAttackSide();
                
                RerollRandomnessVector();
                // With default randomness, attackSide 1 and a width of 1 put the point at x
                // between target+0.5 and target+1 and y within 0.25 of the target, because
                // Randomness.x pulls back toward the target.
                TargetPosition = Target.Position + (Vector2.right * GetWidth() * attackSide) + Randomness;
            }
        }

        internal void FaceTarget() {
            if (Target)
                UpdateSpriteFlip(Target.Position.x - Position.x);
        }

        internal void ResetConfidence() {
            Confidence = 0f;
            SprintConfidence = 0f;
        }

        internal void RerollRandomnessVector() {
            // The x jitter is signed opposite to attackSide, so it shifts the goal toward the
            // target; with attackSide 0 the x jitter is zero.
            Randomness = new Vector2(Random.Range(0f, targetPointRandomness.x) * -attackSide, Random.Range(-targetPointRandomness.y, targetPointRandomness.y));
        }

        internal void RerollPatienceModifier() {
            // Picked anew each call; with the default zero range the modifier stays 0.
            PatienceModifier = Random.Range(patienceRandomRange.x, patienceRandomRange.y);
        }

        internal void AccumulateConfidence(float amount) {
            Confidence += amount;
        }

        internal void AccumulateSprintDesire(float amount) {
            Debug.DrawLine(Position, Position + (2f * Vector2.right * attackSide), Color.blue);
            SprintConfidence += amount;
        }

        /// <summary>
        /// Dead NPCs ignore hits. Each damage point adds 0.025 to both meters, so a 4-damage hit
        /// adds 0.1 before the base damage handling.
        /// </summary>
        public override void Hit(DamageInfo damageInfo) {
            if (Health <= 0)
                return;

            AccumulateConfidence(0.025f * damageInfo.damage);
            AccumulateSprintDesire(0.025f * damageInfo.damage);

            base.Hit(damageInfo);
        }

        internal void CheckForMeleeAttack(float deltaTime) {
            // Acts only while airborne or with the target in front range; the NPC then stands
            // still while confidence builds.
            if (!IsGrounded || FrontScanTarget(out damageInfo.hit)) {
                DesiredMoveDirection = Vector2.zero;

                // When the meter is full the NPC attacks, restarts both meters and rerolls the
                // modifier; the same update still adds time below.
                if (HasRequiredConfidence()) {
                    Attack();

                    ResetConfidence();
                    RerollPatienceModifier();
                }

                // Confidence builds at 1x per second, plus 1x while the target is attack-busy and
                // 1x while either party is airborne, so up to 3x.
                if (Target.IsAttackBusy)
                    AccumulateConfidence(deltaTime);

                if (!Target.IsGrounded || !IsGrounded)
                    AccumulateConfidence(deltaTime);

                AccumulateConfidence(deltaTime);
            }
        }

        internal void UpdateDesiredMoveTarget(Vector2 v) {
            // Desired velocity toward v, slowing inside the close buffer.
            DesiredMoveDirection = MoveToward(Position, v, CloseBuffer);
        }

        private Vector2 MoveToward(Vector2 curr, Vector2 targ, float slowingRadius) {
            var dirToTarg = targ - curr;
            var mag = dirToTarg.magnitude;

            // Inside the radius speed scales with distance: with Speed 4, radius 0.5 and 0.25 to
            // go, the result has length 2; at distance zero it is the zero vector.
            if (mag < slowingRadius)
                dirToTarg = dirToTarg.normalized * Speed * (mag / slowingRadius);
            else
                dirToTarg = dirToTarg.normalized * Speed;

            return dirToTarg;
        }

        internal void UpdateTargetLookSide(float targetSide) {
            // Mathf.Sign returns 1 for 0, so a zero side counts as right.
            targetLookSide = (int)Mathf.Sign(targetSide);
        }

        internal bool FrontScanTarget(out Prop result, float distMultiplier = 1f) {
            // No target or a scan bypass fails the scan with result null; otherwise success
            // depends on the target being within front range, scaled by distMultiplier.
            if (!Target || ShouldBypassScan(Target, AttackDirection.Front)) {
                result = null;
                return false;
            }

            if (this.IsInRange(Target, AttackDirection.Front, UP_DOWN_BASE_RANGE, distMultiplier)) {
                result = Target;
                return true;
            }

            result = null;
            return false;
        }

        internal bool ShouldPollForATarget() {
            // No polling without a TargetSystem or while a move or attack is in progress.
            return m_TargetSystem && !IsMoveBusy && !IsAttackBusy;
        }

        private void HandleOnDeath(DeathEvent e) {
            // Either this NPC dying or its target dying drops the target and pending swaps.
            if (e.Victim == this)
                ClearTarget();
            else if (Target && e.Victim == Target)
                ClearTarget();
        }

        private void HandleFinalBossDefeated(FinalBossDefeatedEvent e) {
            // Grey squirrels and Onslaught mode stay; other NPCs leave through the smoke poof
            // state.
            if (this is GreySquirrel || m_GameMode == GameMode.Onslaught)
                return;

            ChangeState(ActionType.SmokePoofExit);
        }

        private void HandleTargetJump(object sender, System.EventArgs e) {
            // Reacts to the target jumping only once either meter is full; a target in front range
            // is then attacked, with a Jump at multiplier 0.5 first if grounded. Neither meter is
            // reset here.
            if (!HasRequiredConfidence() && !HasRequiredSprintBuildup())
                return;

            if (FrontScanTarget(out damageInfo.hit)) {
                if (IsGrounded)
                    Jump(0.5f);

                Attack();
            }
        }

        internal bool HasRequiredConfidence() {
            // Same threshold as MaxConfidence.
            return Confidence >= patience + PatienceModifier;
        }

        internal bool HasRequiredSprintBuildup() {
            return SprintConfidence >= sprintPatience + PatienceModifier;
        }

        [CUDLR.Command("ai", "toggle ai updating", true)]
        public static void ToggleAI() {
            ShouldUpdateAI = !ShouldUpdateAI;
            CUDLR.Console.Log("AI updating = " + ShouldUpdateAI);
        }

        // DEBUG
        protected override void DrawGizmos() {
            base.DrawGizmos();
            // Magenta once a side sign is set, black at 0; the sphere marks the slot beside the
            // target and the lines link goal point, slot and this NPC.
            Gizmos.color = attackSide == 0 ? Color.black : Color.magenta;

            if (Target) {
                Gizmos.DrawWireSphere(Target.Position + Vector2.right * attackSide, 0.05f);
                Gizmos.DrawLine(TargetPosition, Target.Position + Vector2.right * attackSide);
            }

            Gizmos.DrawWireSphere(TargetPosition, 0.05f);
            Gizmos.color = Color.gray;
            Gizmos.DrawLine(TargetPosition, Position);
        }
    }
}
