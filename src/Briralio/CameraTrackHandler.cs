/*
 * Moves the camera's Rigidbody2D toward the average x of the tracked player entities. GameCamera
 * calls m_Update once a frame. Inside an active battle area, the target x is clamped so the view
 * stays within the area bounds, and speed drops to 75%. Outside an area, the camera never moves
 * left. Y comes from the stage height at the target x plus the FOV lock's add-on. Global events
 * keep the target list and current battle area up to date: players join on add or revive and leave
 * on death, and the area is set on begin and cleared by its own end event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    public class CameraTrackHandler : MonoBehaviour
    {
        Camera m_Camera;
        Rigidbody2D m_Rigidbody;
        Vector3 targetPos;
        Vector2 currentSpeed;
        float lastXPos;
        /// <summary>
        /// Set by BattleAreaBeginEvent and cleared only by the end event of that same area; while
        /// set, m_Update uses clamped tracking.
        /// </summary>
        BattleArea battleArea;
        HorizontalFOVLock fovLock;
        const float BATTLE_TRACKING_SPEED_MULTIPLIER = 0.75f;
        const float DEFAULT_ORTHO_SIZE = 3.0f;

        /// <summary>
        /// Positions snap to multiples of this; m_Update divides by it, so it must be above zero.
        /// </summary>
        [SerializeField] float gridSize = 0.01f;
        /// <summary>
        /// Player entities the camera centres on; the add handlers keep out duplicates.
        /// </summary>
        [Space, SerializeField] List<Entity> targets = new List<Entity>(2);
        [Space, SerializeField] Vector2 trackingSpeed = Vector2.one * 5.0f;
        [SerializeField] Vector2 offset = Vector2.up;
        /// <summary>
        /// Lowest and highest orthographic size allowed by UpdateOrthoZoom.
        /// </summary>
        [Header("Ortho Zoom Range"), SerializeField] Vector2 zoomRange = new Vector2(DEFAULT_ORTHO_SIZE, 5.0f);

        float trackingSpeedMultiplier = 1.0f;

        public Vector2 Offset { get { return offset; } }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        void Awake()
        {
            targetPos = transform.position;
            fovLock = GetComponent<HorizontalFOVLock>();
            m_Rigidbody = GetComponent<Rigidbody2D>();
            m_Camera = GetComponent<Camera>();
            EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
            EventManager.AddGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
            EventManager.AddGlobalListener<BattleAreaBeginEvent>(HandleOnBattleAreaBegin);
            EventManager.AddGlobalListener<BattleAreaEndEvent>(HandleOnBattleAreaEnd);
            EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.AddGlobalListener<ReviveEvent>(HandleOnRevive);
        }

        void Start()
        {

        }

        void OnDestroy()
        {
            EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
            EventManager.RemoveGlobalListener<BattleAreaBeginEvent>(HandleOnBattleAreaBegin);
            EventManager.RemoveGlobalListener<BattleAreaEndEvent>(HandleOnBattleAreaEnd);
            EventManager.RemoveGlobalListener<PlayerAddedEvent>(HandleOnPlayerAdded);
            EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
            EventManager.RemoveGlobalListener<ReviveEvent>(HandleOnRevive);
        }

        public void m_Update(float deltaTime)
        {
            // With no targets the camera holds still, which also keeps the average below from
            // dividing by zero.
            if (!enabled || targets.Count == 0) { return; }

            trackingSpeedMultiplier = 1.0f;
            var xMin = Vector3.one * float.MaxValue;
            var pos = Vector2.zero;
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (xMin.x > targets[i].Position.x)
                {
                    xMin = targets[i].Position;
                }
                pos += new Vector2(targets[i].Position.x, targets[i].Position.y);
            }
            pos /= targets.Count;

            if (battleArea)
            {
                trackingSpeedMultiplier = BATTLE_TRACKING_SPEED_MULTIPLIER;
                var pieAreaCam = GameCamera.m_Camera;
                var pieAreaCamVertExtent = pieAreaCam.orthographicSize;
                // Half the view width is aspect times orthographic size; size 3 at 16:9 gives
                // about 5.33.
                var horzExtent = pieAreaCam.aspect * pieAreaCamVertExtent;

                // Allowed centre range is narrowed by the half view, so the view edges stay inside
                // the area bounds.
                var xmin = battleArea.m_Bounds.min.x + horzExtent;
                var xmax = battleArea.m_Bounds.max.x - horzExtent;
                var ymin = battleArea.m_Bounds.min.y + pieAreaCamVertExtent;
                var ymax = battleArea.m_Bounds.max.y - pieAreaCamVertExtent;
                // When the area is narrower than the view, xmin becomes the area's x. If that is
                // still above xmax, xmax becomes it too. Example: xmin 3, xmax 1, area x 2 makes
                // both 2.
                if (xmax < xmin) { xmin = battleArea.Position.x; }
                if (xmin > xmax) { xmax = battleArea.Position.x; }

                var clampedX = Mathf.Clamp(pos.x, xmin, xmax);
                pos = new Vector2(clampedX, pos.y);
            }
            else
            {
                //Don't go backwards
                pos.x = Mathf.Max(lastXPos, pos.x);
            }
            pos += offset;
            // The averaged y and offset.y are replaced here: height follows the stage at the
            // target x plus the FOV lock's vertical add-on.
            pos.y = StageManager.GetYPositionFromX(pos.x);
            pos.y += fovLock.YPosAddOn;

            // Per axis, the step scale is the gap clamped to one unit: a target 0.4 ahead moves at
            // 40% of trackingSpeed, one 3 ahead at full speed.
            var dirNormalized = Vector2.zero;
            if (pos.x > transform.position.x)
            {
                dirNormalized.x = Mathf.Clamp01(pos.x - transform.position.x);
            }
            else if (pos.x < transform.position.x)
            {
                dirNormalized.x = -Mathf.Clamp01(transform.position.x - pos.x);
            }
            if (Mathf.Approximately(dirNormalized.x, 0))
            {
                dirNormalized.x = 0.0f;
            }

            if (pos.y > transform.position.y)
            {
                dirNormalized.y = Mathf.Clamp01(pos.y - transform.position.y);
            }
            else if (pos.y < transform.position.y)
            {
                dirNormalized.y = -Mathf.Clamp01(transform.position.y - pos.y);
            }
            if (Mathf.Approximately(dirNormalized.y, 0))
            {
                dirNormalized.y = 0.0f;
            }

            // Example: gap 0.4, trackingSpeed.x 5, deltaTime 0.02 and multiplier 1 add 0.04.
            targetPos.x += dirNormalized.x * trackingSpeed.x * deltaTime * trackingSpeedMultiplier;
            targetPos.y += dirNormalized.y * trackingSpeed.y * deltaTime * trackingSpeedMultiplier;

            // Snap to the grid: with gridSize 0.01, 1.23456 becomes round(123.456) = 123, then
            // 1.23 after multiplying back.
            targetPos.x = Mathf.Round(targetPos.x / gridSize);
            targetPos.y = Mathf.Round(targetPos.y / gridSize);

            targetPos.x *= gridSize;
            targetPos.y *= gridSize;

            m_Rigidbody.position = targetPos;
            // Kept for the no-backwards clamp on the next call.
            lastXPos = transform.position.x;

        }

        /// <summary>
        /// Aims at the midpoint of two transforms, pulled back along the camera's forward axis by
        /// 1.5 times their distance; an orthographic camera also takes that distance as its size.
        /// It moves via Slerp with factor 0.8 and snaps when within 0.05.
        /// </summary>
        public void FixedCameraFollowSmooth(Camera cam, Transform t1, Transform t2)
        {
            var FollowSpeed_ = 1.5f;
            float Speed_ = 0.8f;

            // Find the the desired position of camera
            var AimPoint = (t1.position + t2.position) / 2.0f;


            // Determine the distance between two transform object
            float distance = (t1.position - t2.position).magnitude;

            // Set camera Position
            Vector3 CamPoint = AimPoint - cam.transform.forward * distance * FollowSpeed_;

            // Increase camera orhographicSize based on same distance if camera is orthographic type
            if (cam.orthographic)
            {
                cam.orthographicSize = distance;
            }

            // Slow Interpolation
            cam.transform.position = Vector3.Slerp(cam.transform.position, CamPoint, Speed_);

            // Setting when interpolation is almost complete
            if ((CamPoint - cam.transform.position).magnitude <= 0.05f)
            {
                cam.transform.position = CamPoint;
            }

        }

        /// <summary>
        /// Returns half the mean spacing of consecutive targets: two targets 4 apart give 0.5 * 4 /
        /// 1 = 2. One target gives 0. A perspective camera gets zoomRange.x.
        /// </summary>
        public float GetDistanceToViewTargets()
        {
            var newDist = zoomRange.x;
            var xMin = Vector3.one * float.MaxValue;
            var pos = Vector2.zero;
            var radius = 0.0f;
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (xMin.x > targets[i].Position.x)
                {
                    xMin = targets[i].Position;
                }
                radius += 0.5f * (i == 0 ? 0.0f : Vector2.Distance(targets[i].Position, targets[i - 1].Position));
                pos += new Vector2(targets[i].Position.x, targets[i].Position.y);
            }
            pos /= Mathf.Max(1, targets.Count);
            // A radius spans count minus one gaps; Max(1, …) avoids dividing by zero with one
            // target.
            radius /= Mathf.Max(1, targets.Count - 1);
            if (m_Camera.orthographic)
            {
                newDist = radius;
            }
            return newDist;
        }

        /// <summary>
        /// Steps curr toward targ by accel, returning targ when the step would pass it. Example:
        /// 0.9 toward 1 with accel 0.3 reaches 1.2, the sign flips, so 1 is returned.
        /// </summary>
        float MoveToward(float curr, float targ, float accel)
        {
            if (Mathf.Approximately(targ, curr))
            {
                return curr;
            }
            var initDir = Mathf.Sign(targ - curr);
            curr += accel * initDir;
            var currdir = Mathf.Sign(targ - curr);
            return Mathf.Approximately(currdir, initDir) ? curr : targ;
        }

        void UpdateOrthoZoom(float deltaTime)
        {
            // Each call eases the size deltaTime * 0.5 of the way toward the view distance clamped
            // to zoomRange.
            m_Camera.orthographicSize = Mathf.Lerp(
                m_Camera.orthographicSize,
                Mathf.Clamp(GetDistanceToViewTargets(), zoomRange.x, zoomRange.y),
                deltaTime * 0.5f);
        }

        void HandleOnStageComplete(GameEvent e)
        {
            // m_Update returns while disabled, so the camera stops tracking after the stage
            // completes.
            enabled = false;
        }

        void HandleOnBattleAreaBegin(BattleAreaBeginEvent e)
        {
            battleArea = e.Area;
        }

        void HandleOnBattleAreaEnd(BattleAreaEndEvent e)
        {
            if (battleArea == e.Area)
            {
                battleArea = null;
            }
        }

        void HandleOnPlayerAdded(PlayerAddedEvent e)
        {
            if (targets.Contains(e.m_Player)) { return; }
            targets.Add(e.m_Player);
        }

        void HandleOnRevive(ReviveEvent e)
        {
            if (!e.Victim.IsPlayer || targets.Contains(e.Victim)) { return; }
            targets.Add(e.Victim);
        }

        void HandleOnDeath(DeathEvent e)
        {
            // Only players leave the list; once all are dead, m_Update stops moving the camera
            // until a revive adds one back.
            if (!e.Victim.IsPlayer || !targets.Contains(e.Victim)) { return; }
            targets.Remove(e.Victim);
        }
    }
}
