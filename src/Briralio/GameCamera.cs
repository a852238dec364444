/*
 * Owns the main camera and a stack of states that Update advances once a frame with scaled delta.
 * The Normal state passes each frame to CameraTrackHandler.m_Update. A Shake state, pushed on
 * shake or special-ability events, jitters the camera around its saved position. It pops itself
 * when its time runs out, and its exit callback puts the camera back. m_Camera and Position are
 * static, so other code reads the camera through this class.
 */
using UnityEngine;

namespace Briralio
{
    [RequireComponent(typeof(Camera))]
    public class GameCamera : MonoBehaviour
    {
        /// <summary>
        /// Set in every Awake, so with several instances the last one to wake wins.
        /// </summary>
        public static Camera m_Camera { get; private set; }
        public static Vector2 Position
        {
            get
            {
                // Zero when no camera is set.
                return m_Camera ? new Vector2(m_Camera.transform.position.x, m_Camera.transform.position.y) : Vector2.zero;
            }
        }

        [SerializeField] CameraTrackHandler tracking;

        Transform cameraParentTransform;
        FSM<float> fsm;
        System.Collections.Generic.Dictionary<GameCameraState, FSMState<float>> fsmStateLookup;

        const float MAX_SHAKE_MAGNITUDE = 0.375f;

        float magnitude;
        float duration;
        float elapsed;
        Vector3 originalCamPos;

        void Awake()
        {
            gameObject.AddComponent<AudioListener>();
            m_Camera = GetComponent<Camera>();
            SetupFSM();
            EventManager.AddGlobalListener<CameraShakeEvent>(HandleOnCameraShake);
            EventManager.AddGlobalListener<SpecialBeginEvent>(HandleOnAbilityBegin);
            EventManager.AddGlobalListener<SpecialEndEvent>(HandleOnAbilityEnd);
            // Without a tracking handler the component disables itself, so Update never advances
            // the states.
            if (!tracking) { enabled = false; }
        }

        void OnDestroy() {
            EventManager.RemoveGlobalListener<CameraShakeEvent>(HandleOnCameraShake);
            EventManager.RemoveGlobalListener<SpecialBeginEvent>(HandleOnAbilityBegin);
            EventManager.RemoveGlobalListener<SpecialEndEvent>(HandleOnAbilityEnd);
        }

        void SetupFSM()
        {
            fsm = new FSM<float>();
            fsmStateLookup = new System.Collections.Generic.Dictionary<GameCameraState, FSMState<float>>();
            fsmStateLookup.Add(GameCameraState.Normal, new FSMState<float>(NormalState_Update));
            fsmStateLookup.Add(GameCameraState.Shake, new FSMState<float>(ShakeState_Update, ShakeState_Enter, ShakeState_Exit));
            fsm.PushState(fsmStateLookup[GameCameraState.Normal]);
        }

        void Update()
        {
            fsm.m_Update(Time.deltaTime);
        }

        void NormalState_Update(float deltaTime)
        {
            tracking.m_Update(deltaTime);
        }

        void ShakeState_Enter()
        {
            elapsed = 0.0f;
            // Saved when Shake is pushed; a shake restarted mid-shake keeps it, so offsets never
            // pile up.
            originalCamPos = transform.position;
        }

        void ShakeState_Update(float deltaTime)
        {
            if (elapsed < duration)
            {
                // Unscaled time lets the shake run its full length when the time scale is changed
                // or zero.
                elapsed += Time.unscaledDeltaTime;

                float percentComplete = elapsed / duration;
                // Full strength for the first 75% of the duration, then a linear fade: at 87.5%
                // the damper is 1 - (3.5 - 3) = 0.5.
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

                // map value to [-1, 1]
                float x = Random.value * 2.0f - 1.0f;
                float y = Random.value * 2.0f - 1.0f;
                x *= magnitude * damper;
                y *= magnitude * damper;

                transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
            }
            else
            {
                // Reached when elapsed meets duration; a duration of zero or less pops on the
                // first update.
                fsm.PopState();
            }
        }

        void ShakeState_Exit()
        {
            transform.position = originalCamPos;
        }

        void HandleOnCameraShake(CameraShakeEvent e)
        {
            Shake(e.Magnitude, e.Duration);
        }

        void HandleOnAbilityBegin(GameEvent e)
        {
            Shake(0.15f, 1.0f);
        }

        void HandleOnAbilityEnd(GameEvent e)
        {
        }

        void Shake(float magnitude = 0.15f, float duration = 1.0f)
        {
            // Magnitude is kept within 0 to 0.375.
            this.magnitude = Mathf.Clamp(magnitude, 0.0f, MAX_SHAKE_MAGNITUDE);
            this.duration = duration;

            // A shake during a shake updates strength and length and restarts the clock instead of
            // stacking another state.
            if (fsm.Peek() != fsmStateLookup[GameCameraState.Shake])
            {
                fsm.PushState(fsmStateLookup[GameCameraState.Shake]);
            }
            else
            {
                elapsed = 0.0f;
            }
        }
    }
}
