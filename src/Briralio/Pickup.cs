/*
 * Base for collectible actors that apply an effect to the first eligible actor touching them. A
 * pickup becomes collectable only after activateTime has elapsed and it is grounded; each update
 * it then overlaps its box collider against collectMask and hands each hit to CollectPickup until
 * one succeeds. Collection tallies a record for players outside Demo mode, queues a
 * PickupCollectedEvent, applies the subclass effect, plays the sound and deactivates the object,
 * which also makes IsAlive false. Subclasses supply the effect and record type and may narrow
 * IsAbleToPickup or change sounds.
 */
using UnityEngine;
using Briralio.AI;

namespace Briralio {
    public abstract class Pickup : Actor {
        [HeaderAttribute("Pickup")]
        [SerializeField] private float activateTime = 0.5f;
        [SerializeField] private Vector2 particleOffset = Vector2.zero;
        [SerializeField] private Vector2Int particleAmount = new Vector2Int(1, 1);
        [SerializeField] private float particleDelay = 1f;
        [Space]
        [SerializeField] private ParticleType particleType = 0;
        [Space]
        [SerializeField] private LayerMask collectMask;

        private float particleTimer;
        private float timer;
        private bool isReady;
        /// <summary>
        /// Fixed buffer of 10, so at most ten overlapping colliders are checked per update.
        /// </summary>
        private Collider2D[] hits = new Collider2D[10];
        private BoxCollider2D boxCollider;

        public Vector2 TargetDir { get; private set; }
        public float TargetForce { get; private set; }
        /// <summary>
        /// Deactivation on collection is what marks a pickup as no longer alive.
        /// </summary>
        public override bool IsAlive => gameObject.activeInHierarchy;
        /// <summary>
        /// Zero size and offset until StartSetup finds a BoxCollider2D.
        /// </summary>
        private Vector2 Size => boxCollider ? boxCollider.size : Vector2.zero;
        private Vector2 Offset => boxCollider ? boxCollider.offset : Vector2.zero;

        protected virtual SoundType m_PickupSoundType => SoundType.Pickup;
        protected virtual SoundType m_RevealSoundType => SoundType.None;
        protected abstract RecordType m_PickupRecordType { get; }

        protected override void StartSetup() {
            base.StartSetup();

            boxCollider = GetComponent<BoxCollider2D>();
            // Starts the activation countdown.
            timer = activateTime;

            ServiceLocator<SFXProvider>.GetService().EnqueueSound(m_RevealSoundType, Position);
        }

        protected override void SetupUniqueFSMStates() {
            FSM.AddState(ActionType.DropIn, new State_DropIn(GRAVITY));
            FSM.AddState(ActionType.Idle, new State_Idle());
            FSM.AddState(ActionType.SpringForth, new State_SpringForth());
        }

        public override void m_Update(float deltaTime) {
            if (particleType != 0) {
                Update_Particles(deltaTime);
            }

            base.m_Update(deltaTime);

            timer -= deltaTime;
            // Grounded is required too, so an airborne pickup cannot be collected even after the
            // delay.
            isReady = timer <= 0 && IsGrounded;

            if (!isReady)
                return;

            // The non-allocating query fills only as many slots as it found; each slot visited is
            // set to null so old results do not carry over.
            if (Physics2D.OverlapBoxNonAlloc(Position + Offset, Size, 0f, hits, collectMask) > 0) {
                for (int i = 0; i < hits.Length; i++) {
                    if (!hits[i])
                        continue;

                    if (CollectPickup(hits[i])) {
                        hits[i] = null;
                        // Stop after the first actor that collects; the object is now inactive.
                        break;
                    }

                    hits[i] = null;
                }
            }
        }

