/*
 * A player Actor driven by events from an InputHandler on the same object. StartSetup prepares
 * components and combat data and then hooks every input event, and Destroy unhooks them. Move
 * input sets the desired direction, inverted while confused, and stores the last stick axes. A
 * second d-pad tap within 0.19 s of unscaled time starts a sprint horizontally or a roll
 * vertically. Attack and alternate action pick an action from the hefting, sprinting and grounded
 * state. Global stage, game and calendar events push the FSM into exit, roll or laugh states, and
 * lives count down on each death.
 */
using UnityEngine;
using ATTRIB = UnityEngine.SerializeField;
using SPACE = UnityEngine.SpaceAttribute;
using HEADER = UnityEngine.HeaderAttribute;

namespace Briralio
{
   public class Player : Actor
    {
        #region Fields

        [HEADER("Player")]
        [ATTRIB]
        private string playerName;

        /// <summary>
        /// Direction of the last d-pad tap on each axis: 0 before any tap, then -1 or 1. The next
        /// tap is compared against it to detect a double tap.
        /// </summary>
        private int lastDPadXAxis;
        private int lastDPadYAxis;
        /// <summary>
        /// Last stick values, already negated when confused. Sprint, roll and slide decisions read
        /// them.
        /// </summary>
        private float lastXAxisMove;
        private float lastYAxisMove;
        /// <summary>
        /// Unscaled-time deadlines. A matching tap before this time counts as the second tap of a
        /// double tap.
        /// </summary>
        private float lastLeftRightDPadTime;
        private float lastUpDownDPadTime;

        /// <summary>
        /// Double-tap windows in seconds. A right tap at 10.00 sets the deadline to 10.19, so a
        /// second right tap at 10.15 sprints, while one at 10.25 only restarts the window.
        /// </summary>
        private const float SPRINT_WINDOW = 0.19f;
        private const float ROLL_WINDOW = 0.19f;
        /// <summary>
        /// Starting lives, and the value Continue restores.
        /// </summary>
        private const int DEFAULT_LIVES = 2;

        [SPACE, ATTRIB]
        private int lives = DEFAULT_LIVES;

        #endregion

        #region Getters

        public string PlayerName => playerName;
        public int Lives => lives;
        public InputHandler m_InputHandler { get; private set; }

        #endregion

        #region Mono

        #endregion

        #region Init

        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            // Runs after the base setup, so any entrance type the base assigns is replaced by
            // DropIn.
            m_EntranceType = EnterStageType.DropIn;
        }

        protected override void StartSetup()
        {
            // Components and combat data are prepared before the input handler is hooked, so the
            // first input event finds them set.
            CacheComponents();
            InitializeDamageInfo();
            InitializeAttackData();

            // SetupInputHandler uses the handler without a null check, so the object needs an
            // InputHandler component.
            m_InputHandler = GetComponent<InputHandler>();
            SetupInputHandler(m_InputHandler);
        }

