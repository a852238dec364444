using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// The scenes' SceneInfo in build order: an entry's index is its scene's build index.
    /// </summary>
    [CreateAssetMenu(fileName = "Scenes", menuName = "Scene Database", order = 1)]
    public class SceneDatabase : ScriptableObject
    {
        [SerializeField]
        private SceneInfo[] scenes = new SceneInfo[0];

        public int Count
        {
            get
            {
                return this.scenes.Length;
            }
        }

        /// <summary>
        /// Null when no entry has the id.
        /// </summary>
        public SceneInfo GetElementAt(SceneID id)
        {
            int index = GetIndexOfKey(id);
            return index >= 0 ? this.scenes[index] : null;
        }

        public SceneInfo GetElementAtIndex(int index)
        {
            return this.scenes[index];
        }

        /// <summary>
        /// The build index of the scene with the id, or -1.
        /// </summary>
        public int GetIndexOfKey(SceneID id)
        {
            for (int i = 0; i < this.scenes.Length; i++)
            {
                if (this.scenes[i].m_SceneID == id)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
