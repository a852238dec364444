/*
 * ScriptableObject asset describing one scene: its SceneID, build index, a battle layout prefab
 * and the prefabs to spawn, all exposed through read-only properties. CreateAssetMenu lets these
 * assets be made from the editor's Create menu.
 */
using UnityEngine;

namespace Briralio
{
    [CreateAssetMenu(fileName = "Scene Info", menuName = "Scene Info", order = 1)]
    public class SceneInfo : ScriptableObject
    {
        //map index
        [SerializeField]
        private SceneID id;

        //properties
        [Space]
        [SerializeField]
        private int buildIndex;

        //per battle info
        [Space]
        [SerializeField]
        private GameObject battleLayoutPrefab;

        //all instantiated at once
        [SerializeField]
        private GameObject[] prefabs;

        //properties
        public string SceneName
        {
            get
            {
                // The scene name is the asset's own name, so renaming the asset changes SceneName.
                return this.name;
            }
        }

        public SceneID m_SceneID
        {
            get
            {
                return this.id;
            }
        }

        public int BuildIndex
        {
            get
            {
                return this.buildIndex;
            }
        }

        public GameObject BattleLayoutPrefab
        {
            get
            {
                return this.battleLayoutPrefab;
            }
        }

        public GameObject[] ScenePrefabs
        {
            get
            {
                // Returns the serialized array itself, so a caller that changes its elements
                // changes the asset's data.
                return this.prefabs;
            }
        }
    }
}
