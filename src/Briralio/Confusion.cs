using System;

namespace Briralio
{
    /// <summary>
    /// Marks the actor as confused while it lasts: players have their input mirrored and NPCs
    /// wander (Actor.IsConfused).
    /// </summary>
    [Serializable]
    public class Confusion : StatusEffect
    {
    }
}
