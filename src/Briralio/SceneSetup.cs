/*
 * Starts the shared managers when a scene awakes, then spawns prefabs once loading has finished.
 * Awake optionally instantiates the InControl setup, initializes the singletons in a fixed order
 * and creates the console when its singleton is not yet initialized. Start waits while
 * SceneManager reports loading, then instantiates the parentless prefabs, then the prefabs under
 * targetParent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Briralio
{
    public class SceneSetup : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] prefabs;

        [SerializeField]
        private Transform targetParent;

        //nonspecific parent
        [Space]
        [SerializeField]
        private GameObject[] parentlessPrefabs;

        //instantiation
        [Space]
        [SerializeField]
        private Console consolePrefab;

        //instantination
        [Space]
        [SerializeField]
        private InControlSetup inControlSetup;

        private void Awake()
        {
            //InControl will search for this
            if (inControlSetup)
            {
                Instantiate(inControlSetup);
            }

            //ensure our singletons are started
            Singleton<GameManager>.Init();
            Singleton<EventManager>.Init();
            Singleton<InputManager>.Init();
            Singleton<EntityManager>.Init();
            Singleton<BattleManager>.Init();
            Singleton<ShaderManager>.Init();

            //dev hooks
            if (!Singleton<Console>.IsInited) Instantiate(consolePrefab);
        }

        /// <summary>
        /// Each yield return null spreads the spawning so that only one prefab is instantiated per
        /// frame. A null targetParent places those prefabs at the scene root.
        /// </summary>
        private IEnumerator Start()
        {
            //block until loading is done
            while (SceneManager.IsLoading)
            {
                yield return null;
            }

            //execute
            for (int i = 0; i < parentlessPrefabs.Length; i++)
            {
                Instantiate(parentlessPrefabs[i]);

                yield return null;
            }

            //execute
            for (int i = 0; i < prefabs.Length; i++)
            {
                Instantiate(prefabs[i], targetParent);

                yield return null;
            }
        }
    }
}
