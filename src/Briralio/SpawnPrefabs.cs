using UnityEngine;

//currently for shocker and signal strength reactions
namespace Briralio
{
    public class SpawnPrefabs : MonoBehaviour
    {
        //optional parent
        [Header("Optional")]
        [SerializeField]
        private Transform parent;

        //all instantiated at once
        [Space]
        [SerializeField]
        private GameObject[] prefabs;

        private void Start()
        {
            for (int i = 0; i < prefabs.Length; i++)
            {
                // Falls back to this object when no parent is set; all spawn within one Start
                // call.
                Instantiate(prefabs[i], (parent) ? parent : transform);
            }
        }
    }
}
