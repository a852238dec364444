/*
 * Runs a spinning attack as two sub-states. A windup stops the actor, plays a laugh and waits. A
 * whirl then moves the actor diagonally at raised speed, turning at the view's side margins and
 * alternating vertically, while damaging anything in front or behind. The outer state plays a
 * crumbling sound, restarts the sub-machine at Windup and forwards updates. The whirl keeps its
 * countdown in the outer state's stateTime and reverts the owner when it runs out.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
    public class State_Hammernado : State<ActionType, Actor>
    {
        internal float stateTime;
        protected StateMachine<HammernadoState, Actor> subFSM;

        public State_Hammernado() { }
        public State_Hammernado(Actor a)
        {
            subFSM = new StateMachine<HammernadoState, Actor>(a, null, null, null);

            InitSubFSM();
        }
        
        private void InitSubFSM()
        {
            // The windup is given 0.5 s here instead of its default COOLDOWN of about 0.45.
            subFSM.AddState(HammernadoState.Windup, new Hammernado_Windup(0.5f));
            subFSM.AddState(HammernadoState.Whirl, new Hammernado_Whirl(this));            
        }

        public override void Enter(Actor owner)
        {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Crumbling, owner.Position);
                        
            // Each entry restarts the sub-machine at Windup through ChangeState.
            subFSM.ChangeState(HammernadoState.Windup);
            subFSM.Activate();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            subFSM.m_Update(deltaTime);
        }

        public override void Exit(Actor owner)
        {
            subFSM.Deactivate();
        }

        public override bool IsAttackBusy => true;
    }

    public class Hammernado_Windup : State<HammernadoState, Actor>
    {
        private float duration;
        private float attackTimer;        

        private const float MIN_ATTACK_DURATION = 0.15f;
        private const float COOLDOWN = 0.45000002f;

        public Hammernado_Windup(float duration = COOLDOWN)
        {
            this.duration = duration;
        }

        public override void Enter(Actor owner)
        {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.EvilLaugh, owner.Position);

            owner.FireOnAttack("Attack Trigger");
            owner.ClearMoveVector();

            // Waits the duration plus up to 0.5 s, which is 0.5 to 1 second with the 0.5 passed
            // in.
            attackTimer = duration + Random.value * .5f;
        }

        public override void Execute(Actor owner, float deltaTime)
        {            
            if (attackTimer <= 0f)
            {
                fsm.ChangeState(HammernadoState.Whirl);
            }
            else
            {
                attackTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner) { }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true;
    }

    public class Hammernado_Whirl : State<HammernadoState, Actor>
    {
        private State_Hammernado parent;

        private float flipTimer;
        private float dequeueTime;

        private int dirX;
        private int dirY;

        private float lastX;
        private float lastY;

        private float yTimer;

        private const float REACH_MULTIPLIER = 0.25f;
        private const float UP_DOWN_MULTIPLIER = 1.1f;
        private const float UP_DOWN_FLIP_TIMER = 0.25f;
        private const float SPEED_MOD = 1.4f;
        private const float STATE_TIME = 10f;
        private const float FLIP_DURATION = 0.075f;

        private readonly Color nadoColor = new Color(1f, .5f, 0f);

        public Hammernado_Whirl(State_Hammernado parent)
        {
            this.parent = parent;
        }

        public override void Enter(Actor owner)
        {
            // Whirls for about 10 to 11 seconds, counted down only on frames without a hit.
            parent.stateTime = STATE_TIME + Random.value;

            owner.FireOnHammernadoEvent(true);
            owner.m_Avatar.SetColor(nadoColor);

            // The modifier is keyed by this sub-state, so Exit removes exactly this one.
            owner.AddSpeedModifier(this, SPEED_MOD);

            // Horizontal direction starts as the actor's facing, and vertical direction starts up
            // or down at random.
            dirX = owner.ForwardDirMultiplier;
            dirY = Random.value > 0.5f ? 1 : -1;
            yTimer = UP_DOWN_FLIP_TIMER;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Smoke is enqueued on one frame in six.
            if(Time.frameCount % 6 == 0)
            {
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, owner.GraphicPosition);
            }
            

            NPC npc = owner as NPC;
            if (!npc)
            {
                owner.RevertToDefaultState();
                return;
            }
                        
            // yTimer decreases only while the actor's y is unchanged, so the vertical direction
            // flips after 0.25 s without vertical movement.
            if(yTimer <= 0f)
            {
                yTimer = UP_DOWN_FLIP_TIMER;
                dirY *= -1;
            }

            Vector2 dist = new Vector2(dirX, dirY);

            owner.UpdateDesiredMoveDirection(dist);

            // Make sure enemy stays in view
            Vector3 viewportPos = GameCamera.m_Camera.WorldToViewportPoint(owner.Position3D);

            // Turns within 10% of either side of the view, but only when heading toward that side,
            // so it doesn't flip back and forth inside the margin.
            if ((viewportPos.x <= 0.1f && dirX < 0) || (viewportPos.x >= 0.9f && dirX > 0))
            {
                dirX *= -1;
            }

            if(Mathf.Abs(lastY - owner.Position.y) <= float.Epsilon)
            {
                yTimer -= deltaTime;
            }

            lastX = owner.Position.x;
            lastY = owner.Position.y;

            // A hit in front reverses horizontal direction and skips the countdown this frame. A
            // hit behind also skips it but keeps the direction.
            if (owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.Front, REACH_MULTIPLIER, UP_DOWN_MULTIPLIER))
            {
                dirX *= -1;
                return;
            }

            if (owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.Behind, REACH_MULTIPLIER, UP_DOWN_MULTIPLIER))
            {
                return;
            }

            if (parent.stateTime <= 0)
            {
                owner.RevertToDefaultState();
            }
            else
            {
                parent.stateTime -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            // Undoes the speed modifier, event and tint set in Enter.
            owner.ClearSpeedModifier(this);
            owner.FireOnHammernadoEvent(false);
            owner.m_Avatar.SetColor(Color.white);
        }

        public override bool IsAttackBusy => true;
    }
}
