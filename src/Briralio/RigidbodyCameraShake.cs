using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Using a Rigidbody component, we can force this game object to shake relative to a "camera shake" event from
    /// the global event manager.
    /// </summary>
    public class RigidbodyCameraShake : MonoBehaviour
    {
        //rigidbody who receives the explicit plug in the butt
        [SerializeField]
        private Rigidbody2D body;

        //when all life's problems are behind you
        private float timer;

        /// <summary>
        /// Seconds after the last shake before damping begins; each shake restarts it. With 50
        /// fixed steps per second, 0.99 per step leaves about 0.6 of the velocity after one second.
        /// </summary>
        private const float DELAY_TO_DECAY = 2;

        //how hard the butt gets clapped
        [SerializeField]
        private float forceMultiplier = 1;

        //prevent other objects from shaking
        [SerializeField]
        private float maxReactDistance = 10;

        //how fast to stop
        [SerializeField]
        private float decayMultipier = 0.99f;

        //implement enableable
        private void OnEnable()
        {
            //assign listener
            EventManager.AddGlobalListener<CameraShakeEvent>(HandleEventDelegate);
        }

        /// <summary>
        /// Listener paired with OnEnable, so a disabled component ignores shakes.
        /// </summary>
        private void OnDisable()
        {
            //remove listener
            EventManager.RemoveGlobalListener<CameraShakeEvent>(HandleEventDelegate);
        }

        //timer tick
        private void FixedUpdate()
        {
            //start decay
            if (timer <= 0) body.velocity *= decayMultipier;
            //keep waiting
            else timer -= Time.fixedDeltaTime;
        }

        //handle the event passed from the source
        private void HandleEventDelegate(CameraShakeEvent e)
        {
            //check distance from source, only shake those within maxReactDistance
            if (Mathf.Abs(e.Source.x - transform.position.x) > maxReactDistance)
            {
                // Only the horizontal gap is compared; the push direction below still uses both
                // axes.
                return;
            }

            //we just got shook
            timer = DELAY_TO_DECAY;

            //direction
            Vector2 dir = (this.Position - e.Source).normalized;

            //force applied relative to the direction
            body.AddForce(e.Magnitude * dir * forceMultiplier, ForceMode2D.Impulse);
        }

        //convenience
        private Vector2 Position
        {
            // If this sits exactly at the source the normalized direction is zero and no force is
            // applied.
            get
            {
                // Drops z so it can be subtracted from the 2D shake source.
                return new Vector2(transform.position.x, transform.position.y);
            }
        }
    }
}
