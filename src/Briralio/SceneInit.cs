using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions.Must;
using UnityEngine.SceneManagement;

namespace Briralio
{
    /// <summary>
    /// Each scene can sync data about itself once it's active (i.e. SceneManager.IsActive(scene)).
    /// This is completed on the Start() event loop so if ANY Awake() should initialize before
    /// this script... it can.
    /// </summary>
    public class SceneInit : MonoBehaviour
    {
        //typically prefabs referred to Awake()
        [Header("Awake Hack spawns")]
        [SerializeField]
        private GameObject[] prefabs;

        //instance of new empty object
        //this object will remove itself when the scene ends
        private GameObject sceneInitGO;

        //all of our scene info
        private SceneInfo info;

        //handle for debug use
        private const string SCENE_INIT_GO_NAME = "- SCENE INIT -";
        
        //when this is turned off, we don't want to spawn any battles
        [Header("Disable to test w/o battles")]
        [SerializeField]
        private bool shouldSpawnBattles = true;

        //Awake should be as quick as possible
        private void Awake()
        {
            //execute spawns
            for (int i = 0; i < prefabs.Length; i++)
            {
                // Spawned in Awake as children so their own Awake runs before any Start, this
                // one's included.
                GameObject.Instantiate(prefabs[i], transform);
            }

            //make sure we are running?
            Singleton<LightManager>.Init();
        }

        /// <summary>
        /// After loading ends, spawns the scene's prefabs one per frame under a new root object,
        /// then the battle layout.
        /// </summary>
        private IEnumerator Start()
        {
            //block until loading is done
            while (SceneManager.IsLoading)
            {
                yield return null;
            }

            //procure data from manager
            info = SceneManager.GetCurrentSceneInfo();

            //nope! GameManager couldn't find SceneInfo object in Resources/ folder
            if (!info)
            {
                // Without a SceneInfo nothing is spawned, battles included.
                yield break;
            }

            //instantiate scene items
            sceneInitGO = new GameObject(SCENE_INIT_GO_NAME);

            //execute
            for (int i = 0; i < info.ScenePrefabs.Length; i++)
            {
                // Parented to the new root object, not to this component.
                Instantiate(info.ScenePrefabs[i], sceneInitGO.transform);

                // One frame per prefab; with n prefabs the battle layout appears n frames after
                // loading ends.
                yield return null;
            }

            //only instantiate battle layout when battles are enabled
            if (ShouldSpawnBattles && info.BattleLayoutPrefab)
            {
                GameObject.Instantiate(info.BattleLayoutPrefab, sceneInitGO.transform);
            }

            //wait one more cycle
            yield return null;
        }

        public bool ShouldSpawnBattles
        {
            get
            {
                // Builds always spawn battles; only in the editor can the toggle turn them off.
                return !Application.isEditor || (Application.isEditor && this.shouldSpawnBattles);
            }
        }
    }
}
