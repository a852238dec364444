/*
 * Serializable bundle of a player's lives, 0-to-1 health and ability, plus counters for kills,
 * deaths and stages and flags for highscore and game clear, grouped with spacing in the Unity
 * inspector.
 */
using UnityEngine;
using System;

namespace Briralio
{
    [Serializable]
    public struct PlayerStats
    {
        [Space]
        public int lives;
        public float health01;
        public int ability;
        [Space]
        public int kills;
        public int deaths;
        [Space]
        public int stagesCleared;
        [Space]
        public bool isHighscore;
        public bool hasClearedGame;
        public PlayerStats(int lives, float health01, int ability, int stagesCleared)
        {
            this.lives = lives;
            // Example of the clamp: 1.4 is stored as 1, and -0.2 as 0.
            this.health01 = Mathf.Clamp01(health01);
            this.ability = ability;
            this.kills = 0;
            this.deaths = 0;
            this.stagesCleared = stagesCleared;
            this.isHighscore = false;
            this.hasClearedGame = false;
        }
    }
}
