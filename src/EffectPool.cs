using UnityEngine;

/// <summary>
/// Pool of Briralio.Effect components; all pooling behaviour comes from ComponentPool.
/// </summary>
public class EffectPool : ComponentPool<Briralio.Effect>
{
}
