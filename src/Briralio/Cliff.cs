using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// A drop off the stage. An actor that can pass through the edge falls to its death; the cliff
    /// keeps it until it is placed back on valid ground.
    /// </summary>
    public class Cliff : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D other)
        {
            Actor actor = EntityManager.GetActorByCollider(other);
            if (!actor || !actor.CanPassThruCliff())
                return;

            actor.CliffDeath(this);
        }

        public void Exit(Actor a)
        {
        }
    }
}
