using System;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// One spawn of a battle wave: the actor prefab, how it enters, where (relative to the battle
    /// area), and the wait before the next spawn.
    /// </summary>
    [Serializable]
    public struct SpawnInfo
    {
        public Actor actor;
        public EnterStageType enterType;
        public Vector2 startPos;
        public float spawnCooldown;
        public string idEvent;
        public bool showHealth;
    }
}