        /// <summary>
        /// Takes true to subscribe and false to unsubscribe. The same three handlers appear in both
        /// branches, so the adds and removes stay paired.
        /// </summary>
        protected override void SubscribeLifetimeEvents(bool shouldSubscribe)
        {
            base.SubscribeLifetimeEvents(shouldSubscribe);

            if (shouldSubscribe)
            {
                EventManager.AddGlobalListener<GameCompleteEvent>(HandleOnGameComplete);
                EventManager.AddGlobalListener<CalendarSwapEvent>(HandleOnCalendarSwap);
                EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);
            }
            else
            {
                EventManager.RemoveGlobalListener<GameCompleteEvent>(HandleOnGameComplete);
                EventManager.RemoveGlobalListener<CalendarSwapEvent>(HandleOnCalendarSwap);
                EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnLevelComplete);
            }
        }

        protected override void SetupUniqueFSMStates()
        {
            base.SetupUniqueFSMStates();
            // Adds the Laugh state that HandleOnCalendarSwap switches to, on top of the base
            // states.
            FSM.AddState(ActionType.Laugh, new AI.State_Laugh());
        }

        /// <summary>
        /// Works in camera-local space. The viewport corners at the player's depth, each pulled
        /// half a unit inward, bound the player's x and y. The clamped point is then turned back
        /// into world space with its depth unchanged.
        /// </summary>
        protected override void ClampToView()
        {
            var mainCam = GameCamera.m_Camera;
            // Without a camera, no clamping happens this frame.
            if (!mainCam)
                return;

            var playerDepth = mainCam.transform.InverseTransformPoint(this.transform.position).z;
            var playerPosition = mainCam.transform.InverseTransformPoint(this.transform.position);
            // Viewport corner (0,0) at the player's depth, shifted +0.5 on each world axis. The
            // (1,1) corner below is shifted -0.5, so the bounds sit half a unit inside the view
            // edges.
            var minScreenBounds = mainCam.ViewportToWorldPoint(Vector3.forward * playerDepth) - Vector3.one * -0.5f;
            var maxScreenBounds = mainCam.ViewportToWorldPoint(new Vector3(1f, 1f, playerDepth)) + Vector3.one * -0.5f;

            minScreenBounds = mainCam.transform.InverseTransformPoint(minScreenBounds);
            maxScreenBounds = mainCam.transform.InverseTransformPoint(maxScreenBounds);
            
            var screenX = Mathf.Clamp(playerPosition.x, minScreenBounds.x, maxScreenBounds.x);
            var screenY = Mathf.Clamp(playerPosition.y, minScreenBounds.y, maxScreenBounds.y);

            // The result is written to the rigidbody position, not the transform.
            m_Rigidbody.position = mainCam.transform.TransformPoint(new Vector3(screenX, screenY, playerPosition.z));
        }

        protected override void Destroy()
        {
            base.Destroy();
            // Runs after base teardown. CleanupInputHandler returns early when the handler is
            // missing.
            CleanupInputHandler(m_InputHandler);
        }

        #endregion

        #region Events

        void HandleOnLevelComplete(StageCompleteEvent e)
                => ChangeState(ActionType.ExitStageRight);

        void HandleOnGameComplete(GameCompleteEvent e) 
                => ChangeState(ActionType.Roll);

        void HandleOnCalendarSwap(GameEvent e)
        {
            // Only a visible player laughs; an off-screen player keeps its current state.
            if (IsVisible)
                ChangeState(ActionType.Laugh);
        }

        #endregion

        #region Callbacks

        void ExecuteSimpleMove(Vector2 move)
        {
            // End position only feeds the debug line; the rigidbody is driven by velocity, and the
            // fallback translates by one physics step of it.
            var endPosition = Position + move * Time.fixedDeltaTime;
            Debug.DrawLine(Position, endPosition, Color.white, 0.1f);

            if (m_Rigidbody)
                m_Rigidbody.velocity = move;
            else
                transform.Translate(move * Time.fixedDeltaTime);
        }

        #endregion

        #region Helper
        
        /// <summary>
        /// Every event hooked here has a matching removal in CleanupInputHandler. A handler left
        /// hooked would keep calling into this player after Destroy.
        /// </summary>
        void SetupInputHandler(InputHandler ih)
        {
            ih.OnAttack += InputHandler_OnAttack;
            ih.OnPowerAttack += InputHandler_OnPowerAttack;
            ih.OnSprint += InputHandler_OnSprint;
            ih.OnJump += InputHandler_OnJump;
            ih.OnAbility += InputHandler_OnSpecial;
            ih.OnAlternateAction += InputHandler_OnAltAction;
            ih.OnMove += InputHandler_OnMove;
            ih.OnLeft += InputHandler_OnLeft;
            ih.OnRight += InputHandler_OnRight;
            ih.OnUp += InputHandler_OnUp;
            ih.OnDown += InputHandler_OnDown;
        }

        void CleanupInputHandler(InputHandler ih)
        {
            if (!ih)
                return;

            ih.OnAttack -= InputHandler_OnAttack;
            ih.OnPowerAttack -= InputHandler_OnPowerAttack;
            ih.OnSprint -= InputHandler_OnSprint;
            ih.OnJump -= InputHandler_OnJump;
            ih.OnAbility -= InputHandler_OnSpecial;
            ih.OnAlternateAction -= InputHandler_OnAltAction;
            ih.OnMove -= InputHandler_OnMove;
            ih.OnLeft -= InputHandler_OnLeft;
            ih.OnRight -= InputHandler_OnRight;
            ih.OnUp -= InputHandler_OnUp;
            ih.OnDown -= InputHandler_OnDown;
        }
        
        /// <summary>
        /// Confusion negates both axes, so (1, 0.5) becomes (-1, -0.5). The last axis values are
        /// stored even while movement is busy. The desired direction and sprite flip change only
        /// when it is not.
        /// </summary>
        private void InputHandler_OnMove(object sender, EventArgs<Vector2> e)
        {
            var moveMagnitude = e.Value;
            if (IsConfused())
                moveMagnitude = -moveMagnitude;

            lastXAxisMove = moveMagnitude.x;
            lastYAxisMove = moveMagnitude.y;

            if (!IsMoveBusy)
            {
                DesiredMoveDirection = moveMagnitude;
                UpdateSpriteFlip(DesiredMoveDirection.x);
            }

            // Sprint ends when horizontal desired movement is about zero. While busy,
            // DesiredMoveDirection is not updated, so this check uses the last accepted direction.
            if (Mathf.Approximately(DesiredMoveDirection.x, 0f))
            {
                IsSprinting = false;
            }
        }

        private void InputHandler_OnLeft(object sender, System.EventArgs e)
        {
            // While time is paused at timeScale 0, taps are ignored, so they neither start nor
            // complete a double tap on the unscaled timers.
            if (Time.timeScale <= 0)
                return;

            // Confusion swaps left and right before the double-tap logic, so the stored tap
            // direction is the one actually applied.
            if (IsConfused())
                ProcessRightInput();
            else
                ProcessLeftInput();
        }

        private void InputHandler_OnRight(object sender, System.EventArgs e)
        {
            if (Time.timeScale <= 0)
                return;

            if (IsConfused())
                ProcessLeftInput();
            else
                ProcessRightInput();
        }

        private void InputHandler_OnUp(object sender, System.EventArgs e)
        {
            if (Time.timeScale <= 0)
                return;

            // Up and down swap the same way while confused.
            if (IsConfused())
                ProcessDownInput();
            else
                ProcessUpInput();
        }

        private void InputHandler_OnDown(object sender, System.EventArgs e)
        {
            if (Time.timeScale <= 0)
                return;

            if (IsConfused())
                ProcessUpInput();
            else
                ProcessDownInput();
        }

        private void InputHandler_OnSprint(object sender, System.EventArgs e)
        {
            // Sprint starts only on the ground with some horizontal stick input. float.Epsilon
            // makes any nonzero value count.
            if (IsGrounded && Mathf.Abs(lastXAxisMove) > float.Epsilon)
                IsSprinting = true;
        }

        private void InputHandler_OnSpecial(object sender, System.EventArgs e)
                => Special();

        /// <summary>
        /// Checks run in order. A held object is dropped first. A high jump in the air becomes a
        /// ground pound. Off-centre stick input gives a slide while sprinting, otherwise a roll.
        /// With a centred stick, a kick or a pickup is tried, each ending at the first success.
        /// Kick and pickup are skipped after a drop, so the same press cannot pick the item back
        /// up.
        /// </summary>
        private void InputHandler_OnAltAction(object sender, System.EventArgs e)
        {
            var pickupExceptionInput = false;
            if (IsHefting)
            {
                DropHeftable();
                DropHeldEnemy();
                pickupExceptionInput = true;
            }

            if (IsHighJumping && !IsGrounded)
            {
                GroundPound();
            }
            else if (!Mathf.Approximately(lastYAxisMove, 0f) || !Mathf.Approximately(lastXAxisMove, 0))
            {
                if (IsSprinting)
                {

                    Slide();
                }
                else
                {
                    // The roll direction is the last stored stick vector, already inverted when
                    // confused.
                    Roll(new Vector2(lastXAxisMove, lastYAxisMove));
                }
            }
            else if (!pickupExceptionInput)
            {
                if (QueryKickable())
                    return;

                if (QueryPickup())
                    return;
            }
        }

        private void InputHandler_OnJump(object sender, System.EventArgs e)
                => Jump();

        /// <summary>
        /// Holding a heftable turns attack into a toss, and sprinting turns it into a lunge.
        /// Otherwise a grounded player kicks if QueryKickable succeeds, and attacks only if it does
        /// not.
        /// </summary>
        private void InputHandler_OnAttack(object sender, System.EventArgs e)
        {
            if (m_Heftable)
            {
                StartTossHeftable();
            }
            else if (IsSprinting)
            {
                Lunge();
            }
            else
            {
                if (IsGrounded && QueryKickable())
                    return;

                Attack();
            }
        }

        /// <summary>
        /// On the ground this is a power attack; in the air it becomes a lunge.
        /// </summary>
        private void InputHandler_OnPowerAttack(object sender, System.EventArgs e)
        {
            if (IsGrounded)
                PowerAttack();
            else
                Lunge();
        } 

        /// <summary>
        /// A second up tap inside ROLL_WINDOW rolls up. The player must be grounded, not sprinting,
        /// not already rolling, and outside a horizontal double-tap window. Any other tap restarts
        /// the window with up as the last direction. A roll leaves the window open, so a further
        /// tap within it can roll again once the roll is no longer busy.
        /// </summary>
        void ProcessUpInput()
        {
            if (IsGrounded &&
            !IsSprinting &&
            !IsRollBusy && lastDPadYAxis > 0 &&
            lastUpDownDPadTime > Time.unscaledTime && lastLeftRightDPadTime < Time.unscaledTime)
            {
                Roll(Vector2.up);
            }
            else
            {
                lastUpDownDPadTime = Time.unscaledTime + ROLL_WINDOW;
                lastDPadYAxis = 1;
            }
        }

        /// <summary>
        /// Mirror of ProcessUpInput for downward taps and rolls.
        /// </summary>
        void ProcessDownInput()
        {
            if (IsGrounded &&
             !IsSprinting &&
             !IsRollBusy && lastDPadYAxis < 0 &&
             lastUpDownDPadTime > Time.unscaledTime && lastLeftRightDPadTime < Time.unscaledTime)
            {
                Roll(Vector2.down);
            }
            else
            {
                lastUpDownDPadTime = Time.unscaledTime + ROLL_WINDOW;
                lastDPadYAxis = -1;
            }
        }

        /// <summary>
        /// A second left tap inside SPRINT_WINDOW starts a sprint, while grounded and not busy
        /// attacking or moving. Any other tap restarts the window, records left and cancels
        /// sprinting. For example, left at 5.00 then left at 5.10 sprints, but right at 5.10
        /// cancels instead.
        /// </summary>
        void ProcessLeftInput()
        {
            if (IsGrounded && !IsAttackBusy && !IsMoveBusy &&
            lastDPadXAxis < 0 && lastLeftRightDPadTime > Time.unscaledTime)
            {
                IsSprinting = true;
            }
            else
            {
                lastLeftRightDPadTime = Time.unscaledTime + SPRINT_WINDOW;
                lastDPadXAxis = -1;
                IsSprinting = false;
            }
        }

        /// <summary>
        /// Mirror of ProcessLeftInput for rightward taps.
        /// </summary>
        void ProcessRightInput()
        {
            if (IsGrounded && !IsAttackBusy && !IsMoveBusy &&
            lastDPadXAxis > 0 && lastLeftRightDPadTime > Time.unscaledTime)
            {
                IsSprinting = true;
            }
            else
            {
                lastLeftRightDPadTime = Time.unscaledTime + SPRINT_WINDOW;
                lastDPadXAxis = 1;
                IsSprinting = false;
            }
        }
        #endregion

        /// <summary>
        /// Set the current stats of this player.
        /// </summary>
        /// <param name="lives">How many lives this player currently has.</param>
        /// <param name="health01">The percentage of health this player has from 0-1.</param>
        /// <param name="special">The points saved for special attacks.</param>
        public void SetStats(int lives, float health01, int special)
        {
            this.lives = lives;
            this.specialPoints = special;

            // Health moves from its current value through ReplenishHealth or DepleteHealth instead
            // of being assigned. With max 100 and health01 0.456 the target is 46, so a player at
            // 60 loses 14. An equal value calls neither.
            int newHp = Mathf.RoundToInt(GetMaxHealth() * health01);
            if (Health < newHp)
            {
                ReplenishHealth(newHp - Health);
            }
            else if (Health > newHp)
            {
                DepleteHealth(Health - newHp);
            }
        }

        public void Continue()
        {
            // With no continues left, nothing changes.
            if (PlayerSingleton.Continues <= 0)
                return;

            // Spends one continue and restores lives before reviving.
            PlayerSingleton.RemoveContinue();
            lives = DEFAULT_LIVES;

            // Give at least one special attack on continue.
            if (specialPoints <= 0)
                AddAbilityPoint(1);

            Revive();
        }

        #region Hittable

        /// <summary>
        /// Lives count down after the base death, and the player revives while the count is zero or
        /// more. Starting from 2 lives, the third death leaves -1 and no revive.
        /// </summary>
        internal override void Death()
        {
            base.Death();

            lives--;
            if (Lives >= 0)
                Revive();
        }

        #endregion

        #region Hackers

        /// <summary>
        /// Sets the amount of lives this player has.
        /// </summary>
        /// <param name="newLives">The new amount of lives.</param>
        internal void SetLives(int newLives)
                => lives = newLives;

        #endregion
    }
}
