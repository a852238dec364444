using UnityEngine;

/// <summary>
/// Pool of Briralio.Entity components; all pooling behaviour comes from ComponentPool.
/// </summary>
public class EntityPool : ComponentPool<Briralio.Entity>
{
}
