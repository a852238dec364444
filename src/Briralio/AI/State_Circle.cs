/*
 * Makes an NPC circle its target for two to three seconds while it checks for melee attacks. It
 * aims at a radius halfway between its attack range and its current distance. Each Enter flips the
 * circling side. Whenever a one-second regulator reports ready, a short vertical line is cast
 * along the NPC's motion, and a solid ledge or obstruction flips the side again. The state reverts
 * to the default when the target leaves view or vulnerability, the timer ends, or the target is
 * beyond the queue distance.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Circle : State<ActionType, Actor>
    {
        private float circleTimer;
        private RaycastHit2D[] hits = new RaycastHit2D[10];
        private int circleDirection = 1;
        private Regulator reverseRegulator;

        private const float RAYCAST_DIST = .1f;
        private const float BASE_CIRCLE_TIME = 2f;
        private const float REVERSE_DIR_DURATIONS = 1f;

        public State_Circle()
        {
            reverseRegulator = new Regulator(REVERSE_DIR_DURATIONS);
        }

        public override void Enter(Actor owner)
        {
            // Random.value adds 0 to 1, so the circle lasts between 2 and 3 seconds.
            circleTimer = BASE_CIRCLE_TIME + Random.value;
            // Flipping on every entry alternates the circling side between visits, and the first
            // entry turns the initial 1 into -1.
            circleDirection *= -1;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            circleTimer -= deltaTime;
            if (!npc || !npc.Target || !npc.IsInView || circleTimer <= 0f || !npc.Target.IsInVulnerableState())
            {
                owner.RevertToDefaultState();
                return;
            }

            Vector2 dist = npc.Target.Position - npc.Position;
            npc.FaceTarget();

            float diffX = npc.Target.Position.x - npc.Position.x;
            float diffY = npc.Target.Position.y - npc.Position.y;

            float dist2 = Mathf.Sqrt(Mathf.Pow(diffX, 2f) + Mathf.Pow(diffY, 2f));
            float angle = Mathf.Atan2(diffY, diffX);
            float attackRange = npc.GetAttackRange(npc.Target, Entity.AttackDirection.Front);

            // The midpoint pulls the NPC toward striking range. For example, attack range 1 and
            // distance 3 give a radius of 2.
            float avgDist = .5f * (attackRange + dist2);

            float nextAngle = angle + (30 * circleDirection);

            // d1 and d2 form a vector of length avgDist at nextAngle, which is passed on as a move
            // direction rather than as a world position.
            var d1 = Mathf.Cos(nextAngle) * avgDist;
            var d2 = Mathf.Sin(nextAngle) * avgDist;

            var vecToChase = new Vector2(d1, d2);

            npc.UpdateDesiredMoveDirection(vecToChase);

            if (reverseRegulator.IsReady())
            {
                QueryDirectionChange(npc, deltaTime);
            }

            Debug.DrawLine(npc.Position, npc.Position + npc.DesiredMoveDirection, Color.magenta);
            Debug.DrawLine(npc.Position, npc.TargetPosition, Color.red);

            npc.AcquireTargetRelativePosition();
            
            npc.CheckForMeleeAttack(deltaTime);

            if (!HasCircleConditions(npc, dist.sqrMagnitude))
            {
                npc.RevertToDefaultState();
            }
        }

        public override void Exit(Actor owner)
        {
        }

        private void QueryDirectionChange(NPC npc, float deltaTime)
        {
            // The corner is picked by vertical velocity: the bottom edge when moving down,
            // otherwise the top edge, each shifted by GetHalfWidth toward the middle.
            var corner = npc.Velocity3D.y < 0 ? npc.m_Collider.bounds.min + (Vector3.right * npc.GetHalfWidth()) : npc.m_Collider.bounds.max - (Vector3.right * npc.GetHalfWidth());
            var dir = npc.Velocity3D * deltaTime;

            CheckVerticalWallHit(corner, dir);
        }

        protected void CheckVerticalWallHit(Vector3 start, Vector3 vel)
        {
            // Only vertical travel over one frame is tested; the horizontal part is dropped.
            vel.x = 0f;
            
            Debug.DrawLine(start, start + vel, Color.grey);

            var hit = Physics2D.Linecast(start, start + vel, Masks.Ledge_Obstruction);
            // Trigger colliders are ignored, and a solid hit reverses circleDirection.
            if (hit.collider && !hit.collider.isTrigger)
            {
                circleDirection *= -1;
            }
        }

        /// <summary>
        /// With no target, the side flips only when the NPC is above and to the right of the
        /// camera. With a target and the NPC above the camera, it uses -1 when at or right of the
        /// target and 1 otherwise. At or below the camera it uses 1.
        /// </summary>
        private void UpdateCircleDirection(NPC npc)
        {
            if (!npc.Target)
            {
                if (npc.Position.y > GameCamera.Position.y && npc.Position.x > GameCamera.Position.x)
                {
                    circleDirection *= -1;
                }
            }
            else if (npc.Position.y > GameCamera.Position.y)
            {
                if (npc.Position.x >= npc.Target.Position.x)
                {
                    circleDirection = -1;
                }
                else
                {
                    circleDirection = 1;
                }
            }
            else
            {
                circleDirection = 1;
            }
        }

        private bool HasCircleConditions(NPC npc, float targetSqrDist)
        {
            // Circling continues only while the squared distance to the target is within
            // QueueDistanceSquared.
            return targetSqrDist <= npc.QueueDistanceSquared;
        }
    }
}
