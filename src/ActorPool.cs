using UnityEngine;

/// <summary>
/// Pool of Briralio.Actor components; all pooling behaviour comes from ComponentPool.
/// </summary>
public class ActorPool : ComponentPool<Briralio.Actor>
{
}
