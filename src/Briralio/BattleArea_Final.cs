/*
 * Battle area whose cleared waves queue a StageCompleteEvent carrying levelCompleteDelay instead
 * of the usual end event.
 */
using UnityEngine;

namespace Briralio
{
    public class BattleArea_Final : BattleArea
    {
        [SerializeField] float levelCompleteDelay = 1.0f;

        protected override void End()
        {
            EventManager.QueueGlobalEvent(new StageCompleteEvent(this, levelCompleteDelay));
        }
    }
}
