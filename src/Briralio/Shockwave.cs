/*
 * An Actor that drops into the stage as soon as it starts and runs a chase state bounded by
 * maxDuration and radius. It queues trail particles every other frame. After entering, each update
 * overlaps its collider's box against the player mask and hits each grounded actor once per
 * enable. It reverts to its default state on reaching the top 40% of the view. ShouldDamageIgnore
 * and ShouldBypassScan return true for every entity.
 */
using System.Collections.Generic;
using UnityEngine;
using ATTRIB = UnityEngine.SerializeField;
using SPACE = UnityEngine.SpaceAttribute;
using HEADER = UnityEngine.HeaderAttribute;

namespace Briralio
{
    /// <summary>
    /// A ground shockwave that damages grounded players it passes over.
    /// </summary>
    public class Shockwave : Actor
    {
        #region Fields

        [HEADER("Shockwave")]
        [ATTRIB] private float damageDelay = 0.1f;
        private const int SHOCKWAVE_PARTICLE_COUNT = 3;

        [SPACE, ATTRIB]
        private float maxDuration = 5f;

        [ATTRIB]
        private float radius = 2f;

        private float timer;

        // Hit Box
        private BoxCollider2D boxCollider;

        // Set of entities that have already been hit
        private HashSet<Entity> hitEntities = new HashSet<Entity>();

        private const float SLOW_GRAVITY = -5f;

        #endregion

        #region Mono

        #endregion

        #region Init

        protected override void AwakeSetup()
        {
            base.AwakeSetup();
        }

        protected override void StartSetup()
        {
            CacheComponents();
            // Activate disables this collider itself, but its size and offset still define the
            // overlap box used for damage.
            boxCollider = GetComponent<BoxCollider2D>();

            InitializeAttackData();
            InitializeDamageInfo();
            // Runs after the collider is cached, because Activate disables it.
            Activate();
        }

        protected override void SetupUniqueFSMStates()
        {
            FSM.AddState(ActionType.Idle, new AI.State_Idle());
            // The DropIn action runs State_Chase, given the serialized maxDuration and radius.
            FSM.AddState(ActionType.DropIn, new AI.State_Chase(maxDuration, radius));
        }

        #endregion

        protected override void Enable()
        {
            // Clearing the hit set on enable lets a reused shockwave hit each player again.
            hitEntities.Clear();
            base.Enable();
        }

        protected override void Disable()
        {
            base.Disable();
        }

        #region Updates

        public override void m_Update(float deltaTime)
        {
            // Particles are queued before the base update and before the stage is entered.
            EmitParticle();

            base.m_Update(deltaTime);

            if (!HasEnteredStage)
                return;

            // If we enter the top 40% of the screen at any point...end the attack.
            if (GameCamera.m_Camera.WorldToViewportPoint(Position3D).y >= 0.6f)
            {
                RevertToDefaultState(false);
                return;
            }
            
            SplashDamage();
        }

        void EmitParticle()
        {
            // Queues an effect only on even frame counts, halving the trail rate.
            if (Time.frameCount % 2 == 0)
                ServiceLocator<ParticleFXProvider>.GetService()
                              .EnqueueEffect(ParticleType.Shocktrail, Position);
        }

        void SplashDamage()
        {
            // An unrotated box at the position plus the collider offset, limited to the player
            // mask. Without a collider, Size is zero.
            var cols = Physics2D.OverlapBoxAll(Position + Offset, Size, 0, Masks.Player);
            
            for (int i = 0; i < cols.Length; i++)
            {
                var ai = EntityManager.GetActorByCollider(cols[i]);
                // An airborne actor is skipped here and can still be hit on a later update if it
                // lands inside the box.
                if (!ai || !ai.IsGrounded)
                    continue;

                SplashDamage(ai);
            }
        }

        void SplashDamage(Actor a)
        {
            // HashSet.Add returns false for an actor already hit, so each actor takes damage at
            // most once per enable.
            if (!hitEntities.Add(a))
                return;

            ServiceLocator<ParticleFXProvider>.GetService()
                          .EnqueueEffect(ParticleType.Shockwave, Position, SHOCKWAVE_PARTICLE_COUNT);

            a.Hit(new DamageInfo(this, a, AttackPower, type: DamageType.Shockwave, isKnockback: true));
            PlayHitSound();
        }

        #endregion

        #region Physics

        #endregion

        internal override bool ShouldDamageIgnore(Entity e, AttackDirection attackDir)
                => true;

        protected override bool ShouldBypassScan(Entity e, AttackDirection attackDir)
                => true;

        void Activate()
        {
            // A shockwave already on stage does not enter again.
            if (HasEnteredStage)
                return;

            boxCollider.enabled = false;
            EnterStage(EnterStageType.DropIn);
            PlayWaveBeginSound();
        }

        void PlayWaveBeginSound()
        {
            ServiceLocator<SFXProvider>.GetService()
                          .EnqueueSound(SoundType.RockSmash, Position);
        }

        void PlayHitSound()
        {
            ServiceLocator<SFXProvider>.GetService()
                          .EnqueueSound(SoundType.GroundPound, Position);
        }
        
        public override bool IsCapableOfBeingThrown() => false;

        void OnDrawGizmos()
        {
            // Looks up the collider itself, since gizmos can draw in the editor before StartSetup
            // has cached it.
            boxCollider = GetComponent<BoxCollider2D>();
            if (!boxCollider)
                return;

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position + new Vector3(Offset.x, Offset.y, 0),
                Size);
        }

        /// <summary>
        /// Size and Offset fall back to zero without a collider, so the overlap and the gizmo
        /// shrink to a point.
        /// </summary>
        private Vector2 Size => boxCollider ? boxCollider.size : Vector2.zero;
        private Vector2 Offset => boxCollider ? boxCollider.offset : Vector2.zero;

        protected override float ShadowInterpolator => 0.1f;
    }
}
