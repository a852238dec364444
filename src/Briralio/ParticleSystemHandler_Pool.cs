using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Emits by restarting whole pooled systems at a position; the EmitParams overload uses only
    /// its position.
    /// </summary>
    public class ParticleSystemHandler_Pool : ParticleSystemHandler
    {
        [SerializeField]
        private ParticleSystemPool particlePoolPrefab;

        //instanced pool
        private ParticleSystemPool particlePoolInstance;

        /// <summary>
        /// Renderer cached per system so each emit can set sorting order without GetComponent.
        /// </summary>
        private Dictionary<ParticleSystem, ParticleSystemRenderer> rendererLookup = new Dictionary<ParticleSystem, ParticleSystemRenderer>();

        //delegate from start method
        protected override void Setup()
        {
            //create instance of pool, set as parent
            particlePoolInstance = Instantiate(particlePoolPrefab, transform);

            //set property
            this.InstanceTransform = particlePoolInstance.transform;

            //needed for sorting order!
            foreach (ParticleSystem ps in particlePoolInstance.PooledComponents)
            {
                // Dictionary.Add throws on a duplicate key, so a system listed twice in
                // PooledComponents stops Setup.
                rendererLookup.Add(ps, ps.GetComponent<ParticleSystemRenderer>());
            }
        }

        //emit using the instance's position
        public override void Emit(int count)
        {
            //delegate
            this.Emit(this.InstanceTransform.position, count);
        }

        //emit the particles using parameters
        public override void Emit(ParticleSystem.EmitParams p, int count)
        {
            //delegate
            this.Emit(p.position, count);
        }

        //emit the particles at a specified world position
        public override void Emit(Vector3 pos, int count)
        {
            // count is the number of pooled systems started, not particles; zero or less does
            // nothing, and an exhausted pool ends the loop early.
            for (; count > 0; count--)
            {
                //ask for next available particle
                ParticleSystem ps = particlePoolInstance.GetPooledComponent();

                //no particle available!
                if (!ps) return;

                //magic
                ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

                //set position
                ps.transform.position = pos;

                //set sorting order
                if(rendererLookup.TryGetValue(ps, out ParticleSystemRenderer psRenderer))
                {
                    // Sorting order is computed from the new position, so the position must be set
                    // before this.
                    psRenderer.sortingOrder = ps.transform.CalculateSortingOrder();
                }

                //start it
                ps.gameObject.SetActive(true); //needs to be active!
                // Stop-and-clear before activation makes a reused system start over; it is
                // activated first because a system on an inactive object does not play.
                ps.Play(true); //what I expected from Stop()
            }
        }

        public override float StartSpeed
        {
            get
            {
                // Read from the first pooled system only, with the curve evaluated at time 0.
                return particlePoolInstance.GetFirstComponent().main.startSpeed.Evaluate(0);
            }
        }
    }
}
