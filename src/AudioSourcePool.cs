/*
 * Pool of AudioSource components; all pooling behaviour comes from ComponentPool.
 */
using UnityEngine;

public class AudioSourcePool : ComponentPool<AudioSource>
{
}
