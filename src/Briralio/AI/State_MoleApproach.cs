/*
 * Makes the mole creep instead of approaching whenever it is out of view; in view it runs the
 * cautious approach unchanged.
 */
using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    public class State_MoleApproach : State_CautiousApproach
    {
        public State_MoleApproach(Actor a, float avoidChance01) : base(a, avoidChance01)
        {
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (!owner.IsInView)
            {
                owner.ChangeState(ActionType.Creep);
                return;
            }

            base.Execute(owner, deltaTime);
        }
    }
}
