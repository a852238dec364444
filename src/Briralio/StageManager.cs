using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// The ground settings of the stage it is placed in: ground level, landing sound and dust, the
    /// camera's height along the stage and whether sprite masks stay on. Without a stage manager
    /// the defaults apply.
    /// </summary>
    public class StageManager : Singleton<StageManager>
    {
        [SerializeField] private float groundLevel;
        [SerializeField] private bool shouldAlwaysUseMasks;
        [SerializeField] private AnimationCurve cameraYPositionCurve;
        [SerializeField] private SoundType groundLandSoundType = SoundType.None;
        [SerializeField] private ParticleType groundLandEffectType = ParticleType.None;

        public static float GroundLevel { get { return IsInited ? instance.groundLevel : 0f; } }
        public static bool ShouldAlwaysUseMasks { get { return IsInited && instance.shouldAlwaysUseMasks; } }
        public static SoundType m_GroundLandSoundType { get { return IsInited ? instance.groundLandSoundType : SoundType.None; } }
        public static ParticleType m_GroundLandEffectType { get { return IsInited ? instance.groundLandEffectType : ParticleType.None; } }

        private void Start()
        {
            EventManager.QueueGlobalEvent(new StageManagerStartEvent(this));
        }

        /// <summary>
        /// The camera height at x, from the stage's curve.
        /// </summary>
        public static float GetYPositionFromX(float x)
        {
            return IsInited && instance.cameraYPositionCurve != null ? instance.cameraYPositionCurve.Evaluate(x) : 0f;
        }
    }
}
