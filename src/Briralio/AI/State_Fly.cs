/*
 * Runs a flying enemy's idle phase as a nested state machine that alternates between flying to a
 * random point in view and pausing to look around, until eight seconds pass and the owner switches
 * to FlyAway. State_Fly owns the sub-machine and holds the shared target point and timing ranges,
 * which both substates read through their parent reference. Enter restarts the sub-machine,
 * Execute steps it once per tick, and Exit deactivates it.
 */
using UnityEngine;
using Common;
using UnityEngine.Profiling;
using UnityEngine.UI;

namespace Briralio.AI
{
    public class State_Fly : State_Idle
    {
        const float FLY_DURATION = 8f;
        float leaveTimer = FLY_DURATION;

        private StateMachine<FlyState, Actor> subFSM;

        internal Vector2 TargetPoint = new Vector2();
        internal Vector2 PursueTimeoutRange = new Vector2(2f, 4f);
        internal Vector2 WaitTimeRange = new Vector2(1f, 2f);

        public State_Fly(Actor a) : base()
        {
            subFSM = new StateMachine<FlyState, Actor>(a);
            subFSM.AddState(FlyState.LookAround, new Fly_LookAround(this));
            subFSM.AddState(FlyState.GoToPoint, new Fly_GoToPoint(this));
        }

        public override void Enter(Actor owner)
        {
            owner.SetDefaultState(ActionType.Idle);
            leaveTimer = FLY_DURATION;
            // Each entry restarts in GoToPoint, so the fly always moves first and then looks
            // around.
            subFSM.ChangeState(FlyState.GoToPoint);
            subFSM.Activate();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // leaveTimer is reset only in Enter, so the eight seconds count across all GoToPoint
            // and LookAround cycles.
            if (leaveTimer <= 0)
            {
                owner.ChangeState(ActionType.FlyAway);
                return;
            }
            subFSM.m_Update(deltaTime);
            leaveTimer -= deltaTime;
        }

        public override void Exit(Actor owner)
        {
            subFSM.Deactivate();
        }
    }

    internal class Fly_LookAround : State<FlyState, Actor>
    {
        State_Fly parent;

        float flipTime;
        float waitTime;
        const float FLIP_DURATION = 0.5f;

        public Fly_LookAround(State_Fly parent) : base()
        {
            this.parent = parent;
        }

        public override void Enter(Actor owner)
        {
            owner.UpdateDesiredMoveDirection(Vector2.zero);
            flipTime = FLIP_DURATION;
            waitTime = Random.Range(parent.WaitTimeRange.x, parent.WaitTimeRange.y);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Flips the sprite to face the other way every half second while waiting; a 1.5 second
            // wait gives roughly three flips.
            if (flipTime <= 0)
            {
                owner.UpdateSpriteFlip(-owner.ForwardDir.x);
                flipTime = FLIP_DURATION;
            }

            if (waitTime <= 0)
            {
                ToPursue(owner);
            }

            waitTime -= deltaTime;
            flipTime -= deltaTime;
        }

        public override void Exit(Actor owner)
        { }

        void ToPursue(Actor owner)
        {
            fsm.ChangeState(FlyState.GoToPoint);
        }
    }

    internal class Fly_GoToPoint : State<FlyState, Actor>
    {
        State_Fly parent;
        float pursueTime;

        public Fly_GoToPoint(State_Fly parent) : base()
        {
            this.parent = parent;
        }

        public override void Enter(Actor owner)
        {
            PlayFlySound(owner);

            // The timeout is rolled before the camera check but stored in pursueTime only when a
            // camera exists; without one, the previous TargetPoint and pursueTime stay in effect.
            var pursueTimeout = Random.Range(parent.PursueTimeoutRange.x, parent.PursueTimeoutRange.y);

            var cam = GameCamera.m_Camera;

            if (!cam)            
                return;            

            parent.TargetPoint = GetTargetPointInView(owner);
            pursueTime = pursueTimeout;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // The arrival test below compares squared distance with Speed squared times deltaTime;
            // speed 3 and a 0.02 second tick give 0.18, so arrival counts within about 0.42 units.
            var dirToPoint = parent.TargetPoint - owner.Position;
            owner.UpdateSpriteFlip(dirToPoint.x);

            // When close to target, look around again.
            if (dirToPoint.sqrMagnitude < owner.Speed * owner.Speed * deltaTime)
            {
                fsm.ChangeState(FlyState.LookAround);
                return;
            }
            else
            {
                owner.UpdateDesiredMoveDirection(dirToPoint);
            }

            // Even if the point is never reached, the fly gives up after the 2 to 4 second timeout
            // and looks around again.
            if (pursueTime <= 0)
            {
                fsm.ChangeState(FlyState.LookAround);
            }
            else
            {
                pursueTime -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        { }

        Vector2 GetTargetPointInView(Actor owner)
        {
            // Picks a viewport position 20 to 80 percent across and 35 to 65 percent up, passes
            // the owner's z as the depth, and drops z from the world result.
            var cam = GameCamera.m_Camera;
            //NOTE - Make this based on a ViewportNavmesh object with a margin property instead of hardcoding here.
            //           Alternatively, just make a margin on GameCamera m_Camera? We can just take whatever outer margin we're using everywhere else.
            Vector3 target = cam.ViewportToWorldPoint(new Vector3(Random.Range(0.2f, 0.8f), Mathf.Min(Random.Range(0.35f, 0.65f), 0.75f), owner.transform.position.z));
            return new Vector2(target.x, target.y);
        }

        void PlayFlySound(Actor owner)
        {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.FlyFly, owner.Position, 1f, 1f);
        }
    }
}
