/*
 * Plays a lightning animation at random intervals for one world, identified by id. The component
 * starts disabled and is switched on by an IdEvent whose ID matches id. While enabled, Update
 * counts a timer down; at zero it fires the animator trigger, re-arms the timer with a random 5 to
 * 15 second delay and queues a LIGHTNING IdEvent. A StageCompleteEvent switches it off again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Briralio
{
    public class LightningHandler : MonoBehaviour
    {
        [Space]
        [SerializeField]
        private string id;

        [Space]
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string animationTrigger;

        /// <summary>
        /// Starts at 0, so the first enabled frame strikes at once.
        /// </summary>
        private float timer;

        private const string ID = "LIGHTNING";

        private const float MIN_DELAY = 5f;

        private const float MAX_DELAY = 15;

        private void Awake()
        {
            EventManager.AddGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
            EventManager.AddGlobalListener<IdEvent>(HandleOnIdEvent);

            // Listeners are added in Awake rather than OnEnable, so they stay registered while the
            // component is disabled and waiting for its IdEvent.
            this.enabled = false;
        }

        private void OnDestroy()
        {
            EventManager.RemoveGlobalListener<StageCompleteEvent>(HandleOnStageComplete);
            EventManager.RemoveGlobalListener<IdEvent>(HandleOnIdEvent);
        }

        private void Update()
        {
            //reset timer
            if (timer <= 0) ExecuteLightning();
            //decrement timer
            else timer -= Time.deltaTime;
        }

        private void ExecuteLightning()
        {
            //reset timer
            timer = Random.Range(MIN_DELAY, MAX_DELAY);

            //execution
            animator.SetTrigger(animationTrigger);

            //dispatch
            EventManager.QueueGlobalEvent(new IdEvent(this, ID));
        }

        private void HandleOnStageComplete(GameEvent e)
        {
            this.enabled = false;
        }

        /// <summary>
        /// string.Equals here is exact and case-sensitive. Since OnValidate upper-cases id,
        /// incoming IDs must be upper-case to match.
        /// </summary>
        private void HandleOnIdEvent(IdEvent e)
        {
            //not our world!
            if (!e.ID.Equals(id))
            {
                return;
            }

            //start execution
            this.enabled = true;
        }

        /// <summary>
        /// Runs in the editor when the inspector changes. It trims spaces at both ends and
        /// upper-cases the value.
        /// </summary>
        private void OnValidate()
        {
            //clean value
            id = id.Trim(' ');
            id = id.ToUpper();
        }
    }
}
