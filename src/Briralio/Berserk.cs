using System;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Speeds up the actor, its moves and its attacks, while it lasts.
    /// </summary>
    [Serializable]
    public class Berserk : StatusEffect
    {
        [SerializeField] private float speedMultiplier = 1.5f;

        protected override void OnBegin()
        {
            actor.AddSpeedModifier(this, speedMultiplier);
        }

        protected override void OnEnd()
        {
            actor.ClearSpeedModifier(this);
        }
    }
}
