using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Setup runs in Start, so Emit and StartSpeed rely on Start having run to build the systems.
    /// </summary>
    public abstract class ParticleSystemHandler : MonoBehaviour
    {
        /// <summary>
        /// Transform of the instantiated system or pool, set by Setup.
        /// </summary>
        protected Transform InstanceTransform
        {
            get;
            set;
        }

        private void Start()
        {
            //delegate to start setup
            Setup();
        }

        //setup logic (creates the children particle systems)
        protected abstract void Setup();

        //emit the particles wherever this game object is at
        public abstract void Emit(int count);

        //emit the particles at a specified world position
        public abstract void Emit(Vector3 pos, int count);

        //emit the particles using parameters
        public abstract void Emit(ParticleSystem.EmitParams p, int count);

        //fetch the start speed of this object's particle systems
        public abstract float StartSpeed
        {
            get;
        }
    }
}
