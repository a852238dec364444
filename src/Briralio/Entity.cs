/*
 * Provides a base for 2D scene objects that jump by lifting a child sprite renderer above the root
 * transform, while a shadow stays on the ground line beneath them. Vertical position is built from
 * per-type offsets: GetYOffset sums the dictionary entries, and the GroundLevel type is kept apart
 * in groundLevelAdjust to raise the landing floor. Unity's Update integrates jump velocity and
 * gravity into the Jump offset each frame, and m_Update flips the sprite, updates the avatar and
 * updates the shadow. Awake caches components and creates the shadow. Start runs StartSetup, then
 * waits until the end of the frame before IsReadyForUpdate can become true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Can be anything that can move, attack, or defend. 
    /// This will automatically instantiate its shadow from the shadow prefab.
    /// </summary>
    [SelectionBase]
    public class Entity : MonoBehaviour, IComparable<Entity>
    {
        [SerializeField]
        EntityType entityType;
        
        /// <summary>
        /// Use this to support extra vertical nudge up and left/right scale
        /// </summary>
        [SerializeField]
        Vector2 spriteSizeAdjust = Vector2.zero;
        /// <summary>
        /// Cached sprite size; GetWidth and GetHeight refresh it from the current sprite, then add
        /// spriteSizeAdjust scaled by the avatar's DefaultScaleMultiplier.
        /// </summary>
        Vector2 spriteSize = Vector2.one;

        [Header("Shadow")]
        [SerializeField]
        protected SpriteRenderer shadowPrefab; //shadow prefab that will be turned into an instance 

        /// <summary>
        /// Holds the summed offset total taken at the start of the last vertical step or ground
        /// set; the child renderer's local y is set to it, and GetPivotVector adds it to
        /// Position.y.
        /// </summary>
        protected float GraphicOffset; //this will act as my y offset
        
        /// <summary>
        /// Set only through AddOffset or ClearOffset with OffsetType.GroundLevel and never stored
        /// in the dictionary, so it moves the floor that m_CurrentGroundLevel reports rather than
        /// adding directly to the graphic.
        /// </summary>
        float groundLevelAdjust = 0; //Variation from the StageGroundLevel

        /// <summary>
        /// Raised from OnDisable during play, before the entity is removed from EntityManager.
        /// </summary>
        public event EventHandler OnWillDisable;
        /// <summary>
        /// Raised by Jump, ForceJump and FireJumpEvent, whether or not the entity is grounded.
        /// </summary>
        public event EventHandler OnJump;

        /// <summary>
        /// Converts weight into shake strength in ShakeCamera; for example, weight 20 gives 0.3.
        /// </summary>
        private const float WEIGHT_SHAKE_RATIO = 0.015f;
        private const float CLASSIC_PLUS_MULTIPLIER = 1.5f;
        private const float ONSLAUGHT_ROUND_SPEED_ADD = 0.5f;
        private const float DEFAULT_MULTIPLIER = 1.1f;
        /// <summary>
        /// Jump scales this by its multiplier; at multiplier 1 the launch speed is sqrt(2 * 9.8 *
        /// 0.5) ≈ 3.13.
        /// </summary>
        internal const float BASE_JUMP_HEIGHT = 0.5f;
        internal const float GRAVITY = -9.8f;
        protected const float HALF = 0.5f;
        protected const string ENEMY_TAG = "Enemy";
        private const string LOG_TAG = "Entity";

        /// <summary>
        /// Shared by every entity; the "speed" console command rewrites it and
        /// GetGameModeMultiplier multiplies by it.
        /// </summary>
        private static float baseEntityUpdateSpeed = 1f;
        protected static ILogger m_Logger = new Logger(Debug.unityLogger);

        #region Lifecycle

        /// <summary>
        /// Shared across all instances and incremented atomically, so the first ID handed out is 1.
        /// </summary>
        private static int counter = 0;

        protected float JumpAcceleration = -9.8f;
        /// <summary>
        /// Scales dt equally in the position step and the velocity step, so the arc plays faster
        /// without changing the launch speeds.
        /// </summary>
        protected const float JUMP_DELTA_TIME_MULTIPLIER = 1.5f;
        /// <summary>
        /// Positive means rising; IsGrounded requires it to be zero or below.
        /// </summary>
        public float JumpVelocity { get; protected set; }
        /// <summary>
        /// Set to 0.5 when the thrown and lunge states are entered, and counted down by their
        /// updates with no clamp at zero.
        /// </summary>
        protected float jumpTimer = 0f;
        /// <summary>
        /// Per-instance gravity used in the integration step; SetGravity changes it, while launch
        /// speeds in CalculateJumpVerticalSpeed use the GRAVITY constant.
        /// </summary>
        private float gravity = -9.8f;

        /// <summary>
        /// One value per offset type; AddOffset overwrites the value, so a type contributes once to
        /// the GetYOffset sum.
        /// </summary>
        protected Dictionary<OffsetType, float> offsetDictionary = new Dictionary<OffsetType, float>(new OffsetTypeComparer());

        /// <summary>
        /// Stays null when no shadow prefab is assigned; every shadow method checks it first.
        /// </summary>
        protected SpriteRenderer shadowInstance = null;
        /// <summary>
        /// Reused every frame; UpdateShadow only recomputes its alpha before assigning it to the
        /// shadow.
        /// </summary>
        Color targetShadowColor;
        Color defaultShadowColor;
        /// <summary>
        /// Each construction takes the next value from the shared counter, which gives CompareTo
        /// its creation ordering.
        /// </summary>
        public Entity()
        {
            this.m_ID = GetUniqueID();
        }

        void OnEnable()
        {
            // Registers with EntityManager before the subclass Enable hook runs.
            EntityManager.EnqueueObserver(this);
            Enable();
        }

        void OnDisable()
        {
            // Outside play mode nothing is fired or deregistered, so disabling in the editor
            // leaves the manager and listeners untouched.
            if (!Application.isPlaying)
            {
                return;
            }

            // Fired before RemoveObserver, so listeners run while the entity is still registered.
            OnWillDisable.Fire(this, EventArgs.Empty);

            EntityManager.RemoveObserver(this);
            Disable();
        }

        //physics or animation code should go here
        void Update()
        {
            // Vertical motion runs on Unity's frame time here, separately from the deltaTime
            // passed to m_Update.
            UpdateVerticalVelocity(Time.deltaTime);
        }
        #endregion

        /// <summary>
        /// False until the Start coroutine has passed its end-of-frame wait, and false again
        /// whenever the component is disabled.
        /// </summary>
        public virtual bool IsReadyForUpdate { get { return isSetup && enabled; } }

        //we want to make sure our stats are balanced (the enemy is the one who will be affected)
        protected float GetGameModeMultiplier ()
        {
            // Players get 1.1 and others 1. With base speed 1: ClassicPlus gives an enemy 1.5 and
            // a player 1.65; the default mode gives 1.1 and 1.21. Onslaught adds 0.5 per
            // completion outside the base scaling, so an enemy after 2 completions gets 1.1 + 1.0
            // = 2.1.
            float playerMult = IsPlayer ? DEFAULT_MULTIPLIER : 1f;
            switch (m_GameMode)
            {
                case GameMode.ClassicPlus:
                    return baseEntityUpdateSpeed * playerMult * CLASSIC_PLUS_MULTIPLIER;
                case GameMode.Onslaught:
                    return baseEntityUpdateSpeed * playerMult * DEFAULT_MULTIPLIER + ONSLAUGHT_ROUND_SPEED_ADD * BattleArea_Onslaught.completions;
                default:
                    return baseEntityUpdateSpeed * playerMult * DEFAULT_MULTIPLIER;
            }
        }

        /// <summary>
        /// The base version only forwards to UpdateEntity; overrides can run extra work around it.
        /// </summary>
        public virtual void m_Update(float deltaTime)
        {
            UpdateEntity(deltaTime);
        }

        protected void UpdateEntity(float deltaTime)
        {
            // A zero step or a missing renderer skips flipping, the avatar update and the shadow
            // update together.
            if (Mathf.Abs(deltaTime) < float.Epsilon || !m_Renderer)
            {
                return;
            }

            UpdateSpriteFlip();

            if (m_Avatar)
            {
                m_Avatar.m_Update(deltaTime);
            }

            // Runs after the avatar update, so the shadow copies the renderer state left by that
            // update.
            UpdateShadow();
        }

        /// <summary>
        /// Applies the jump velocity and gravity to the jump offset and moves the graphic accordingly.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        protected void UpdateVerticalVelocity(float deltaTime)
        {
            if (Mathf.Abs(deltaTime) < float.Epsilon || !m_Renderer)
            {
                return;
            }

            // This is the offset total before this step's jump update. The graphic is placed at
            // the end using that earlier total.
            GraphicOffset = GetYOffset();

            //Only move graphic if entity is a child
            if (m_Renderer.transform != transform)
            {
                // On the floor, velocity is zeroed and the Jump offset is pinned to the floor, so
                // raising groundLevelAdjust lifts a grounded entity on the next step.
                if (IsGrounded)
                {
                    JumpVelocity = 0;
                    AddOffset(OffsetType.Jump, m_CurrentGroundLevel);
                }
                else
                {
                    // Explicit Euler step clamped at the floor; for example, offset 0.2, velocity
                    // 2 and dt 0.02 give 0.2 + 2 * 0.02 * 1.5 = 0.26.
                    AddOffset(OffsetType.Jump, Mathf.Max(m_CurrentGroundLevel, GetYOffset(OffsetType.Jump) + JumpVelocity * deltaTime * JUMP_DELTA_TIME_MULTIPLIER));

                    // Fires the landing effect on the step where the offset reaches the floor.
                    if (HasEnteredStage && GetYOffset(OffsetType.Jump) <= m_CurrentGroundLevel)
                    {
                        ScuffleGround();
                    }
                }

                // Applied on grounded steps too, so a grounded entity ends the step with a small
                // negative velocity (-9.8 * 0.02 * 1.5 = -0.294 at dt 0.02), which keeps
                // IsGrounded true until the next reset.
                JumpVelocity += gravity * deltaTime * JUMP_DELTA_TIME_MULTIPLIER;

                m_Renderer.transform.localPosition = new Vector3(0, GraphicOffset, 0);
            }
        }

        #region Helpers

        protected virtual void Enable() { }
        protected virtual void Disable() { }

        void Awake()
        {
            // Subscribed in Awake and removed only in OnDestroy, so the stage-start listener
            // survives enable and disable cycles.
            SubscribeLifetimeEvents(true);

            // May be null, but StartSetup, FlashColor, PunchScale and the stage-start handler use
            // it without a check, so an Avatar component is required.
            m_Avatar = GetComponent<Avatar>();
            m_Collider = GetComponent<Collider2D>();
            // Searches this object first, then its children; if the renderer sits on the root
            // itself, vertical offsets never move the graphic.
            m_Renderer = GetComponentInChildren<SpriteRenderer>();
            if (m_Renderer)
            {
                // Reads the sprite directly, so a renderer found here must already have a sprite.
                spriteSize = m_Renderer.sprite.bounds.size;
                m_RendererBounds = m_Renderer.bounds;
                // Only the width of the cached bounds gets the size adjust. Their size is taken
                // once; ClosestPointOnBounds moves them to the sprite's current centre.
                m_RendererBounds.size = new Vector3(m_RendererBounds.size.x + spriteSizeAdjust.x, m_RendererBounds.size.y, m_RendererBounds.size.z);
                // Copies the facing set in the editor into ShouldFlip: flipX true passes -1, which
                // means facing left.
                UpdateSpriteFlip(m_Renderer.flipX ? -1 : 1); 
            }

            //Create our shadow
            SetupShadow();

            // The subclass hook runs last, once the components and the shadow exist.
            AwakeSetup();
        }

        protected virtual void AwakeSetup() { }

        bool isSetup = false;
        IEnumerator Start()
        {
            StartSetup();

            // Keeps isSetup false until the end of the first frame, after StartSetup has placed
            // the entity on the ground.
            yield return YieldUtility.EndOfFrame;

            isSetup = true;
        }

        protected virtual void StartSetup ()
        {
            // Places the Jump offset at the current floor before any update runs.
            PrepareGroundLevel();
            m_Avatar.enabled = true; //this is our way to create our avatar
        }

        void OnDestroy()
        {
            SubscribeLifetimeEvents(false);
            Destroy();
        }

        protected virtual void Destroy() { }

        /// <summary>
        /// Subclasses that override this receive the same true and false calls from Awake and
        /// OnDestroy.
        /// </summary>
        protected virtual void SubscribeLifetimeEvents(bool shouldSubscribe)
        {
            if (shouldSubscribe)
            {
                EventManager.AddGlobalListener<StageManagerStartEvent>(HandleOnStageManagerStart);
            }
            else
            {
                EventManager.RemoveGlobalListener<StageManagerStartEvent>(HandleOnStageManagerStart);
            }
        }

        /// <summary>
        /// Plays the landing sound and particle effect only when the current floor equals the stage
        /// floor, meaning groundLevelAdjust is about zero; the effect is placed 0.1 below Position.
        /// </summary>
        protected void ScuffleGround ()
        {
            if (!HasEnteredStage) return;
            if (Mathf.Abs(m_CurrentGroundLevel - StageGroundLevel) < float.Epsilon) //only on ground level
            {
                ServiceLocator<SFXProvider>.GetService().EnqueueSound(StageManager.m_GroundLandSoundType, Position, 1f, 1f);
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(StageManager.m_GroundLandEffectType, Position + Vector2.up * -0.1f, 1, false);
            }
        }

        protected void PrepareGroundLevel ()
        {
            SetToGroundLevel(m_CurrentGroundLevel);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Sets the Jump offset to f as an absolute value and moves the graphic at once;
        /// JumpVelocity is left unchanged.
        /// </summary>
        internal void SetToGroundLevel (float f)
        {
            AddOffset(OffsetType.Jump, f);
            GraphicOffset = GetYOffset();
            if (m_Renderer.transform != transform)
            {
                m_Renderer.transform.localPosition = new Vector3(0, GraphicOffset, 0);
            }
        }

        /// <summary>
        /// Moves the root transform in its local space, using Transform.Translate's default.
        /// </summary>
        public void Translate(Vector2 moveVector)
        {
            transform.Translate(moveVector);
        }

        /// <summary>
        /// Start Jump
        /// </summary>
        public virtual void Jump (float multiplier = 1f)
        {
            // For example, 0 is raised to 0.1, which gives a height of 0.05 and a launch speed of
            // about 0.99.
            multiplier = Mathf.Clamp(multiplier, 0.1f, 50f); //take into account variation
            OnJump.Fire(this, EventArgs.Empty);
            // The landing puff plays only for a jump taken from the ground; a jump in the air
            // still overwrites the velocity.
            if (IsGrounded)
            {
                ScuffleGround();
            }

            JumpVelocity = CalculateJumpVerticalSpeed(BASE_JUMP_HEIGHT * multiplier);
        }

        /// <summary>
        /// Jumps to the given height and enables the shadow
        /// </summary>
        /// <param name="jumpHeight">Jump height.</param>
        public void ForceJump(float jumpHeight)
        {
            // Unlike Jump, this takes an absolute height instead of a multiplier and forces the
            // shadow on.
            jumpHeight = Mathf.Clamp(jumpHeight, 0.1f, 50f); //take into account variation
            OnJump.Fire(this, EventArgs.Empty);
            if (IsGrounded)
            {
                ScuffleGround();
            }
            SetShadowEnabled(true);
            JumpVelocity = CalculateJumpVerticalSpeed(jumpHeight);
        }

        /// <summary>
        /// Sets the velocity directly, with no clamp and no OnJump event.
        /// </summary>
        internal void UpdateJumpVelocity (float f)
        {
            JumpVelocity = f;
        }

        protected void FireJumpEvent ()
        {
            OnJump.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base version does nothing; subclasses react to being thrown.
        /// </summary>
        internal virtual void Thrown (Actor thrower)
        {
        }

        protected virtual void ThrownState_Enter ()
        {
            jumpTimer = 0.5f;
            // A height of 0.75 gives a launch speed of sqrt(14.7) ≈ 3.83.
            JumpVelocity = CalculateJumpVerticalSpeed(0.75f);
        }

        protected virtual void ThrownState_Update (float deltaTime)
        {
            jumpTimer -= deltaTime;
            UpdateSpriteFlip(ForwardDir.x);
        }

        protected virtual void ThrownState_Exit ()
        {
        }

        protected virtual void LungeState_Enter ()
        {
            jumpTimer = 0.5f;
            // A height of 0.5 gives a launch speed of about 3.13, the same as a default Jump.
            JumpVelocity = CalculateJumpVerticalSpeed(0.5f);
        }

        protected virtual void LungeState_Update (float deltaTime)
        {
            jumpTimer -= deltaTime;
            UpdateSpriteFlip(ForwardDir.x);
        }

        protected virtual void LungeState_Exit ()
        {
        }

        /// <summary>
        /// Replaces the value rather than adding to it: calling AddOffset(Jump, 0.3) twice leaves
        /// 0.3. GroundLevel goes to groundLevelAdjust instead of the dictionary.
        /// </summary>
        public void AddOffset (OffsetType type, float amount)
        {
            if (type == OffsetType.GroundLevel)
            {
                groundLevelAdjust = amount;
                return;
            }
            if (offsetDictionary.ContainsKey(type))
            {
                offsetDictionary[type] = amount;
            }
            else
            {
                offsetDictionary.Add(type, amount);
            }
        }

        public void ClearOffset (OffsetType type)
        {
            if (type == OffsetType.GroundLevel)
            {
                groundLevelAdjust = 0;
            }
            // Removing a type that is not present does nothing.
            offsetDictionary.Remove(type);
        }

        internal void CopyOffset(OffsetType type, Entity e)
        {
            // If e has no entry for the type, an entry of 0 is created here.
            AddOffset(type, e.GetYOffset(type));
        }

        private void SetupShadow()
        {
            if (!shadowPrefab) return;

            // The default alpha caps the shadow's opacity; the target color starts fully
            // transparent.
            defaultShadowColor = new Color(shadowPrefab.color.r, shadowPrefab.color.g, shadowPrefab.color.b, 0.5411f);
            targetShadowColor = new Color(shadowPrefab.color.r, shadowPrefab.color.g, shadowPrefab.color.b, 0f);

            // Parented to the root rather than the renderer, so the shadow stays on the ground
            // line while the graphic rises.
            shadowInstance = Instantiate(shadowPrefab, transform);
        }

        protected void UpdateShadow ()
        {
            if (shadowInstance)
            {
                // Copies the renderer's visibility and sorting each update and draws one order
                // below it.
                shadowInstance.enabled = m_Renderer.enabled;
                shadowInstance.sortingLayerID = m_Renderer.sortingLayerID;
                shadowInstance.sortingOrder = m_Renderer.sortingOrder - 1;

                shadowInstance.transform.localPosition = new Vector2(0, m_CurrentGroundLevel);
                // Lerp clamps its t to the range 0 to 1. An offset of 1 with interpolator 0.3
                // gives 0.7; an offset of 1/0.3 ≈ 3.33 or more gives 0.
                float distToGroundInterpolated = Mathf.Lerp(1, 0, GetYOffset() * ShadowInterpolator);
                // Grows uniformly from 1 to 2 as the entity rises; at 0.7 the scale is 1.3.
                shadowInstance.transform.localScale = new Vector3(1f + 1f * (1 - distToGroundInterpolated), 1f + 1f * (1 - distToGroundInterpolated), 1f + 1f * (1 - distToGroundInterpolated));

                if (!HasEnteredStage)
                {
                    targetShadowColor.a = 0f;
                }
                else
                {
                    // Follows the fainter of the default alpha and the renderer's alpha, faded by
                    // height; for example, min(0.5411, 1) * 0.7 ≈ 0.38.
                    targetShadowColor.a = Mathf.Min(defaultShadowColor.a, m_Renderer.color.a) * distToGroundInterpolated;
                }

                shadowInstance.color = targetShadowColor;
            }
        }

        internal void SetShadowEnabled (bool value)
        {
            if (shadowInstance)
            {
                shadowInstance.enabled = value;
            }
        }

        void HandleOnStageManagerStart(GameEvent e)
        {
            //Disable our masks in between arenas
            m_Avatar.SetMasksEnabled(StageManager.ShouldAlwaysUseMasks);
        }

        internal void FlashColor (Color c)
        {
            m_Avatar.FlashColor(c);
        }

        /// <summary>
        /// Avatar.PunchScale takes the amount first, then the color.
        /// </summary>
        internal void PunchScale(Color c, float amount = 0.2f)
        {
            m_Avatar.PunchScale(amount, c);
        }

        internal void ShakeCamera (float weight)
        {
            // A weight of zero or less queues no shake.
            if (weight > 0)
            {
                EventManager.QueueGlobalEvent(new CameraShakeEvent(this, Position, weight * WEIGHT_SHAKE_RATIO, 0.25f, 0f));
            }
        }

        protected void HitEffect ()
        {
            PunchScale(hurtColor);
        }

        protected void SpecialPickupEffect()
        {
            PunchScale(specialPickupColor);
        }

        protected void HealEffect()
        {
            PunchScale(healColor);
        }

        #endregion

        #region Queries

        /// <summary>
        /// Applies the stored facing to the renderer; UpdateSpriteFlip(float) only records it.
        /// </summary>
        public void UpdateSpriteFlip()
        {
            m_Renderer.flipX = ShouldFlip;
        }

        public void UpdateSpriteFlip (float moveX)
        {
            // A near-zero moveX keeps the previous facing, so stopping does not turn the sprite
            // back to the right.
            if (Mathf.Abs(moveX) > float.Epsilon)
            {
                ShouldFlip = moveX < 0;
            }
        }

        //Hack
        internal void SetGravity (float f = GRAVITY)
        {
            // The default restores GRAVITY; only the integration in UpdateVerticalVelocity reads
            // this value.
            gravity = f;
        }

        /// <summary>
        /// Solves v² = 2gh for v, so the apex height is h in continuous motion; for h = 0.5, v =
        /// sqrt(9.8) ≈ 3.13.
        /// </summary>
        protected float CalculateJumpVerticalSpeed (float targetJumpHeight)
        {
            // From the jump height and gravity we deduce the upwards speed 
            // for the character to reach at the apex.
            return Mathf.Sqrt(-2 * GRAVITY * targetJumpHeight);
        }
        #endregion
        #region Info

        [CUDLR.Command("speed", "sets the entity speed", isCheat: true)]
        public static void SetEntityUpdateSpeed (string [] args)
        {
            // A missing or unparsable argument logs usage and leaves the speed unchanged.
            if (args.Length < 1)
            {
                CUDLR.Console.Log("expected : object print <float>");
                return;
            }

            float speed;
            if (!float.TryParse(args[0], out speed))
            {
                CUDLR.Console.Log("expected : object print <float>");
                return;
            }

            // Static, so the new speed applies to every entity through GetGameModeMultiplier.
            baseEntityUpdateSpeed = speed;
            CUDLR.Console.Log("Base entity update speed now " + baseEntityUpdateSpeed);
        }

        protected GameMode m_GameMode { get { return GameManager.m_GameMode; } }

        #region Identifiers
        public int m_ID { get; private set; }
        private static int GetUniqueID()
        {
            return Interlocked.Increment(ref counter);
        }
        /// <summary>
        /// Orders entities by creation; a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(Entity other)
        {
            return m_ID.CompareTo(other.m_ID);
        }

        public EntityType m_EntityType { get { return entityType; } }

        public bool IsPlayer { get { return CompareTag("Player"); } }

        /// <summary>
        /// The base version returns false, so IsVulnerableToSpecials is false unless a subclass
        /// overrides this.
        /// </summary>
        public virtual bool IsAlive { get { return false; } }
        #endregion

        #region Accessors

        public Vector3 Position3D { get { return transform.position; } }
        public Vector2 Position { get { return transform.position; } }

        /// <summary>
        /// Falls back to GraphicPosition, which in turn falls back to Position when there is no
        /// renderer.
        /// </summary>
        public Vector2 Center { get { return m_Renderer != null ? m_Renderer.bounds.center : GraphicPosition; } }
        public Vector2 GraphicPosition { get { return m_Renderer != null ? m_Renderer.transform.position : Position; } }
        public Avatar m_Avatar { get; private set; }
        public SpriteRenderer m_Renderer { get; private set; }
        public Collider2D m_Collider { get; private set; }
        public Color DefaultColor { get { return m_Avatar ? m_Avatar.DefaultColor : Color.white; } }
        public Color PortraitColor { get { return m_Avatar ? m_Avatar.PortraitColor : Color.black; } }

        /// <summary>
        /// True means facing left; ForwardDir and ForwardDirMultiplier both derive from it.
        /// </summary>
        protected bool ShouldFlip { get; private set; }
        public Vector2 ForwardDir { get { return ShouldFlip ? Vector2.left : Vector2.right; } }
        public int ForwardDirMultiplier { get { return ShouldFlip ? -1 : 1; } }

        /// <summary>
        /// Both conditions must hold: right after Jump the offset is still at the floor, but a
        /// positive velocity keeps this false.
        /// </summary>
        public bool IsGrounded { get { return JumpVelocity <= 0f && GetYOffset(OffsetType.Jump) <= m_CurrentGroundLevel; } }
        /// <summary>
        /// The same test as IsGrounded, but against the stage floor, ignoring groundLevelAdjust.
        /// </summary>
        public bool IsGroundedAtStageGroundLevel { get { return JumpVelocity <= 0f && GetYOffset(OffsetType.Jump) <= StageGroundLevel; } }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers alter GetYOffset directly.
        /// </summary>
        public Dictionary<OffsetType, float> OffsetDictionary { get { return offsetDictionary; } }

        /// <summary>
        /// Taken as on stage once the renderer's sorting layer equals Layers.Default; until then
        /// the shadow stays invisible and landings make no effect.
        /// </summary>
        public virtual bool HasEnteredStage { get { return m_Renderer.sortingLayerID == Layers.Default; } }

        /// <summary>
        /// With 0.3, the shadow fades out fully at an offset of about 3.33.
        /// </summary>
        protected virtual float ShadowInterpolator { get { return 0.3f; } }

        #region Ground Level
        /// <summary>
        /// The floor used for landing, grounding and shadow placement: the stage ground level plus
        /// the GroundLevel adjustment.
        /// </summary>
        internal float m_CurrentGroundLevel { get { return StageGroundLevel + groundLevelAdjust; } }
        float StageGroundLevel { get { return StageManager.GroundLevel; } }

        #endregion

        #region Movement

        internal virtual bool IsAttackBusy { get { return false; } }

        internal virtual bool IsMoveBusy { get { return false; } }

        internal virtual bool IsRollBusy { get { return false; } }

        internal virtual float AttackJumpReachMultiplier { get { return 1f; } }

        #endregion

        protected bool IsFriendlyFire { get { return GameManager.friendlyFire; } }

        protected static readonly Color warningColor = new Color(0.5f, 0f, 0);
        protected static readonly Color hurtColor = new Color(1, 0, 0);
        protected static readonly Color healColor = new Color(0, 1, 0);
        protected static readonly Color specialPickupColor = new Color(0, 1, 1);

        public bool IsInView
        {
            get
            {
                if (!Camera.main) return false;

                Vector2 screenPoint = Camera.main.WorldToViewportPoint(Position);
                // The bounds are exclusive, so a point exactly on the viewport edge counts as out
                // of view; this tests the root position.
                return screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
            }
        }

        public bool IsVisible
        {
            get
            {
                if (!Camera.main) return false;

                Vector2 screenPoint = Camera.main.WorldToViewportPoint(GraphicPosition);
                // Tests the graphic position, so a jumping entity can be visible while its root is
                // out of view.
                return screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
            }
        }
        #endregion

        #region Calculations
        /// <summary>
        /// None is 0; Front and Behind match the sign of ForwardDirMultiplier; Below falls to the
        /// half-width default in GetWidthRelativeToPivot.
        /// </summary>
        public enum AttackDirection { None, Front = 1, Behind = -1, Below = -2 }

        /// <summary>
        /// Determines if the entity should play its near state (intimidation/attack animation)
        /// </summary>
        /// <param name="e">Entity to test range.</param>
        /// <param name="range">Range.</param>
        public bool IsNear(Entity e, float range = 1f)
        {
            // A box test with half the vertical reach: with range 1, |dx| ≤ 1 and |dy| ≤ 0.5.
            return Mathf.Abs(e.Position.x - Position.x) <= range && Mathf.Abs(e.Position.y - Position.y) <= range * HALF;
        }

        protected virtual bool IsFacing (Vector2 pos)
        {
            return true;
        }

        public virtual bool IsVulnerableToSpecials ()
        {
            // Requires IsAlive plus any one of the three visibility tests.
            return IsAlive && (IsInView || IsVisible || m_Renderer.isVisible);
        }

        public Vector2 ClosestPointOnBounds(Vector2 pos)
        {
            if (m_Renderer)
            {
                // The cached size, with its adjusted width, is moved onto the renderer's current
                // centre; ClosestPoint returns pos itself when pos is inside.
                m_RendererBounds.center = m_Renderer.bounds.center;
                return m_RendererBounds.ClosestPoint(pos);
            }

            return Position;
        }

        protected Bounds m_RendererBounds;

        public virtual bool IsCapableOfBeingThrown ()
        {
            return false;
        }

        internal bool IsOnDesiredSide(Entity e, int sideInt)
        {
            // Unity's Mathf.Sign gives 1 for 0. Returns true when the sign of e's x offset differs
            // from sideInt: with e to the right, sideInt 1 gives false and -1 gives true.
            return Mathf.Abs(Mathf.Sign(e.Position.x - Position.x) - sideInt) > float.Epsilon;
        }

        #region Jump Calculations

        public float GetYOffset()
        {
            // Sums every dictionary entry; groundLevelAdjust is not part of this total.
            if (offsetDictionary == null || offsetDictionary.Count == 0) return 0;
            float f = 0;
            foreach (var kvp in offsetDictionary)
            {
                f += kvp.Value;
            }
            return f;
        }

        public float GetYOffset(OffsetType type)
        {
            // A missing type reads as 0.
            if (offsetDictionary.Count == 0) return 0;
            float h;
            if (offsetDictionary.TryGetValue(type, out h))
                return h;
            else
            {
                return 0;
            }
        }
        #endregion

        #region Positional Queries
        public Vector2 GetGraphicTopPoint ()
        {
            return GraphicPosition + Vector2.up * GetHeight();
        }

        public Vector2 GetGraphicMidPoint ()
        {
            return GraphicPosition + Vector2.up * GetHalfHeight();
        }

        /// <summary>
        /// Width of the current sprite, plus the scaled width adjustment
        /// </summary>
        /// <returns>The width.</returns>
        public virtual float GetWidth ()
        {
            // Refreshes from the current sprite; with no sprite, the last cached width is kept.
            if (m_Renderer)
            {
                Sprite s = m_Renderer.sprite;
                if (s)
                {
                    spriteSize.x = s.bounds.size.x;
                }
            }

            // For example, sprite width 1.2, adjust 0.4 and scale multiplier 2 give 1.2 + 0.8 =
            // 2.0.
            return spriteSize.x + spriteSizeAdjust.x * (m_Avatar ? m_Avatar.DefaultScaleMultiplier : 1f);
        }

        public float GetHalfWidth ()
        {
            return GetWidth() * 0.5f;
        }

        internal float GetWidthRelativeToPivot (AttackDirection dir)
        {
            float width = GetWidth();
            Vector2 pivot = GetPivotVector();

            switch(dir)
            {
                case AttackDirection.Front:
                    // Width 2 with pivot.x 0.25: facing right, front 1.5 and behind 0.5; facing
                    // left, the two swap.
                    return ForwardDirMultiplier > 0 ? width * (1f - pivot.x) : width * pivot.x; //check left/right
                case AttackDirection.Behind:
                    return ForwardDirMultiplier > 0 ? width * pivot.x : width * (1 - pivot.x);
                default:
                    return GetHalfWidth();
            }
        }
        protected Vector2 GetPivotVector ()
        {
            // With no renderer or sprite, the pivot is taken as centred horizontally at the
            // bottom.
            if (!m_Renderer || !m_Renderer.sprite) return (Vector2.right * 0.5f);
            Bounds bounds = m_Renderer.bounds;
            Vector2 botLeft = bounds.min;
            Vector2 wholeBounds = bounds.size;
            // Position raised by GraphicOffset, measured from the bounds' bottom-left corner and
            // divided by the bounds size; bounds from x 4 to 6 with Position.x 4.5 give 0.25.
            Vector2 fromLeft = new Vector2(Position.x, Position.y + GraphicOffset) - botLeft;
            Vector2 result = new Vector2(fromLeft.x / wholeBounds.x, fromLeft.y / wholeBounds.y);
            return result;
        }

        /// <summary>
        /// Same refresh and fallback as GetWidth, using the vertical adjust.
        /// </summary>
        public float GetHeight ()
        {
            if (m_Renderer) 
            {
                Sprite s = m_Renderer.sprite;
                if (s)
                {
                    spriteSize.y = s.bounds.size.y;
                }
            }

            return spriteSize.y + spriteSizeAdjust.y * (m_Avatar ? m_Avatar.DefaultScaleMultiplier : 1f);

        }

        public float GetHalfHeight() { return GetHeight() * 0.5f; }

        /// <summary>
        /// Three quarters of the full height.
        /// </summary>
        public float GetHeftHeight ()
        {
            return GetHalfHeight() * 1.5f;
        }

        #endregion

        internal float GetAttackRange(Entity e, AttackDirection dir = AttackDirection.None, float distMultiplier = 1f)
        {
            // Adds the target's half width, so range is measured to the target's edge rather than
            // its pivot.
            return GetAttackRange(dir, distMultiplier) + e.GetHalfWidth();
        }

        internal virtual float GetAttackRange(AttackDirection dir, float distMultiplier = 1f)
        {
            // The base version returns a fixed 0.1 regardless of its arguments.
            return 0.1f;
        }

        #endregion

        #endregion

        #region Gizmos
        void OnDrawGizmos()
        {
            DrawGizmos();
        }

        protected virtual void DrawGizmos ()
        {
            //Visualize info for development
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(Position, 0.1f);

            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(GraphicPosition, 0.1f);

            Gizmos.color = Color.black; 

            //Attack Ranges
            Gizmos.color = Color.green;
            // The green line shows the front reach and the red line the rear reach, both measured
            // from the pivot.
            Gizmos.DrawLine(Position, Position + ForwardDirMultiplier * Vector2.right * GetWidthRelativeToPivot(AttackDirection.Front));

            Gizmos.color = Color.red;
            Gizmos.DrawLine(Position, Position + -ForwardDirMultiplier * Vector2.right * GetWidthRelativeToPivot(AttackDirection.Behind));

            //Bounds
            Gizmos.color = Color.black;
            Gizmos.DrawWireCube(Position + Vector2.up * GetHeight() * HALF, new Vector3(GetWidth(), GetHeight()));

            // The offset and velocity lines need the renderer and state set up in play, so edit
            // mode stops here.
            if (!Application.isPlaying)
            {
                return;
            }
            //Offset
            Gizmos.color = IsGrounded ? Color.white : Color.yellow;
            Gizmos.DrawLine(Position, GraphicPosition);

            //Jump Velocities
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(Position, Position + Vector2.up * JumpVelocity);

        }
        #endregion

    }

    //for offsets
    public class OffsetTypeComparer : IEqualityComparer<OffsetType>
    {
        public OffsetTypeComparer ()
        {
        }

        public bool Equals (OffsetType b1, OffsetType b2)
        {
            // Compares the enum values directly; GetHashCode below hashes the underlying int, so
            // equal values hash alike.
            return b1 == b2;
        }

        public int GetHashCode (OffsetType bx)
        {
            return ((int)bx).GetHashCode();
        }
    }
}