        private void Update_Particles(float deltaTime) {
            // When the timer runs out, emits a random batch at the offset graphic position and
            // then waits a random time between 0 and particleDelay.
            if (particleTimer <= 0) {
                var amount = Random.Range(particleAmount.x, particleAmount.z);

                for (int i = 0; i < amount; i++) {
                    ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(particleType, GraphicPosition + particleOffset);
                }
                
                particleTimer = particleDelay * Random.value;
            }
            else
                particleTimer -= deltaTime;
        }

        internal override void SetMoveVector(Vector2 moveVector, float speedMultiplier) {
            // Only direction is kept from moveVector; its length comes from speedMultiplier,
            // reduced by airborneSpeedMultiplier in the air, and is written straight into
            // velocity.
            moveVector.Normalize();
            moveVector *= speedMultiplier;

            if (!IsGrounded)
                moveVector *= airborneSpeedMultiplier;

            velocity = moveVector;
            DesiredMoveDirection = moveVector;

            FireOnMove(moveVector);
        }

        public void FollowTarget(Entity e, float force) {
            TargetDir = e.Position - Position;
            // Force is capped by the distance: force 5 with the target 2 away gives 2. TargetDir
            // itself is not normalized.
            TargetForce = Mathf.Min(force, TargetDir.magnitude);
        }

        /// <summary>
        /// Jumps even in the air; only the ground scuff depends on being grounded.
        /// </summary>
        public override void Jump(float multiplier = 1f) {
            FireJumpEvent();
            SetShadowEnabled(true);

            if (IsGrounded)
                ScuffleGround();

            JumpVelocity = CalculateJumpVerticalSpeed(multiplier * jumpHeight);
        }

        /// <summary>
        /// Pickups ignore all damage and are skipped by every scan.
        /// </summary>
        internal override bool ShouldDamageIgnore(Entity e, AttackDirection attackDir) {
            return true;
        }

        protected override bool ShouldBypassScan(Entity e, AttackDirection attackDir) {
            return true;
        }

        private bool CollectPickup(Collider2D other) {
            var actor = EntityManager.GetActorByCollider(other);

            if (!IsAbleToPickup(actor))
                return false;

            // Demo mode never tallies records, and elsewhere only players do.
            switch (m_GameMode) {
                case GameMode.Demo:
                    break;
                default:
                    if (actor.IsPlayer)
                        ServiceLocator<RecordsProvider>.GetService().TallyRecord(m_PickupRecordType);

                    break;
            }

            // The event is queued before the effect applies and before deactivation.
            EventManager.QueueGlobalEvent(new PickupCollectedEvent(this, transform.position));
            PickupEffect(actor);
            PlaySound();
            gameObject.SetActive(false);
            return true;
        }

        private void PlaySound() {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(m_PickupSoundType, Position);
        }

        /// <summary>
        /// Accepts an actor only if it is alive, vulnerable, on stage, not one of the listed types,
        /// and vertically overlapping the pickup.
        /// </summary>
        protected virtual bool IsAbleToPickup(Actor a) {
            if (!a)
                return false;

            bool isActorAbove = false;

            // Whichever of the two stands higher by YOffset must have its graphic base at or below
            // the other's graphic top; equal offsets take the first branch.
            if (a.GetYOffset() >= GetYOffset())
                isActorAbove = GetGraphicTopPoint().y >= a.GraphicPosition.y;
            else
                isActorAbove = a.GetGraphicTopPoint().y >= GraphicPosition.y;

            return a.IsAlive
                && a is not Briralio.Pickup
                && a is not Jukebox
                && a is not Shockwave
                && a is not Heftable
                && a is not Kickable
                && a is not FallingHazard
                && a is not Boomshroom
                && a.IsInVulnerableState() 
                && a.HasEnteredStage
                && isActorAbove;
        }

        public abstract void PickupEffect(Actor a);

        private void OnDrawGizmos() {
            // Fetched here because gizmos also draw in the editor, before StartSetup has run.
            boxCollider = GetComponent<BoxCollider2D>();

            if (!boxCollider)
                return;

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position + new Vector3(Offset.x, Offset.y), Size);
        }
    }
}
