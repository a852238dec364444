/*
 * Runs a game character: it moves, jumps, attacks, picks up and throws objects or other
 * characters, takes hits, and dies or revives. A state machine keyed by ActionType drives it.
 * AwakeSetup registers the states and starts the machine in EntranceQueue. StartSetup caches the
 * Rigidbody2D and seeds the attack and damage records. On each m_Update the machine advances with
 * a scaled time step. The actor's velocity is then eased toward DesiredMoveDirection and written
 * to the rigidbody, status effects tick, and the position is clamped to the camera view. Attack
 * methods copy a template AttackData into the shared lastAttackData before changing state. Keyed
 * dictionaries hold speed and acceleration factors, which are multiplied together, and external
 * forces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Common;
using Briralio.AI;
using System;
using System.Linq;

namespace Briralio {
    public class Actor : Prop {
        #region Events
        /// <summary>
        /// Raised by AddAbilityPoint after the new total has been capped at maxSpecialPoints.
        /// </summary>
        public event EventHandler OnAddAbilityPoint;
        /// <summary>
        /// Raised by DepleteSpecialPoints after the points are set to zero.
        /// </summary>
        public event EventHandler OnDepleteAbilityPoints;
        /// <summary>
        /// FireOnMove raises this with the move vector and then always raises OnSprinting, so
        /// listeners of both see them as a pair.
        /// </summary>
        public event EventHandler<EventArgs<Vector2>> OnMove;
        public event EventHandler<EventArgs<bool>> OnSprinting;
        public event EventHandler<EventArgs<bool>> OnHefting;
        public event EventHandler<EventArgs<bool>> OnWaiting;
        public event EventHandler<EventArgs<bool>> OnLaughing;
        public event EventHandler<EventArgs<bool>> OnHammernado;
        public event EventHandler<EventArgs<bool>> OnSupine;
        public event EventHandler<EventArgs<bool>> OnSlammed;
        /// <summary>
        /// Both FireOnHeftedEvent and FireOnHeftedFlopEvent raise this same event, so a listener
        /// cannot tell which of the two fired it.
        /// </summary>
        public event EventHandler<EventArgs<bool>> OnHefted;
        /// <summary>
        /// FireOnBeatenEvent maps its bool to 1 or 0 here, so the value is a flag rather than a
        /// running count.
        /// </summary>
        public event EventHandler<EventArgs<int>> OnStruckCount;
        public event EventHandler<EventArgs<string>> OnAttack;
        /// <summary>
        /// Raised on every m_Update while lastAttackData exists, carrying the playback rate worked
        /// out in FireAnimSpeedEvent.
        /// </summary>
        public event EventHandler<EventArgs<float>> OnAnimSpeed;
        public event EventHandler OnRevive, OnSpecial, OnRoll, OnSlide, OnGetUp, OnJumpAttack, OnLunge, OnGroundPoundBegin,
                                  OnGroundPoundHit, OnBlock, OnThrow, OnHeft, OnComboTick;
        /// <summary>
        /// These get a new args object on each raise, unlike the bool, vector, string and int
        /// events, which reuse shared args instances.
        /// </summary>
        public event EventHandler<EventArgs<StatusEffect>> OnStatusEffectBegin, OnStatusEffectEnd;
        #endregion

        /// <summary>
        /// Walking speed. Speed multiplies it, or sprintSpeed while sprinting, by the product of
        /// the speed modifiers.
        /// </summary>
        [Space, SerializeField]
        protected float speed = 2.0f;
        [SerializeField]
        protected float sprintSpeed = 6.0f;
        /// <summary>
        /// Used by Roll for the roll's move vector. It is also handed to the Roll state in
        /// AwakeSetup, and because a float is passed by value, that state keeps the value from
        /// Awake.
        /// </summary>
        [SerializeField]
        protected float rollSpeed = 6f;
        /// <summary>
        /// Acceleration times the scaled frame time is the Lerp factor in HandleMoveVector.
        /// Vector2.Lerp clamps it at 1. With 1.0 and a 0.02 step, velocity moves 2% of the way to
        /// the target each update.
        /// </summary>
        [SerializeField]
        protected float acceleration = 1.0f;
        /// <summary>
        /// The eased velocity. HandleMoveVector blends it toward the target, and ExecuteMove writes
        /// it to the rigidbody.
        /// </summary>
        protected Vector2 velocity = Vector2.zero;

        /// <summary>
        /// The input direction that UpdateActor feeds into HandleMoveVector each update.
        /// SetMoveVector and ClearMoveVector also overwrite it.
        /// </summary>
        public Vector2 DesiredMoveDirection { get; protected set; }
        public Vector2 Velocity { get { return velocity; } }
        public Vector3 Velocity3D { get { return new Vector3(Velocity.x, Velocity.y, 0); } }
        /// <summary>
        /// Holds the move vector from before normalization, with y already zeroed when airborne or
        /// sprinting.
        /// </summary>
        private Vector2 normalizedVelocity = Vector2.zero;
        public Vector2 NormalizedVelocity { get { return normalizedVelocity; } }
        /// <summary>
        /// Exposed as StunDuration.
        /// </summary>
        [SerializeField, Space, FormerlySerializedAs("hitDelay")]
        protected float hitRecoverTime = 0.5f;
        public float Weight { get { return weight; } }
        [Space, SerializeField]
        private float weight = 1.0f;
        public int SpecialPoints { get { return specialPoints; } }
        public int MaxSpecialPoints { get { return maxSpecialPoints; } }
        /// <summary>
        /// True once points reach the cap. AddAbilityPoint never lets them go above it.
        /// </summary>
        public bool HasMaxSpecial { get { return SpecialPoints >= MaxSpecialPoints; } }


        [HeaderAttribute("Attack"), SerializeField]
        protected AttackSet attackSet;
        [FormerlySerializedAs("attackPower"), SerializeField]
        private int baseAttackPower = 1;
        /// <summary>
        /// Base power plus the current attack's power. For example, base 1 and an attack with Power
        /// 2 give 3.
        /// </summary>
        public int AttackPower { get { return baseAttackPower + LastAttackPowerBonus; } }
        private int LastAttackPowerBonus { get { return lastAttackData != null ? lastAttackData.Power : 0; } }
        [SerializeField]
        private float attackJumpReachMultiplier = 1.0f;

        [HeaderAttribute("Jump"), SerializeField]
        protected float jumpHeight = 1f;
        [FormerlySerializedAs("jumpMoveMultiplier"), SerializeField]
        protected float airborneSpeedMultiplier = 0.5f;

        /// <summary>
        /// These args objects are shared and mutated before each raise. A handler must read the
        /// value during the call, because a kept reference will show later values.
        /// </summary>
        private EventArgs<Vector2> vec2Args = new EventArgs<Vector2>();
        private EventArgs<bool> boolArgs = new EventArgs<bool>();
        private EventArgs<string> stringArgs = new EventArgs<string>();
        private EventArgs<int> intArgs = new EventArgs<int>();

        protected Rigidbody2D m_Rigidbody;
        /// <summary>
        /// Records the position at the moment of a cliff death.
        /// </summary>
        private Vector2 lastValidPosition;
        private bool isSprinting;
        /// <summary>
        /// Set from the sprint flag when a jump starts. While it is set, Attack in the air starts a
        /// Lunge instead of a JumpAttack. Indisposed clears it.
        /// </summary>
        private bool isHighJumping;

        // attack data
        protected float attackTimer = 0.0f;
        /// <summary>
        /// Zeroed by ResetAttackInfo.
        /// </summary>
        private float comboTimer = 0.0f;
        private float getupTimer = 0.0f;
        private float stunnedTimer = 0.0f;
        [SerializeField]
        private float attackReachBonus;
        /// <summary>
        /// A single instance that attack methods overwrite with CopyValues instead of replacing. It
        /// therefore always describes the current or most recent attack, and AttackPower and
        /// FireAnimSpeedEvent read it.
        /// </summary>
        protected AttackData lastAttackData;
        /// <summary>
        /// The selection context passed to each AttackData.IsValid call: hit count, combo time left
        /// and a 0–1 distance to the target. ResetAttackInfo restores its defaults.
        /// </summary>
        internal AttackInfo attackInfo;

        private Dictionary<ActionType, FSMState<float>> stateLookup;

        /// <summary>
        /// The outgoing hit description. The attacker and base damage are set in StartSetup, and
        /// each attack method sets the knockdown flag and hit sound.
        /// </summary>
        internal DamageInfo damageInfo;

        // Temporary status effects on this entity
        protected List<StatusEffect> statusEffects;

        // for "powering up"
        private Dictionary<object, float> speedAffectorLookup;
        /// <summary>
        /// Keyed acceleration factors, multiplied the same way as the speed factors. Roll and
        /// Acceleration read the product.
        /// </summary>
        private Dictionary<object, float> accelerationAdjustLookup;
        private Dictionary<object, int> damageAffectorLookup;
        private Dictionary<object, float> actionSpeedAffectorLookup;
        /// <summary>
        /// Keyed vectors that HandleMoveVector adds to the move vector, but only while there is
        /// horizontal input.
        /// </summary>
        private Dictionary<object, Vector2> externalForcesLookup;

        /// <summary>
        /// Raised by AddAbilityPoint (capped at maxSpecialPoints) and zeroed by
        /// DepleteSpecialPoints. Special needs it to be above zero.
        /// </summary>
        protected int specialPoints;
        private int tempAttackPower;

        #region Constants
        private const float BASE_HOLD_ENEMY_DURATION = 2f;
        /// <summary>
        /// Movement scale while m_Heftable is held.
        /// </summary>
        private const float HEFTABLE_SPEED_MULTIPLIER = 0.75f;
        /// <summary>
        /// Jump height scale while m_Heftable is held.
        /// </summary>
        private const float HEFTABLE_JUMP_MULTIPLIER = 0.75f;
        private const float REVIVE_INVINCIBLE_TIME = 1f;
        private const float STUN_TIME = 0.5f;
        /// <summary>
        /// Default slam force for Knockdown, which Hit uses for knockdowns and knockouts.
        /// </summary>
        private const float BASE_SLAM_FORCE = 7f;
        private const float KNOCKDOWN_RELAX_TIME = 0.75f;
        private const float PLAYER_KNOCKDOWN_RELAX_TIME = 0.65f;
        private const float GETUP_TIME = 0.5f;
        private const float SLIDE_TIME = 0.5f;
        private const float LUNGE_RANGE_DIST_MULTIPLIER = 0.5f;
        private const float SLIDE_RANGE_DIST_MULTIPLIER = 0.6f;
        internal const float MIN_ATTACK_DURATION = 0.15f;
        private const float COMBO_ATTACK_DURATION_ADD = 0.15f;
        /// <summary>
        /// Jump height scale for a jump started while sprinting. Jump also sets isHighJumping in
        /// that case.
        /// </summary>
        private const float SPRINT_JUMP_MULTIPLIER = 1.5f;
        private const float HEFT_DURATION = 0.4f;
        private const float ENEMY_HEFT_DURATION = 0.4f;
        private const int NORMAL_STATE_COUNT = 2;
        /// <summary>
        /// Negative, so subtracting it from the minimum corner and adding it to the maximum corner
        /// pulls both bounds 0.5 units inward.
        /// </summary>
        protected const float CAMERA_VIEW_PADDING = -0.5f;
        /// <summary>
        /// Half-height of the vertical band the scans test against. Scan scales it by
        /// upDownMultiplier.
        /// </summary>
        internal const float UP_DOWN_BASE_RANGE = 0.275f;
        protected const float UP_DOWN_GRAPHIC_RANGE = 1f;
        #endregion

        [HeaderAttribute("Special"), SerializeField]
        private int maxSpecialPoints = 3;

        /// <summary>
        /// Set through SetMount. CheckMount asks a touched Mount to take this actor as rider.
        /// </summary>
        public Mount m_Mount { get; private set; }
        /// <summary>
        /// The enemy held in HoldingEnemy. ThrowHeldEnemy and DropHeldEnemy clear it.
        /// </summary>
        public Actor m_HeftedEnemy { get; internal set; }
        /// <summary>
        /// The held object. Pickup sets it, and ThrowHeftable or DropHeftable clear it.
        /// </summary>
        public Heftable m_Heftable { get; private set; }

        // enter/exit stage
        public EnterStageType m_EntranceType { get; protected set; }

        // separate machine for action states - this is a FSM implementation. SAUCE: http://gamedevs.org/uploads/finite-state-machines-theory-and-implementation.pdf
        protected Common.StateMachine<ActionType, Actor> FSM { get; private set; }

        private readonly Vector2 ROLL_MULTIPLY_VECTOR = new Vector2(1f, 0.1f);

        // ledge entering
        private EventArgs<float> animSpeedArgs = new EventArgs<float>(1f);
        /// <summary>
        /// The last Ledge component hit by CheckLedge's linecast, whether or not it could be
        /// entered.
        /// </summary>
        public Ledge lastHitLedge { get; protected set; }

        // falling off the map
        public Cliff lastHitCliff { get; internal set; }
        /// <summary>
        /// Set by Hefted and cleared by ClearLastThrower. Thrown needs it to be set, and Hit makes
        /// this actor drop out of that thrower's grip.
        /// </summary>
        public Actor lastThrower { get; protected set; }
        /// <summary>
        /// The force given to the last Knockdown, which the Slammed state can read.
        /// </summary>
        public float lastSlamForce { get; private set; }

        #region Initialization
        /// <summary>
        /// The states must be registered before InitializeFSM changes to EntranceQueue, so the
        /// order here matters. The unique set is virtual, so subclasses can supply their own after
        /// the shared set.
        /// </summary>
        protected override void AwakeSetup() {
            base.AwakeSetup();

            statusEffects = new List<StatusEffect>();
            speedAffectorLookup = new Dictionary<object, float>();
            externalForcesLookup = new Dictionary<object, Vector2>();
            accelerationAdjustLookup = new Dictionary<object, float>();

            SetupUniversalFSMStates();
            SetupUniqueFSMStates();

            InitializeFSM();
        }

        /// <summary>
        /// Deactivates the state machine after the base teardown, so no state updates run
        /// afterwards.
        /// </summary>
        protected override void Destroy() {
            base.Destroy();

            FSM.Deactivate();
        }

        /// <summary>
        /// Runs before base.StartSetup, so m_Rigidbody, lastAttackData and damageInfo are ready by
        /// the time the base setup runs.
        /// </summary>
        protected override void StartSetup() {
            CacheComponents();
            InitializeAttackData();
            InitializeDamageInfo();
            base.StartSetup();
        }

        protected void CacheComponents() {
            m_Rigidbody = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Seeds lastAttackData with the attack set's base reach bonus when a set is assigned.
        /// Otherwise it uses a default AttackData, so later code can call CopyValues on it.
        /// </summary>
        protected void InitializeAttackData() {
            if (attackSet) {
                lastAttackData = new AttackData(attackSet.m_AttackSetData.GetBaseReachBonus());
            } else {
                lastAttackData = new AttackData();
            }
        }

        protected void InitializeDamageInfo() {
            attackInfo.attacker = this;  // for enemy scripts
            damageInfo.attacker = this;
            damageInfo.damage = baseAttackPower;  // for enemy scripts
        }

        /// <summary>
        /// These are the FSM States that EVERY actor mutually owns. Certain types, such as NPC.Type.Boss, will have its own.
        /// </summary>
        private void SetupUniversalFSMStates() {
            // Creates the machine that IsInState, ChangeState and the busy flags use. IsInState
            // and GetFSMStateName check for null, but the other members assume AwakeSetup has
            // already run.
            FSM = new StateMachine<ActionType, Actor>(this);

            FSM.AddState(ActionType.EntranceQueue, new State_EntranceQueue());
            FSM.AddState(ActionType.Appear, new State_Appear());
            FSM.AddState(ActionType.BackgroundJumpIn, new State_BackgroundJumpIn());
            FSM.AddState(ActionType.ForegroundJumpIn, new State_ForegroundJumpIn());
            FSM.AddState(ActionType.FadeIn, new State_FadeIn());
            FSM.AddState(ActionType.SmokePoofEnter, new State_SmokePoofEnter());
            FSM.AddState(ActionType.JumpInAfterApex, new State_JumpInApex());
            FSM.AddState(ActionType.WalkIn, new State_WalkIn());
            FSM.AddState(ActionType.SprintIn, new State_SprintIn());
            FSM.AddState(ActionType.Sprint, new State_Sprint());
            FSM.AddState(ActionType.WaitForCamera, new State_WaitForCamera());
            FSM.AddState(ActionType.WaitForProximity, new State_WaitForProximity());
            FSM.AddState(ActionType.ExitStageRight, new State_ExitStageRight());
            FSM.AddState(ActionType.CliffDeath, new State_CliffDeath());
            FSM.AddState(ActionType.Confused, new State_Confused(this));
            FSM.AddState(ActionType.Dead, new State_Dead());
            FSM.AddState(ActionType.FindValidPosition, new State_FindValidPosition());

            FSM.AddState(ActionType.GroundPound, new State_GroundPound(this));
            FSM.AddState(ActionType.Hefted, new State_Hefted(this));
            FSM.AddState(ActionType.JumpAttack, new State_JumpAttack());
            FSM.AddState(ActionType.HoldingEnemy, new State_HeftEnemy(this));
            FSM.AddState(ActionType.PickupHeftable, new State_PickupHeftable());
            // PowerAttack reuses the Attack state aimed Behind, while the ordinary attack
            // registered in SetupUniqueFSMStates is aimed Front.
            FSM.AddState(ActionType.PowerAttack, new State_Attack(this, AttackDirection.Behind));
            FSM.AddState(ActionType.Revive, new State_Revive());
            FSM.AddState(ActionType.Roll, new State_Roll(rollSpeed));
            FSM.AddState(ActionType.Slammed, new State_Slammed());
            FSM.AddState(ActionType.Slide, new State_Slide(this));
            FSM.AddState(ActionType.Special, new State_Special(this));
            FSM.AddState(ActionType.Stunned, new State_Stunned());
            FSM.AddState(ActionType.Beaten, new State_Beaten());
            FSM.AddState(ActionType.Thrown, new State_Thrown(this));
            FSM.AddState(ActionType.ThrowEnemy, new State_ThrowEnemy(this, AttackDirection.Front));
            FSM.AddState(ActionType.ThrowHeftable, new State_ThrowHeftable(this, AttackDirection.Front));

            FSM.AddState(ActionType.SmokePoofExit, new State_PoofAway());
        }

        /// <summary>
        /// Registers the states a subclass may replace: drop-in, lunge, front attack, idle,
        /// knockdown, hesitate and waiting for the battle to clear.
        /// </summary>
        protected virtual void SetupUniqueFSMStates() {
            FSM.AddState(ActionType.DropIn, new State_DropIn(GRAVITY));
            FSM.AddState(ActionType.Lunge, new State_Lunge(this, 1f));
            FSM.AddState(ActionType.Attacking, new State_Attack(this, AttackDirection.Front));
            FSM.AddState(ActionType.Idle, new State_Idle());
            FSM.AddState(ActionType.KnockedDown, new State_KnockedDown(this));
            FSM.AddState(ActionType.Hesitate, new State_Hesitate(0.45000002f));
            FSM.AddState(ActionType.WaitForBattleClear, new State_WaitForBattleClear());
        }

        /// <summary>
        /// The default state is EntranceQueue until something calls SetDefaultState.
        /// HasEnteredStage stays false while that default is unchanged.
        /// </summary>
        private void InitializeFSM() {
            FSM.SetDefaultState(ActionType.EntranceQueue);
            FSM.ChangeState(ActionType.EntranceQueue);
            FSM.Activate();
        }
        #endregion

        #region Update & Rendering
        private void OnGUI() {
            if (!GameManager.shouldDrawOnGui) {
                return;
            }

            DrawDebugGUI();
        }

        /// <summary>
        /// WorldToScreenPoint measures y from the bottom of the screen and GUI measures it from the
        /// top, so y is flipped. The state name is drawn red while the current state is move-busy.
        /// </summary>
        protected virtual void DrawDebugGUI() {
            Vector3 pos = GameCamera.m_Camera.WorldToScreenPoint(transform.position);
            pos.y = Screen.height - pos.y;

            GUI.skin.label.fontSize = 18;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.color = IsMoveBusy ? Color.red : Color.black;
            GUI.Label(new Rect(pos.x - 75f, pos.y, 150f, 60f), FSM.GetNameOfCurrentState());
        }

        /// <summary>
        /// Fires the animation speed first, then runs the state machine and movement, then clamps
        /// the position to the view if the actor is allowed to be clamped.
        /// </summary>
        public override void m_Update(float deltaTime) {
            base.m_Update(deltaTime);

            FireAnimSpeedEvent();

            UpdateActor(deltaTime);

            if (ShouldClampToView) {
                ClampToView();
            }
        }

        /// <summary>
        /// overallSpeedModifier is the game-mode factor times the speed modifiers, and the state
        /// machine's timers run on the scaled step. With a mode factor of 1 and one modifier of
        /// 0.5, states advance at half speed. Status effects get the unscaled step.
        /// </summary>
        protected void UpdateActor(float deltaTime) {
            float overallSpeedModifier = GetGameModeMultiplier() * GetSpeedModifierMultipler();
            if (FSM.IsActivated) {
                FSM.m_Update(deltaTime * overallSpeedModifier);
            }

            // If no movement was applied, force a gravity calculation anyway!
            if (Mathf.Abs(deltaTime) < float.Epsilon) {
                // Returning here also skips UpdateStatusEffects, so effect timers pause while the
                // step is zero.
                StopMoveAnimation();
                ExecuteMove(Vector2.zero, 0f);
                return;
            }

            // Speed already includes the speed modifiers. The scaled step sets how quickly
            // velocity eases toward the target.
            HandleMoveVector(DesiredMoveDirection, Speed, overallSpeedModifier * deltaTime);
            ExecuteMove(velocity, Time.fixedDeltaTime);
            UpdateStatusEffects(deltaTime);
        }

        /// <summary>
        /// Walks the list backwards so that RemoveAt does not skip the next entry. The end event
        /// fires before removal, so handlers still find the effect in the list.
        /// </summary>
        private void UpdateStatusEffects(float deltaTime) {
            for (int i = statusEffects.Count - 1; i >= 0; i--) {
                bool isAlive = statusEffects[i].m_Update(deltaTime);

                if (!isAlive) {
                    OnStatusEffectEnd.Fire(this, new EventArgs<StatusEffect>(statusEffects[i]));
                    statusEffects.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Prevent Actors from leaving the actionable area defined by the camera.
        /// </summary>
        protected virtual void ClampToView() {
            // Both bounds come from the viewport corners (0,0) and (1,1) at the actor's depth in
            // front of the camera. They are moved into camera-local space and padded inward before
            // the actor's local position is clamped.
            Camera cam = GameCamera.m_Camera;
            if (!cam) {
                return;
            }

            // Determine current view-plane offset
            float zAxisVectorToPlayer = cam.transform.InverseTransformPoint(this.transform.position).z;
            Vector3 localPosition = cam.transform.InverseTransformPoint(this.transform.position);

            // Use ViewportToWorldPoint and subtract padding value (as a vector3) to shrink camera view area, ensuring actors don't leave
            Vector3 minBounds = cam.ViewportToWorldPoint(Vector3.forward * zAxisVectorToPlayer) - Vector3.one * CAMERA_VIEW_PADDING;
            Vector3 maxBounds = cam.ViewportToWorldPoint(new Vector3(1f, 1f, zAxisVectorToPlayer)) + Vector3.one * CAMERA_VIEW_PADDING;
            minBounds = cam.transform.InverseTransformPoint(minBounds);
            maxBounds = cam.transform.InverseTransformPoint(maxBounds);

            float clampedX = Mathf.Clamp(localPosition.x, minBounds.x, maxBounds.x);
            float clampedY = Mathf.Clamp(localPosition.y, minBounds.y, maxBounds.y);

            // Only the clamped y is written back; x keeps the rigidbody's current value.
            m_Rigidbody.position = new Vector3(m_Rigidbody.position.x, cam.transform.TransformPoint(new Vector3(clampedX, clampedY, localPosition.z)).y);
        }

        protected void FireOnMove(Vector2 moveVector) {
            vec2Args.SetValue(moveVector);
            boolArgs.SetValue(IsSprinting);
            OnMove.Fire(this, vec2Args);
            OnSprinting.Fire(this, boolArgs);
        }

        /// <summary>
        /// Playback rate is 0.5 divided by the attack length, times the game-mode and speed
        /// factors. A 0.25 length gives 2, and 1.0 gives 0.5. A length of zero falls back to 1.
        /// </summary>
        private void FireAnimSpeedEvent() {
            // No data to speed up?
            if (lastAttackData == null) {
                return;
            }

            animSpeedArgs.SetValue((lastAttackData.AttackLength > 0f ? 0.5f / lastAttackData.AttackLength
                                                                     : 1f) * GetGameModeMultiplier() * GetSpeedModifierMultipler());
            OnAnimSpeed.Fire(this, animSpeedArgs);
        }

        /// <summary>
        /// m_Heftable converts to bool here, so the event reports true only while an object is
        /// held. After an enemy is thrown or dropped it reports whether an object is still held.
        /// </summary>
        internal void FireOnHefting() {
            boolArgs.SetValue(m_Heftable);
            OnHefting.Fire(this, boolArgs);
        }

        internal void FireOnSpecialEvent() {
            OnSpecial.Fire();
        }

        internal void FireOnLungeEvent() {
            OnLunge.Fire();
        }

        internal void FireOnHeftEvent() {
            OnHeft.Fire();
        }

        internal void FireOnHeftedEvent(bool value) {
            boolArgs.SetValue(value);
            OnHefted.Fire(this, boolArgs);
        }

        internal void FireOnSlideEvent() {
            OnSlide.Fire();
        }

        internal void FireOnRollEvent() {
            OnRoll.Fire();
        }

        internal void FireOnAttack(string s) {
            stringArgs.SetValue(s);
            OnAttack.Fire(this, stringArgs);
        }

        internal void FireOnJumpAttack() {
            OnJumpAttack.Fire(this, System.EventArgs.Empty);
        }

        internal void FireOnThrow() {
            OnThrow.Fire(this, System.EventArgs.Empty);
        }

        internal void FireOnBlockEvent() {
            OnBlock.Fire(this, EventArgs.Empty);
        }

        internal void FireOnSlammedEvent(bool value) {
            boolArgs.SetValue(value);
            OnSlammed.Fire(this, boolArgs);
        }

        internal void FireOnGetUpEvent() {
            OnGetUp.Fire(this, EventArgs.Empty);
        }

        internal void FireOnBeatenEvent(bool value) {
            intArgs.SetValue(value ? 1 : 0);
            OnStruckCount.Fire(this, intArgs);
        }

        internal void FireOnGroundPoundBeginEvent() {
            OnGroundPoundBegin.Fire(this, EventArgs.Empty);
        }

        internal void FireOnGroundPoundHitEvent() {
            OnGroundPoundHit.Fire(this, EventArgs.Empty);
        }

        internal void FireOnSupineEvent(bool value) {
            boolArgs.SetValue(value);
            OnSupine.Fire(this, boolArgs);
        }

        internal void FireOnHeftedFlopEvent(bool value) {
            boolArgs.SetValue(value);
            OnHefted.Fire(this, boolArgs);
        }

        internal void FireOnReviveEvent() {
            OnRevive.Fire(this, System.EventArgs.Empty);
        }

        internal void FireOnWaitingEvent(bool value) {
            boolArgs.SetValue(value);
            OnWaiting.Fire(this, boolArgs);
        }

        internal void FireOnLaughingEvent(bool value) {
            boolArgs.SetValue(value);
            OnLaughing.Fire(this, boolArgs);
        }

        internal void FireOnHammernadoEvent(bool value) {
            boolArgs.SetValue(value);
            OnHammernado.Fire(this, boolArgs);
        }

        /// <summary>
        /// The victim is passed twice, once as the event source and once as the killed entity.
        /// </summary>
        protected void FireOnKillEvent(Actor attacker, KillType type) {
            EventManager.QueueGlobalEvent<KillEvent>(new KillEvent(this, attacker, this, type));
        }
        #endregion

        #region Move Functions
        /// <summary>
        /// Goes through the IsSprinting setter, so the request is ignored while hefting.
        /// </summary>
        internal void UpdateSprintState(bool value) {
            IsSprinting = value;
        }

        internal void UpdateDesiredMoveDirection(Vector2 v) {
            DesiredMoveDirection = v;
        }

        /// <summary>
        /// Steps curr toward targ by accel and snaps to targ when the step would overshoot. With a
        /// target of 1 and accel 0.4, 0 becomes 0.4, while 0.8 becomes 1 instead of 1.2.
        /// </summary>
        private float MoveToward(float curr, float targ, float accel) {
            if (curr == targ) {
                return curr;
            }
            float sign = Mathf.Sign(targ - curr);
            curr += accel * sign;
            return Mathf.Sign(targ - curr) == sign ? curr : targ;
        }

        /// <summary>
        /// Only the horizontal offset matters, so a point directly above or below passes zero to
        /// UpdateSpriteFlip.
        /// </summary>
        internal void FaceTarget(Vector2 point) {
            UpdateSpriteFlip(point.x - Position.x);
        }
        #endregion

        #region Attack Functions
        /// <summary>
        /// The checks run in order. A busy actor does nothing unless forced. A held enemy is
        /// thrown. In the air the hit becomes a knockdown Lunge or JumpAttack. On the ground the
        /// nearest target ahead sets distance01, which is used to pick the attack.
        /// </summary>
        internal void Attack(bool isForced = false, float speedMultiplier = 1.0f) {
            if (!isForced && IsAttackBusy) {
                return;
            } else if (IsInState(ActionType.HoldingEnemy)) {
                ChangeState(ActionType.ThrowEnemy);
                return;
            } else if (!IsGrounded) {
                damageInfo.isKnockdown = true;
                if (isHighJumping) {
                    Lunge();
                } else {
                    JumpAttack();
                }
                return;
            }

            // Check enemies in front
            Prop[] found;
            // Scans in front with the default reach, and uses the result only to rank targets by
            // horizontal distance.
            FrontScan(out found);

            // find closest target
            Entity closestEnemy = null;
            float minDist = float.MaxValue;
            for (int i = 0; i < found.Length; i++) {
                float currDist = Mathf.Abs(found[i].Position.x - Position.x);
                if (currDist < minDist) {
                    closestEnemy = found[i];
                    minDist = currDist;
                }
            }

            // With no target, distance01 is set to the far end, 1.
            if (!closestEnemy) {
                attackInfo.distance01 = 1.0f;
            } else {
                // The combo time is recorded only when there is a target. Otherwise it keeps its
                // earlier value.
                attackInfo.comboTimeLeft = attackTimer;
                // Horizontal gap over attack range, clamped to 0–1. A gap of 0.5 with a range of 1
                // gives 0.5.
                attackInfo.distance01 = Mathf.Clamp01(Mathf.Abs(Position.x - closestEnemy.Position.x) /
                                                      GetAttackRange(closestEnemy));
            }

            // Get dynamic, complex attack
            AttackData acq = AcquireMostRelevantAttackData(closestEnemy);
            if (acq == null) {
                return;
            }

            // Overwrites the shared instance rather than keeping acq, so AttackPower and the
            // animation speed follow the new attack.
            lastAttackData.CopyValues(acq);
            lastAttackData.ApplySpeedMultiplier(speedMultiplier);

            // The attack knocks down if its data says so or if the actor is airborne.
            damageInfo.isKnockdown = acq.IsKnockdown() || !IsGrounded;

            // A Throw attack goes to HoldingEnemy and skips setting the hit sound.
            switch (acq.AttackType) {
                case AttackType.Throw:
                    ChangeState(ActionType.HoldingEnemy);
                    return;
            }

            damageInfo.hitSound = acq.HitSound;
            ChangeState(ActionType.Attacking);
        }

        /// <summary>
        /// Refreshes the current attack's reach from the attack set's base bonus, for example after
        /// that bonus has changed.
        /// </summary>
        internal void UpdateAttackData() {
            if (attackSet) {
                lastAttackData.UpdateReach(attackSet.m_AttackSetData.GetBaseReachBonus());
            }
        }

        //---- Attack Data Matching ---- //
        protected AttackData AcquireMostRelevantAttackData(Entity e) {
            // Get the current attack - check attack val and current UpDown - prepare for movement data input
            AttackData candidate = null;

            // Works on a copy of the current attack. A non-Normal current attack chooses from its
            // own follow-up list, which is how combos chain. A Normal one chooses from the attack
            // set's main list.
            if (lastAttackData != null) {
                candidate = new AttackData(lastAttackData);
            }

            if (candidate.AttackType != AttackType.Normal)  // if not a normal attack
            {
                candidate = GetValidAttack(candidate, attackInfo, e);
            } else {
                candidate = GetValidAttack(attackInfo, e);
            }

            // No attack found? FAIL!
            if (candidate == null) {
                // When nothing is valid, the combo is reset so the next attempt starts from the
                // first entry.
                ResetAttackInfo();
                return null;
            }

            return candidate;
        }

        /// <summary>
        /// On the ground the attack set's power attack is used directly, with no target scan or
        /// validity checks, and it always knocks down. Held enemies and the airborne case go to
        /// Attack instead.
        /// </summary>
        internal void PowerAttack() {
            if (IsAttackBusy) {
                return;
            } else if (IsInState(ActionType.HoldingEnemy) || !IsGrounded) {
                Attack();
                return;
            }

            ResetAttackInfo();
            AttackData acq = attackSet.m_AttackSetData.PowerAttack;
            lastAttackData.CopyValues(acq);
            damageInfo.isKnockdown = true;
            damageInfo.hitSound = acq.HitSound;
            ChangeState(ActionType.PowerAttack);
        }

        /// <summary>
        /// Returns the first valid attack based from the provided attack.
        /// </summary>
        private AttackData GetValidAttack(AttackData data, AttackInfo info, Entity target) {
            // The first entry whose IsValid passes wins, so list order decides priority between
            // attacks that are valid at the same time.
            for (int i = 0; i < data.Attacks.Count; i++) {
                // Always get the first entry as valid takes precedence based on list order
                if (data.Attacks[i].Entry.IsValid(info, target)) {
                    return data.Attacks[i].Entry;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no attack set, which makes AcquireMostRelevantAttackData
        /// reset the combo.
        /// </summary>
        private AttackData GetValidAttack(AttackInfo info, Entity target) {
            AttackSetData entry = attackSet ? attackSet.m_AttackSetData : null;
            if (entry == null) {
                return null;
            }

            // FOREACH NORMAL ATTACK, from combo 1-so to combo Max, please do...
            for (int i = 0; i < entry.Attacks.Count; i++) {
                // Always get the first entry as valid takes precedence based on list order
                if (entry.Attacks[i].Entry.IsValid(info, target)) {
                    return entry.Attacks[i].Entry;
                }
            }

            return null;
        }

        /// <summary>
        /// JumpAttack, GroundPound, Slide and Lunge share one pattern: stop if busy, copy the
        /// matching template when an attack set exists, then enter the state.
        /// </summary>
        protected void JumpAttack() {
            if (IsAttackBusy) {
                return;
            }

            if (attackSet) {
                AttackData acq = attackSet.m_AttackSetData.JumpAttack;
                lastAttackData.CopyValues(acq);
            }
            ChangeState(ActionType.JumpAttack);
        }

        protected void GroundPound() {
            if (IsAttackBusy) {
                return;
            }

            if (attackSet) {
                AttackData acq = attackSet.m_AttackSetData.GroundPoundAttack;
                lastAttackData.CopyValues(acq);
            }
            ChangeState(ActionType.GroundPound);
        }

        protected void Slide() {
            if (IsAttackBusy) {
                return;
            }

            if (attackSet) {
                AttackData acq = attackSet.m_AttackSetData.SlideAttack;
                lastAttackData.CopyValues(acq);
            }
            ChangeState(ActionType.Slide);
        }

        protected void Lunge() {
            if (IsAttackBusy) {
                return;
            }

            if (attackSet) {
                AttackData acq = attackSet.m_AttackSetData.LungeAttack;
                lastAttackData.CopyValues(acq);
            }
            ChangeState(ActionType.Lunge);
        }

        /// <summary>
        /// Adds a perk bonus from the achievement service to AttackPower and shows a raised total
        /// in lime rich text. Power 3 with a perk value of 1 gives
        /// "&lt;color=lime&gt;4&lt;/color&gt;". A zero or negative perk gives plain digits.
        /// </summary>
        internal string GetAttackPowerString() {
            int power = AttackPower;
            power += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_GRAY_SQUIRREL);
            if (power > AttackPower) {
                return string.Format("<color=lime>{0}</color>", power.ToString());
            }
            return power.ToString();
        }
        #endregion

        #region Heft Methods
        /// <summary>
        /// Applies the thrower's own speed factor to this actor, keyed by the thrower, so the
        /// carried actor's state timers keep pace with the carrier.
        /// </summary>
        internal void Hefted(Actor thrower) {
            if (!thrower) {
                return;
            }

            lastThrower = thrower;
            AddSpeedModifier(lastThrower, lastThrower.GetSpeedModifierMultipler());
            ChangeState(ActionType.Hefted);
        }

        /// <summary>
        /// Continues even after logging a self-call. The carrier's jump offset plus this actor's
        /// heft offset become its jump offset, and the carrier's jump velocity is copied, so a
        /// dropped enemy falls from the height it was carried at.
        /// </summary>
        internal void Release(Actor thrower) {
            if (thrower == this) {
                Debug.LogError("Release() is supposed to be called externally on another!", this);
            }
            ClearLastThrower(thrower);

            AddOffset(OffsetType.Jump, thrower.GetYOffset(OffsetType.Jump) + GetYOffset(OffsetType.Heft));
            UpdateJumpVelocity(thrower.JumpVelocity);
            ClearOffset(OffsetType.Heft);
        }

        internal void ClearLastThrower() {
            ClearLastThrower(lastThrower);
        }

        /// <summary>
        /// Removes the speed factor keyed by this thrower before forgetting it.
        /// </summary>
        internal void ClearLastThrower(Actor thrower) {
            if (!thrower) {
                return;
            }

            ClearSpeedModifier(thrower);
            lastThrower = null;
        }

        /// <summary>
        /// Does nothing unless the actor was hefted first. Power is the rounded sum of both
        /// weights. The launch factor is the weight difference clamped to 1–5. Weights 1 and 3 give
        /// power 4 and factor 2. The same key replaces the factor set by Hefted.
        /// </summary>
        internal override void Thrown(Actor thrower) {
            if (!lastThrower) {
                return;
            }

            lastAttackData.UpdatePower(Mathf.RoundToInt(Weight + thrower.Weight));
            float speedMultiplier = 1.0f;
            if (lastThrower) {
                speedMultiplier = Mathf.Max(1.0f, Mathf.Min(lastThrower.Weight - Weight, 5f));
            }
            AddSpeedModifier(thrower, speedMultiplier);
            ChangeState(ActionType.Thrown);
        }
        #endregion

        #region Miscellaneous Events
        /// <summary>
        /// Runs a simple scan to find any visible props in front, then if it's a kickable,
        /// kick it and return true.
        /// </summary>
        protected bool QueryKickable() {
            // Takes the first Kickable in scan order, which follows EntityManager order rather
            // than distance. The kick plays the swift-kick data, and the actor then enters
            // Hesitate.
            if (IsHefting || IsAttackBusy || !IsGrounded) {
                return false;
            }

            Prop[] props = new Prop[] { };
            FrontScan(out props);

            Kickable kickable = null;

            for (int i = 0; i < props.Length; i++) {
                if (props[i] is Kickable) {
                    kickable = (props[i] as Kickable);
                    break;
                }
            }

            if (!kickable) {
                return false;
            }

            AttackSetData entry = attackSet.m_AttackSetData;
            if (entry == null) {
                return false;
            }

            AttackData acq = attackSet.m_AttackSetData.SwiftKickAttack;

            lastAttackData.CopyValues(acq);
            FireOnAttack("Kick Trigger");
            kickable.Kick(this);

            ChangeState(ActionType.Hesitate);

            return true;
        }

        /// <summary>
        /// Copies the hurl template and enters ThrowHeftable. The held object is released later
        /// through ThrowHeftable.
        /// </summary>
        protected void StartTossHeftable() {
            if (IsAttackBusy) {
                return;
            }

            AttackSetData entry = attackSet.m_AttackSetData;
            if (entry == null) {
                return;
            }

            AttackData acq = attackSet.m_AttackSetData.HeftableHurl;
            lastAttackData.CopyValues(acq);

            ChangeState(ActionType.ThrowHeftable);
        }

        /// <summary>
        /// Looks in a 0.5-radius circle on the heftable mask and stops at the first entity that
        /// Pickup accepts.
        /// </summary>
        protected bool QueryPickup() {
            if (IsHefting || IsAttackBusy || !IsGrounded) {
                return false;
            }

            // run through all nearby get actors and query for an available one. If found, run:
            Collider2D[] checksphere = Physics2D.OverlapCircleAll(Position, 0.5f, Masks.Heftable);

            if (checksphere.Length > 0) {
                for (int i = 0; i < checksphere.Length; i++) {
                    Entity found = EntityManager.GetEntityByCollider(checksphere[i]);

                    if (found) {
                        Heftable h = found as Heftable;

                        if (h && Pickup(h)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Refuses when the actor is airborne, busy or already holding something, or when the
        /// target is null, already held or busy itself. On success the actor turns toward the
        /// object.
        /// </summary>
        protected bool Pickup(Heftable h) {
            if (!IsGrounded || IsAttackBusy || m_Heftable || h == null || h.m_Hefter != null || h.IsAttackBusy) {
                return false;
            }

            m_Heftable = h;
            FireOnHefting();
            UpdateSpriteFlip(h.Position.x - Position.x);
            ChangeState(ActionType.PickupHeftable);
            return true;
        }

        /// <summary>
        /// The object is hurled before its hefter is cleared, and the hefting event that follows
        /// reports false.
        /// </summary>
        internal void ThrowHeftable() {
            if (!m_Heftable) {
                return;
            }

            m_Heftable.Hurl(this);
            m_Heftable.ClearHefter();
            m_Heftable = null;
            FireOnHefting();
        }

        internal void DropHeftable() {
            if (!m_Heftable) {
                return;
            }

            m_Heftable.ClearHefter();
            m_Heftable = null;
            FireOnHefting();
        }

        /// <summary>
        /// Thrown on the enemy relies on the enemy's lastThrower, which Hefted set earlier.
        /// </summary>
        internal void ThrowHeldEnemy() {
            if (!m_HeftedEnemy) {
                return;
            }

            m_HeftedEnemy.Thrown(this);
            m_HeftedEnemy = null;
            FireOnHefting();
        }

        protected internal void DropHeldEnemy() {
            if (!m_HeftedEnemy) {
                return;
            }

            m_HeftedEnemy.Release(this);
            m_HeftedEnemy = null;
            FireOnHefting();
        }

        #endregion

        #region Scans & Damage Functions
        /// <summary>
        /// The back is scanned only when the front finds nothing. In that case result holds the
        /// back scan's array.
        /// </summary>
        internal bool FrontBackScan(out Prop[] result, float distMultiplier = 1f, float upDownMultiplier = 1f) {
            if (FrontScan(out result, distMultiplier, upDownMultiplier)) {
                // Front is good, so break
                return true;
            }

            if (BackScan(out result, distMultiplier, upDownMultiplier)) {
                // Back is good, so break
                return true;
            }

            return false;
        }

        internal virtual bool FrontScan(out Prop[] result, float distMultiplier = 1f, float upDownMultiplier = 1f) {
            return Scan(out result, AttackDirection.Front, distMultiplier, upDownMultiplier);
        }

        internal virtual bool BackScan(out Prop[] result, float distMultiplier = 1f, float upDownMultiplier = 1f) {
            return Scan(out result, AttackDirection.Behind, distMultiplier, upDownMultiplier);
        }

        /// <summary>
        /// A single list reused by every Scan call. Scan copies it into a new array, so callers own
        /// what they receive.
        /// </summary>
        List<Prop> scanHits = new List<Prop>();
        /// <summary>
        /// Goes through every registered entity, skips those ShouldBypassScan rejects, and keeps
        /// those inside the range box. The box reaches distMultiplier in the given direction, with
        /// a height of upDownMultiplier × 0.275.
        /// </summary>
        private bool Scan(out Prop[] result, AttackDirection attackDirection, float distMultiplier = 1f, float upDownMultiplier = 1f) {
            scanHits.Clear();
            bool isDetected = false;
            for (int i = 0; i < EntityManager.Count; i++) {
                Entity currEnemy = EntityManager.m_Observers[i];
                if (ShouldBypassScan(currEnemy, attackDirection)) {
                    continue;
                }

                if (this.IsInRange(currEnemy, attackDirection, upDownMultiplier * UP_DOWN_BASE_RANGE, distMultiplier)) {
                    isDetected = true;
                    scanHits.Add(currEnemy as Prop);
                }
            }

            // These three lines draw the scan box for 0.25 seconds: top edge, bottom edge and far
            // edge. They are green when something was found and cyan otherwise.
            Debug.DrawLine(GraphicPosition + Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            GraphicPosition + distMultiplier * ForwardDir * (float)attackDirection + Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            isDetected ? Color.green : Color.cyan,
                            0.25f);
            Debug.DrawLine(GraphicPosition - Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            GraphicPosition + distMultiplier * ForwardDir * (float)attackDirection - Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            isDetected ? Color.green : Color.cyan,
                            0.25f);
            Debug.DrawLine(GraphicPosition + distMultiplier * ForwardDir * (float)attackDirection + Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            GraphicPosition + distMultiplier * ForwardDir * (float)attackDirection - Vector2.up * (upDownMultiplier * UP_DOWN_BASE_RANGE),
                            isDetected ? Color.green : Color.cyan,
                            0.25f);

            result = scanHits.ToArray();
            return isDetected;
        }

        /// <summary>
        /// Returns the first qualifying entity, with no direction filter, in EntityManager order.
        /// </summary>
        internal virtual bool BottomScan(out Entity result, float distMultiplier = 1f) {
            Debug.DrawLine(GraphicPosition, GraphicPosition - Vector2.up, Color.cyan, 0.25f);

            for (int i = 0; i < EntityManager.Count; i++) {
                Entity currEnemy = EntityManager.m_Observers[i];
                if (ShouldBypassScan(currEnemy, AttackDirection.None)) {
                    continue;
                }

                if (this.IsInRange(currEnemy, AttackDirection.None, UP_DOWN_BASE_RANGE, distMultiplier)) {
                    result = currEnemy;
                    return true;
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Same filter as BottomScan, but collects every match into a new list.
        /// </summary>
        protected Prop[] ScanRange(float distMultiplier = 1f) {
            List<Prop> result = new List<Prop>();
            for (int i = 0; i < EntityManager.Count; i++) {
                Entity currEnemy = EntityManager.m_Observers[i];
                if (ShouldBypassScan(currEnemy, AttackDirection.None)) {
                    continue;
                }

                if (this.IsInRange(currEnemy, AttackDirection.None, UP_DOWN_BASE_RANGE, distMultiplier)) {
                    result.Add(currEnemy as Prop);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Rejects non-props, heftables, pickups, the dead and self. Direction is checked by
        /// comparing the sign of ForwardDirMultiplier × direction with the side the target is on.
        /// Two non-players ignore each other, and players ignore players unless friendly fire is
        /// on. A thrown actor skips both of those rules and ignores only its thrower.
        /// </summary>
        protected virtual bool ShouldBypassScan(Entity e, AttackDirection attackDir) {
            return !e || e == this || e is Pickup || e is Heftable || !(e is Prop) || !e.IsAlive
                       || (IsInState(ActionType.Slide) && !e.IsGrounded)
                       || (IsInState(ActionType.Lunge) && e is Kickable)
                       || (IsInState(ActionType.Lunge) && e is Heftable)
                       || (IsInState(ActionType.Thrown) && e == lastThrower)
                       || (!IsInState(ActionType.Thrown) && attackDir != AttackDirection.None && Mathf.Sign(ForwardDirMultiplier * (int)attackDir) != Mathf.Sign(e.Position.x - Position.x))  // scanning forward but the target X ratio doesn't match
                       || (!IsInState(ActionType.Thrown) && !e.IsPlayer && !IsPlayer)
                       || (!IsInState(ActionType.Thrown) && !IsFriendlyFire && IsPlayer && e.IsPlayer)
                       || (e is Actor && (e as Actor).IsInState(ActionType.Slide) && !IsGrounded)
                       || (IsInState(ActionType.Thrown) && e is Actor && (e as Actor).IsInState(ActionType.Slide))
                       || (e is Actor && (e as Actor).IsInState(ActionType.Hefted))
                       || (e is Actor && !(e as Actor).IsInVulnerableState(this));
        }

        /// <summary>
        /// Close to ShouldBypassScan, but heftables can be damaged. A sliding target is ignored
        /// unless this actor is in Hammernado.
        /// </summary>
        internal virtual bool ShouldDamageIgnore(Entity e, AttackDirection attackDir) {
            return !e || e == this || e is Pickup || !(e is Prop) || !e.IsAlive
                       || (IsInState(ActionType.Thrown) && lastThrower == e)
                       || (!IsInState(ActionType.Thrown) && attackDir != AttackDirection.None && Mathf.Sign(ForwardDirMultiplier * (int)attackDir) != Mathf.Sign(e.Position.x - Position.x))  // scanning forward but the target X ratio doesn't match
                       || (!IsInState(ActionType.Thrown) && !e.IsPlayer && !IsPlayer)
                       || (!IsInState(ActionType.Thrown) && !IsFriendlyFire && IsPlayer && e.IsPlayer)
                       || (IsInState(ActionType.Lunge) && e is Kickable)
                       || (IsInState(ActionType.Lunge) && e is Heftable)
                       || (IsInState(ActionType.Slide) && !e.IsGrounded)
                       || (e is Actor && (e as Actor).IsInState(ActionType.Slide) && !IsGrounded)
                       || (e is Actor && (e as Actor).IsInState(ActionType.Slide) && !IsInState(ActionType.Hammernado))
                       || (e is Actor && !(e as Actor).IsInVulnerableState(this));
        }

        /// <summary>
        /// Half-width × multiplier + reach bonus + attack reach, with a floor of 0.1. Half-width
        /// 0.3, bonus 0.2 and reach 0.5 give 1.0.
        /// </summary>
        internal override float GetAttackRange(AttackDirection dir, float distMultiplier = 1f) {
            return Mathf.Max(0.1f, GetHalfWidth() * distMultiplier + attackReachBonus + lastAttackData.Reach);
        }
        #endregion

        #region Move Methods

        /// <summary>
        /// With a rigidbody, the physics engine moves the actor from the velocity. deltaTime then
        /// only shapes the debug line.
        /// </summary>
        private void ExecuteMove(Vector2 move, float deltaTime) {
            Vector2 targetPos = this.Position + move * deltaTime;
            Debug.DrawLine(Position, targetPos, Color.white, 0.1f);

            if (m_Rigidbody) {
                m_Rigidbody.velocity = move;
            } else {
                // Without a rigidbody the move vector is a velocity, applied over this frame's
                // time.
                transform.Translate(move * Time.deltaTime);
            }
        }

        /// <summary>
        /// Runs only when the movement is mostly horizontal and faces the destination. A ray ahead
        /// must hit a solid ledge. A second ray cast back from beyond that point must hit one too
        /// before JumpForward starts.
        /// </summary>
        protected void CheckLedgeJump(Vector3 start, Vector3 vel) {
            if (IsMoveBusy || IsAttackBusy || !IsFacing(start + vel) || Mathf.Abs(vel.y) > Mathf.Abs(vel.x)) {
                return;
            }

            vel.y = 0f;
            Debug.DrawLine(start, start + vel, Color.grey);
            RaycastHit2D rayAhead = Physics2D.Linecast(start, start + vel, Masks.Ledge);

            if (!rayAhead.collider || rayAhead.collider.isTrigger) {
                return;
            }

            Debug.DrawLine(rayAhead.point + ForwardDir * (Speed * airborneSpeedMultiplier), rayAhead.point, Color.cyan);

            RaycastHit2D rayHit = Physics2D.Linecast(rayAhead.point + ForwardDir * (Speed * airborneSpeedMultiplier), rayAhead.point, Masks.Ledge);

            if (!rayHit.collider || rayHit.collider.isTrigger) {
                return;
            }

            ChangeState(ActionType.JumpForward);
        }

        /// <summary>
        /// An enterable ledge takes the actor. Otherwise the move is reflected off the hit normal
        /// and added, so heading straight in, (1,0) against normal (-1,0), cancels to zero.
        /// </summary>
        private void CheckLedge(ref Vector2 move, Vector2 moving) {
            RaycastHit2D rayLeft = Physics2D.Linecast(this.Position, moving, Masks.Ledge);

            if (rayLeft.collider) {
                Debug.DrawLine(this.Position, moving, Color.yellow, 0.1f);
                lastHitLedge = rayLeft.transform.GetComponent<Ledge>();

                if (lastHitLedge) {
                    if (lastHitLedge.CanEnter(this)) {
                        lastHitLedge.Enter(this);
                    } else {
                        Vector2 reflect = Vector2.Reflect(move, rayLeft.normal);
                        Debug.DrawLine(Position, reflect, Color.yellow, 0.1f);
                        move += reflect;
                    }
                }
            }
        }

        private void CheckMount(ref Vector2 move, Vector2 moving) {
            RaycastHit2D ray = Physics2D.Linecast(this.Position, moving, Masks.Mount);

            if (ray.collider) {
                Debug.DrawLine(this.Position, moving, Color.yellow, 0.1f);
                ray.collider.GetComponent<Mount>().SetRider(this);
            }
        }

        internal void ClearMoveVector() {
            velocity = Vector2.zero;
            DesiredMoveDirection = Vector2.zero;
            FireOnMove(velocity);
        }

        /// <summary>
        /// Sets the player's velocity for the next torque call. Inputs must always be normalized.
        /// </summary>
        internal virtual void SetMoveVector(Vector2 moveVector, float speedMultiplier) {
            // Sets velocity at once, with no easing. Alive actors lose y while airborne or
            // sprinting. Then the vector is normalized and scaled: (3,4) at 6 becomes (3.6,4.8) on
            // the ground, and airborne it becomes (3,0) after the 0.5 scale.
            if (IsAlive) {
                if (!IsGrounded || IsSprinting) {
                    moveVector.y = 0;
                }
            }
            moveVector.Normalize();
            moveVector *= speedMultiplier;
            if (!IsGrounded) {
                moveVector *= airborneSpeedMultiplier;
            }
            velocity = moveVector;
            DesiredMoveDirection = moveVector;
            FireOnMove(moveVector);
        }

        /// <summary>
        /// Target speed is Speed, ×0.75 while an object is held and ×airborneSpeedMultiplier in the
        /// air. Speed 2 while holding and airborne gives 0.75. Holding an enemy drops the target to
        /// zero.
        /// </summary>
        protected void HandleMoveVector(Vector2 moveVector, float speedMultiplier, float deltaTime) {
            if (!IsGrounded || IsSprinting) {
                moveVector.y = 0;
            }
            normalizedVelocity = moveVector;
            moveVector.Normalize();

            if (IsInState(ActionType.HoldingEnemy)) {
                moveVector *= 0f;
            } else {
                moveVector *= m_Heftable ? HEFTABLE_SPEED_MULTIPLIER : 1f;
                moveVector *= speedMultiplier;
                if (!IsGrounded) {
                    moveVector *= airborneSpeedMultiplier;
                }
            }

            // Forces are added only while there is horizontal input, so an actor standing still is
            // not pushed.
            if (externalForcesLookup.Count > 0 && Mathf.Abs(moveVector.x) > float.Epsilon) {
                var enumer = externalForcesLookup.GetEnumerator();
                while (enumer.MoveNext()) {
                    moveVector += enumer.Current.Value;
                }
            }

            float accel = deltaTime * Acceleration;
            velocity = Vector2.Lerp(velocity, moveVector, accel);

            // Reports the target vector rather than the eased velocity.
            FireOnMove(moveVector);
        }

        private void StopMoveAnimation() {
            FireOnMove(Vector2.zero);
        }

        internal void ForceJump() {
            ForceJump(jumpHeight);
        }


        /// <summary>
        /// Sprinting turns into a high jump. Height is jumpHeight × 1.5 when high-jumping, × 0.75
        /// while holding an object, × multiplier. 1 × 1.5 × 0.75 gives 1.125. Clearing the sprint
        /// flag has no effect while hefting.
        /// </summary>
        public override void Jump(float multiplier = 1f) {
            if (!IsGrounded || IsMoveBusy || IsAttackBusy || IsInState(ActionType.HoldingEnemy)) {
                return;
            }

            isHighJumping = IsSprinting;
            IsSprinting = false;

            FireJumpEvent();
            SetShadowEnabled(true);

            if (IsGrounded) {
                ScuffleGround();
            }

            // Apply jump flag with neutral value
            JumpVelocity = CalculateJumpVerticalSpeed(multiplier * (isHighJumping ? jumpHeight * SPRINT_JUMP_MULTIPLIER
                                                                                  : jumpHeight) * (m_Heftable ? HEFTABLE_JUMP_MULTIPLIER : 1));
        }

        /// <summary>
        /// The roll uses an immediate move vector at rollSpeed times the acceleration factor, then
        /// changes state directly.
        /// </summary>
        protected void Roll(Vector2 dir) {
            if (dir == Vector2.zero || IsHefting || !IsGrounded || IsRollBusy) {
                return;
            }

            SetMoveVector(dir, rollSpeed * GetAccelerationMultiplier());

            FSM.ChangeState(ActionType.Roll);
        }
        #endregion

        #region Life & Death Methods
        /// <summary>
        /// lastHitCliff works as a latch, so a second cliff cannot kill the actor again until it is
        /// cleared. Everything held and the mount are released before health is emptied and the
        /// kill is reported.
        /// </summary>
        internal void CliffDeath(Cliff cliff) {
            if (IsAlive && lastHitCliff == null) {
                ResetAttackInfo();
                DropHeftable();
                DropHeldEnemy();
                Dismount();
                DepleteHealth(GetMaxHealth());
                lastHitCliff = cliff;
                lastValidPosition = Position;
                FireOnKillEvent(lastAttacker, KillType.Cliff);
                ChangeState(ActionType.CliffDeath);
            }
        }

        /// <summary>
        /// Effects are ended before the avatar is hidden and the actor switches to Dead.
        /// </summary>
        internal override void Death() {
            ClearAllStatusEffects();
            EventManager.QueueGlobalEvent(new DeathEvent(this, this, 0.0f));
            m_Avatar.enabled = false;
            ChangeState(ActionType.Dead);
        }

        /// <summary>
        /// An actor that died on a cliff must first find a valid position. Otherwise it plays the
        /// Revive state.
        /// </summary>
        internal override void Revive() {
            base.Revive();

            if (lastHitCliff) {
                ChangeState(ActionType.FindValidPosition);
            } else {
                ChangeState(ActionType.Revive);
            }
        }

        /// <summary>
        /// Restores the base state without playing Revive, but still relocates the actor after a
        /// cliff death.
        /// </summary>
        internal void Revive_Discrete() {
            base.Revive();
            if (lastHitCliff) {
                ChangeState(ActionType.FindValidPosition);
            }
        }

        /// <summary>
        /// Returns the combo to its start: no hits, no time left, far distance, and empty attack
        /// data.
        /// </summary>
        internal void ResetAttackInfo() {
            attackInfo.hitCount = 0;
            attackInfo.comboTimeLeft = 0f;
            attackInfo.distance01 = 1.0f;
            comboTimer = 0f;
            lastAttackData.Clear();
        }

        /// <summary>
        /// Clears everything transient (high jump, attack, movement, held items and the mount) so
        /// the actor is free for any forced state.
        /// </summary>
        internal virtual void Indisposed() {
            isHighJumping = false;
            ResetAttackInfo();
            ClearMoveVector();
            DropHeftable();
            DropHeldEnemy();
            Dismount();
        }
        #endregion

        #region Effect Methods
        /// <summary>
        /// An effect of the same type adds its duration to the existing one, and the new instance
        /// is never begun. Confusion sends NPCs to the Confused state.
        /// </summary>
        public void ApplyStatusEffect(StatusEffect effect) {
            if (AppendTimeOnMatching(effect)) {
                return;
            }

            effect.SetActor(this);
            statusEffects.Add(effect);
            effect.Begin();

            if (this is NPC && effect is Confusion) {
                ChangeState(ActionType.Confused);
            }

            OnStatusEffectBegin.Fire(this, new EventArgs<StatusEffect>(effect));
        }

        /// <summary>
        /// ForceEnd is called on each effect, but nothing is removed from the list here.
        /// </summary>
        protected void ClearAllStatusEffects() {
            for (int i = statusEffects.Count - 1; i >= 0; i--) {
                statusEffects[i].ForceEnd();
            }
        }

        /// <summary>
        /// Adding under an existing key replaces that source's factor instead of multiplying it
        /// again.
        /// </summary>
        internal void AddSpeedModifier(object o, float f) {
            if (!speedAffectorLookup.ContainsKey(o)) {
                speedAffectorLookup.Add(o, f);
            } else {
                speedAffectorLookup[o] = f;
            }
        }

        /// <summary>
        /// Checks for null first, because Dictionary.Remove throws on a null key.
        /// </summary>
        internal bool ClearSpeedModifier(object o) {
            if (o == null) {
                return false;
            }

            return speedAffectorLookup.Remove(o);
        }

        /// <summary>
        /// Matches on exact runtime type, so a subclass of an effect counts as a different effect.
        /// </summary>
        private bool AppendTimeOnMatching(StatusEffect effect) {
            for (int i = 0; i < statusEffects.Count; i++) {
                if (effect.GetType().Equals(statusEffects[i].GetType())) {
                    statusEffects[i].AppendDuration(effect.Duration);
                    return true;
                }
            }

            return false;
        }

        internal void AddExternalForce(object o, Vector2 v) {
            if (!externalForcesLookup.ContainsKey(o)) {
                externalForcesLookup.Add(o, v);
            } else {
                externalForcesLookup[o] = v;
            }
        }

        internal bool ClearExternalForce(object o) {
            return externalForcesLookup.Remove(o);
        }

        internal void AddAccelerationAdjust(object o, float f) {
            if (!accelerationAdjustLookup.ContainsKey(o)) {
                accelerationAdjustLookup.Add(o, f);
            } else {
                accelerationAdjustLookup[o] = f;
            }
        }

        internal bool ClearAccelerationAdjust(object o) {
            return accelerationAdjustLookup.Remove(o);
        }

        /// <summary>
        /// Stops if a special is already active anywhere, if there are no points, or if this actor
        /// is already in Special. Otherwise the Special state is pushed as a blip.
        /// </summary>
        protected void Special() {

            if (SpecialsManager.HasActiveSpecial || SpecialPoints <= 0 || IsInState(ActionType.Special)) {
                return;
            }

            FSM.PushBlipState(ActionType.Special);
        }

        /// <summary>
        /// Adds and caps. With a max of 3, having 2 and adding 2 leaves 3.
        /// </summary>
        public void AddAbilityPoint(int count) {
            SpecialPickupEffect();
            specialPoints += count;
            if (specialPoints > maxSpecialPoints) {
                specialPoints = maxSpecialPoints;
            }

            OnAddAbilityPoint.Fire(this, EventArgs.Empty);
        }

        public void DepleteSpecialPoints() {
            specialPoints = 0;
            OnDepleteAbilityPoints.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passing null sets the mount offset to zero instead of removing it.
        /// </summary>
        public void SetMount(Mount m) {
            m_Mount = m;

            if (m_Mount == null) {
                AddOffset(OffsetType.Mount, 0f);
            } else {
                AddOffset(OffsetType.Mount, m.RiderOffsetY);
            }
        }

        private void Dismount() {
            if (m_Mount) {
                m_Mount.ClearRider();
            }
        }

        /// <summary>
        /// Records the attacker, resets this actor's combo and adds the damage boost before
        /// reducing health. A killing blow also raises a kill event. Unless the actor is being
        /// thrown, it turns toward the source and is then knocked down or stunned.
        /// </summary>
        public override void Hit(DamageInfo damageInfo) {
            if (Health <= 0 || !IsVulnerableToDamageType(damageInfo.type)) {
                return;
            }

            lastAttacker = damageInfo.attacker;
            ResetAttackInfo();

            HitEffect();

            // Dynamic damageboosting...
            damageInfo.damage += GetDamageBoost(damageInfo.attacker);

            DepleteHealth(damageInfo.damage);

            // Set event state to indicate what we've hit.
            damageInfo.hit = this;

            // If probably enemy is KO'ed, we descern this event as a finishing blow:
            if (Health <= 0) {
                FireOnKillEvent(damageInfo.attacker, damageInfo.type.GetKillType());
            }

            // Attempt to play a sound effect
            if (Health <= 0) {
                PlayKnockOutSound();
            } else {
                PlayHitSound(damageInfo.hitSound, damageInfo.isKnockdown);
            }

            // A held actor that gets hit drops out of its carrier's grip.
            if (lastThrower) {
                lastThrower.DropHeldEnemy();
            }

            FireHitEvent(damageInfo);

            // Don't turn around when thrown
            if (IsInState(ActionType.Thrown)) {
                return;
            }

            UpdateSpriteFlip(damageInfo.GetAttackSource().x - Position.x);
            if (Health <= 0) {
                FireOnKOHit();
            } else {
                FireOnHit(damageInfo.isKnockdown);
            }

            if (damageInfo.isKnockdown || Health <= 0) {
                Knockdown();
            } else {
                ChangeState(ActionType.Stunned);
                FSM.NotifyEvent(FSMEventType.Hit);
            }
        }

        internal void Knockdown(float slamForce = BASE_SLAM_FORCE) {
            lastSlamForce = slamForce;
            ChangeState(ActionType.Slammed);
        }

        /// <summary>
        /// The particle sits midway between a point half a height above this actor and the target's
        /// graphic position.
        /// </summary>
        protected void HitSpikeyEffects(Entity target) {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.PointyDefense, Position, 1f, 1f);
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.PointyDefense,
                                                                          (GraphicPosition + Vector2.up * GetHalfHeight() + target.GraphicPosition) * 0.5f,
                                                                          3, false);
        }
        #endregion

        #region Query Functions
        /// <summary>
        /// Strict comparison, so a point at the same x counts as not faced.
        /// </summary>
        protected override bool IsFacing(Vector2 pos) {
            return ForwardDir.x >= 0f ? pos.x > Position.x : pos.x < Position.x;
        }

        public bool IsInVulnerableState() {
            return !(this is Mount) && FSM.GetCurrentState().IsVulnerable;
        }

        /// <summary>
        /// Besides the state's own flag, a grounded attacker in GroundPound can hit a knocked-down
        /// actor when both have the same grounded state. Mounts are never vulnerable.
        /// </summary>
        public bool IsInVulnerableState(Entity attacker) {
            var actor = (attacker as Actor);
            return !(this is Mount) && (FSM.GetCurrentState().IsVulnerable ||
                                       (actor && actor.IsInState(ActionType.GroundPound) && IsInState(ActionType.KnockedDown) && 
                                       (actor.IsGrounded == IsGrounded)));
        }

        public override bool IsVulnerableToSpecials() {
            return base.IsVulnerableToSpecials() && FSM.GetCurrentState().IsVulnerableToSpecials;
        }

        public override bool IsCapableOfBeingThrown() {
            return true;
        }

        /// <summary>
        /// Held actors never pass a cliff. Players always may otherwise, while others need to be
        /// airborne or in one of the listed states.
        /// </summary>
        public bool CanPassThruCliff() {
            return !IsInState(ActionType.Hefted) && !IsInState(ActionType.HeldHefted)
                   && (IsPlayer || (!IsGrounded || IsInState(ActionType.KnockedDown) || IsInState(ActionType.LungeCooldown)
                                    || IsInState(ActionType.SlideCooldown) || IsInState(ActionType.Sprint) || IsInState(ActionType.Confused)));
        }

        public bool IsInState(ActionType type) {
            return FSM != null && FSM.IsInState(type);
        }

        internal void ChangeState(ActionType type) {
            FSM.ChangeState(type);
        }

        internal void SetDefaultState(ActionType type) {
            FSM.SetDefaultState(type);
        }

        /// <summary>
        /// With reset, an actor whose default is still EntranceQueue forgets its entrance type
        /// before reverting.
        /// </summary>
        internal void RevertToDefaultState(bool reset = false) {
            if (reset && FSM.GetStateByID(ActionType.EntranceQueue) == FSM.GetDefaultState()) {
                m_EntranceType = EnterStageType.None;
            }
            FSM.RevertToDefaultState();
        }

        internal void RevertToPreviousState() {
            FSM.RevertToPreviousState();
        }

        internal Common.State<ActionType, Actor> GetCurrentState() {
            return FSM.GetCurrentState();
        }

        protected void AddState(ActionType type, FSMState<float> state) {
            stateLookup.Add(type, state);
        }
        #endregion

        #region Stage Ready/Exit Checks
        /// <summary>
        /// Requires a default state other than EntranceQueue and that the actor is past all of the
        /// jump-in and fade states.
        /// </summary>
        public override bool HasEnteredStage {
            get {
                return base.HasEnteredStage && FSM.GetStateByID(ActionType.EntranceQueue) != FSM.GetDefaultState()
                                            && !IsInState(ActionType.EntranceQueue) && !IsInState(ActionType.BackgroundJumpIn)
                                            && !IsInState(ActionType.ForegroundJumpIn) && !IsInState(ActionType.FadeIn);
            }
        }

        public void EnterStage(EnterStageType type) {
            m_EntranceType = type;
            PrepareGroundLevel();
        }

        /// <summary>
        /// Clears transient state and deactivates the GameObject, whatever type is passed.
        /// </summary>
        private void ExitStage(ExitStageType type) {
            Indisposed();
            gameObject.SetActive(false);
        }
        #endregion

        #region State Accessors
        public AttackData GetLastAttackData() {
            return lastAttackData != null ? lastAttackData : null;
        }

        /// <summary>
        /// True while holding either an enemy or an object.
        /// </summary>
        protected bool IsHefting { get { return m_HeftedEnemy || m_Heftable; } }
        /// <summary>
        /// Writes are ignored while hefting, so the flag keeps the value it had when the pickup
        /// started.
        /// </summary>
        protected bool IsSprinting {
            get {
                return isSprinting;
            }
            set {
                if (!IsHefting) {
                    isSprinting = value;
                }
            }
        }
        protected bool IsHighJumping { get { return isHighJumping; } }

        #region Helper Functions
        /// <summary>
        /// Adds the death, dying, relocation, revive and cliff-death states to the base check, so
        /// an actor in them counts as not alive.
        /// </summary>
        public override bool IsAlive {
            get {
                return base.IsAlive
                       && !IsInState(ActionType.Dead)
                       && !IsInState(ActionType.Dying)
                       && !IsInState(ActionType.FindValidPosition)
                       && !IsInState(ActionType.Revive)
                       && !IsInState(ActionType.CliffDeath);
            }
        }

        internal float BaseSpeed { get { return speed; } }
        /// <summary>
        /// Sprint speed 6 with a speed factor of 0.5 gives 3.
        /// </summary>
        internal float Speed {
            get {
                return (IsSprinting ? sprintSpeed : speed) * GetSpeedModifierMultipler();
            }
        }
        internal float SprintSpeed {
            get {
                return sprintSpeed * GetSpeedModifierMultipler();
            }
        }
        internal float Acceleration { get { return acceleration * GetAccelerationMultiplier(); } }
        internal float JumpHeight { get { return jumpHeight; } }
        internal float StunDuration { get { return hitRecoverTime; } }
        internal override float AttackJumpReachMultiplier {
            get {
                return attackJumpReachMultiplier;
            }
        }
        /// <summary>
        /// Requires a rigidbody and a finished entrance. Heftables and actors flying away or
        /// leaving the stage are never clamped.
        /// </summary>
        internal bool ShouldClampToView {
            get {
                return m_Rigidbody && !(this is Heftable) &&
                       !IsInState(ActionType.EntranceQueue) && !IsInState(ActionType.FlyAway) &&
                       !IsInState(ActionType.ExitStageRight) && HasEnteredStage;
            }
        }

        /// <summary>
        /// The busy flags come entirely from the current state, so each state decides what it
        /// blocks.
        /// </summary>
        internal override bool IsAttackBusy {
            get {
                return FSM.GetCurrentState().IsAttackBusy;
            }
        }

        internal override bool IsMoveBusy {
            get {
                return FSM.GetCurrentState().IsMoveBusy;
            }
        }

        internal override bool IsRollBusy {
            get {
                return FSM.GetCurrentState().IsRollBusy;
            }
        }
        #endregion
        #endregion

        #region String Accessors
        public string GetFSMStateName() {
            return FSM != null ? FSM.GetNameOfCurrentState() : "<color=red>NULL</color>";
        }

        public bool IsConfused() {
            for (int i = 0; i < statusEffects.Count; i++) {
                if (statusEffects[i] is Confusion) {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Modifier Functions
        private float GetSpeedModifierMultipler() {
            return GetMultiplier(speedAffectorLookup);
        }

        internal float GetAccelerationMultiplier() {
            return GetMultiplier(accelerationAdjustLookup);
        }

        /// <summary>
        /// Multiplies all factors, and an empty or null map gives 1. As soon as the product falls
        /// below float epsilon the result is 0. Factors 0.5 and 2 give 1.0.
        /// </summary>
        private float GetMultiplier<T>(Dictionary<T, float> lookup) {
            float speedMultiplier = 1f;
            if (lookup == null || lookup.Count == 0) {
                return speedMultiplier;
            }
            Dictionary<T, float>.Enumerator enumer = lookup.GetEnumerator();

            while (enumer.MoveNext()) {
                speedMultiplier *= enumer.Current.Value;
                //clamp below 0 if we hit 0
                if (Mathf.Abs(speedMultiplier) < float.Epsilon) {
                    return 0f;
                }
            }

            return speedMultiplier;
        }
        #endregion
    }
}
