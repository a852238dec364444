/*
 * Endless battle area. Each clear bumps a completion count, queues a loop-complete event,
 * re-queues every wave and restarts SpawnLoop in Recycle mode with the same actors.
 */
using UnityEngine;

namespace Briralio
{
    public class BattleArea_Onslaught : BattleArea
    {
        [SerializeField] float loopDelay = 1.0f;
        /// <summary>
        /// Static, so all instances share one count, and each instance's Awake resets it to zero.
        /// </summary>
        internal static int completions = 0;

        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            completions = 0;
        }

        protected override void End()
        {
            completions++;
            ResetBattle();
        }

        void ResetBattle()
        {
            EventManager.QueueGlobalEvent(new OnslaughtLoopCompleteEvent(this, 0.0f));
            for (int i = 0; i < battleWaves.Length; i++)
            {
                waveQueue.Enqueue(battleWaves[i]);
            }
            StopAllCoroutines();
            StartCoroutine(SpawnLoop(SetupMethod.Recycle));
        }
    }
}
