/*
 * NPC subtype that adds no members of its own; Porcupine builds on it.
 */
using UnityEngine;

namespace Briralio
{
    public class Grunt : NPC
    {
    }
}
