using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// A raised platform: an actor high enough steps onto it and stands at its height.
    /// </summary>
    public class Ledge : MonoBehaviour
    {
        [SerializeField] private float height = 0.5f;

        public bool CanEnter(Actor a)
        {
            return a.GetYOffset() >= a.m_CurrentGroundLevel + height;
        }

        public void Enter(Actor a)
        {
            a.AddOffset(OffsetType.GroundLevel, height);
        }
    }
}
