/*
 * Swings a lantern when a CameraShakeEvent happens nearby and then winds the swing down. A shake
 * within maxReactDistance on the x axis sets a speed and enables the component. Update decays that
 * speed each frame and feeds it to the animator's Speed parameter. At zero the component disables
 * itself, and OnDisable then zeroes the parameter, stops the animator and restores the idle
 * sprite.
 */
using UnityEngine;

namespace Briralio
{
    public class LanternSwing : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [Space]
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private Sprite idleSprite;

        private const string SPEED_PARAM = "Speed";

        private const string RESET_TRIGGER = "Reset Trigger";

        [SerializeField]
        private float maxReactDistance = 5;

        /// <summary>
        /// Starts at 1, so an enabled lantern swings briefly and stops on its own even before any
        /// shake.
        /// </summary>
        private float speed = 1f;

        private const float START_SPEED = 2f;

        /// <summary>
        /// The listener is tied to Awake and OnDestroy rather than to the enabled state, so a
        /// disabled lantern still hears shakes and can re-enable itself.
        /// </summary>
        protected void Awake()
        {
            //assign listener
            EventManager.AddGlobalListener<CameraShakeEvent>(HandleEventDelegate);
        }

        protected void OnDestroy()
        {
            //remove listener
            EventManager.RemoveGlobalListener<CameraShakeEvent>(HandleEventDelegate);
        }

        //Turn on swinging behaviours
        private void OnEnable()
        {
            //start swinging
            animator.enabled = true;
        }

        //Turn off swinging behaviours
        private void OnDisable()
        {
            //set state
            if (animator)
            {
                animator.SetFloat(SPEED_PARAM, 0);
                animator.enabled = false;
            }

            spriteRenderer.sprite = idleSprite;
        }

        /// <summary>
        /// Each frame subtracts the larger of speed×dt and dt. Decay is proportional above 1 and
        /// linear below: speed 0.5 loses a flat dt and reaches zero in about half a second.
        /// </summary>
        private void Update()
        {
            //reset state
            if (speed <= 0)
            {
                //stop updating
                this.enabled = false;

                //Note: set animator disabled
                return;
            }
            
            //reduce speed
            speed -= Mathf.Max(speed * Time.deltaTime, Time.deltaTime);

            //feed into animator
            animator.SetFloat(SPEED_PARAM, speed);
        }

        /// <summary>
        /// Only horizontal distance counts. The divisor is clamped at 0.5, so speed ranges from 4
        /// at the source down to 0.4 at the default distance limit of 5.
        /// </summary>
        private void HandleEventDelegate(CameraShakeEvent e)
        {
            //check distance
            float dist = Mathf.Abs(transform.position.x - e.Source.x);
            if (dist > maxReactDistance) return;

            //set speed
            speed = START_SPEED / Mathf.Max(0.5f, dist);

            //start updating
            this.enabled = true;
        }
    }
}
