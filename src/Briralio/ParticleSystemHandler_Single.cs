using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// One instantiated system that never loops or plays on awake; it is moved to each position and
    /// particles are emitted manually, so emit count means particles here.
    /// </summary>
    public class ParticleSystemHandler_Single : ParticleSystemHandler
    {
        [SerializeField]
        private ParticleSystem particleSystemPrefab;

        //instanced particle system
        private ParticleSystem particleSystemInstance;

        //delegate from start method
        protected override void Setup()
        {
            //create instance of system, set as parent
            particleSystemInstance = Instantiate(particleSystemPrefab, transform);

            //memorizer
            this.InstanceTransform = particleSystemInstance.transform;
            
            //examine main module
            var main = particleSystemInstance.main;
            
            //never loop
            main.loop = false;

            //never play on awake
            main.playOnAwake = false;
            
            //explicit stop
            particleSystemInstance.Stop();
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
            //explicit emit
            particleSystemInstance.Emit(p, count);
        }

        //emit the particles at a specified world position
        public override void Emit(Vector3 pos, int count)
        {
            //move to spot
            this.InstanceTransform.position = pos;

            //explicit emit
            particleSystemInstance.Emit(count);
        }

        /// <summary>
        /// Curve evaluated at time 0; a constant start speed gives that constant.
        /// </summary>
        public override float StartSpeed
        {
            get
            {
                return particleSystemInstance.main.startSpeed.Evaluate(0);
            }
        }
    }
}
