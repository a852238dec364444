/*
 * Queues a global BossAppearEvent for the Actor on this object. One is sent with true once at
 * least one local player exists, and one with false whenever the object is disabled, each with a
 * one-second delay. OnValidate fills an empty actor field in the editor.
 */
using UnityEngine;
using ATTRIB = UnityEngine.SerializeField;
using System.Collections;

namespace Briralio
{
    /// <summary>
    /// Sends off boss events when the attached object
    /// starts or is disabled.
    /// </summary>
    public class BossIdentifier : MonoBehaviour
    {
        [ATTRIB]
        private Actor actor;

        private const float DELAY = 1f;

        private void OnValidate()
        {
            if (!actor)
                actor = GetComponent<Actor>();
        }

        private void Awake()
        {
        }

        IEnumerator Start()
        {
            // Polls once per frame, so the appear event is never queued while no local player is
            // counted.
            while (PlayerManager.LocalPlayerCount <= 0)
                yield return null;

            EventManager.QueueGlobalEvent(new BossAppearEvent(this, actor, true, DELAY));
        }

        void OnDisable()
        {
            EventManager.QueueGlobalEvent(new BossAppearEvent(this, actor, false, DELAY));
        }
    }
}
