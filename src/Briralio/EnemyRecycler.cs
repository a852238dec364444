/*
 * Battle area that starts when the main camera enters, without queueing through BattleManager, and
 * repeats forever. Each clear bumps a static completion count shared by all instances, re-queues
 * every wave, waits loopDelay, then reruns SpawnLoop reusing the first pass's actors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    public class EnemyRecycler : BattleArea
    {
        [SerializeField] float loopDelay = 10.0f;
        internal static int completions = 0;

        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            completions = 0;
        }

        protected override void TriggerEnter(Collider2D other)
        {
            // State is not checked; the collider disabled in Engage is what stops a second
            // trigger.
            if (other.CompareTag("MainCamera"))
            {
                Engage();
            }
        }

        void Engage()
        {
            // Setting Active skips Queueing, so Process never calls Begin for this area.
            state = BattleAreaState.Active;
            entryCollider.enabled = false;
            Begin();
        }

        protected override void End()
        {
            completions++;
            ResetBattle();
        }

        void ResetBattle()
        {
            for (int i = 0; i < battleWaves.Length; i++)
            {
                waveQueue.Enqueue(battleWaves[i]);
            }
            StopAllCoroutines();
            StartCoroutine(LoopDelayRoutine());
        }

        IEnumerator LoopDelayRoutine()
        {
            yield return YieldUtility.Get(loopDelay);

            yield return StartCoroutine(SpawnLoop(SetupMethod.Recycle));
        }
    }
}
