/*
 * Runs every scene change as one coroutine behind a loading canvas owned by this singleton. A
 * QuerySceneChangeEvent starts it. Time is paused while the old scenes are replaced by a loading
 * scene, the target is loaded additively and made active, and the loading scene is unloaded, with
 * fades covering each swap. Global events mark the begin, ready and end points, and the static
 * IsLoading flag is true in between. Scene ids come from a SceneDatabase asset loaded from
 * Resources on first use, and each change also updates Steam rich presence when Steam is running.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using Steamworks;
using CUDLR;

namespace Briralio
{
    public class SceneManager : PersistentSingleton<SceneManager>
    {
        [SerializeField]
        private HUDLoadingCanvas loadingCanvasPrefab = null;
        private HUDLoadingCanvas loadingCanvasInstance = null;
        private const string LOADING_SCREEN_SCENE_NAME = "Loading Screen";
        private const float LOADING_FADE_MIN_DURATION = 0.3f;
        /// <summary>
        /// Set at the start of LoadScene and cleared only after the final fade and
        /// SceneChangeEndEvent.
        /// </summary>
        public static bool IsLoading { get; private set; }

        /// <summary>
        /// Loaded on first read so the static helpers work before any instance wakes. If the asset
        /// is missing, Resources.Load returns null and the load is tried again on the next read.
        /// </summary>
        private static SceneDatabase m_Database
        {
            get
            {
                if (_database == null)
                {
                    _database = Resources.Load<SceneDatabase>(FILE_NAME);
                }
                return _database;
            }
        }
        private static SceneDatabase _database = null;
        private const string FILE_NAME = "Scenes";
        #region Initialization & Destruction
        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            // Events
            EventManager.AddGlobalListener<QuerySceneChangeEvent>(HandleSceneChangeQuery);

            // Parented under this object, so the canvas lives as long as the manager does rather
            // than with any scene it covers.
            loadingCanvasInstance = Instantiate(loadingCanvasPrefab, transform);
            IsLoading = false;

            UpdateRichPresence(GetCurrentSceneID());
        }

        protected override void Destroy()
        {
            // Events
            EventManager.RemoveGlobalListener<QuerySceneChangeEvent>(HandleSceneChangeQuery);
        }
        #endregion
        #region Handle Changing Scene
        private void HandleSceneChangeQuery(QuerySceneChangeEvent e)
        {
            // Begin is announced before the coroutine starts. StopAllCoroutines cancels any load
            // still running on this object, so only the latest request carries on.
            EventManager.QueueGlobalEvent<SceneChangeBeginEvent>(new SceneChangeBeginEvent(this, e.TargetSceneID, 0.0f));
            StopAllCoroutines();
            // The target's database position is passed on and used as a build index, so the
            // database order must match the build settings order.
            StartCoroutine(LoadScene(m_Database.GetIndexOfKey(e.TargetSceneID)));
        }
        private IEnumerator LoadScene(int sceneIndex)
        {
            //                    YOU ARE NOW ENTERING .. T H E   L I M B O   Z O N E
            ServiceLocator<TimescaleProvider>.GetService().Pause(this); // directly pause this so other services can freeze

            IsLoading = true;

            // The screen is covered before any scene is unloaded.
            yield return StartCoroutine(loadingCanvasInstance.FadeInAsync());

            System.GC.Collect();
            // Single-mode load: every scene open so far is unloaded, leaving only the loading
            // scene.
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(LOADING_SCREEN_SCENE_NAME);

            // With the old scenes gone, the canvas's own audio listener is switched on while only
            // the loading scene is open.
            loadingCanvasInstance.EnableAudioListener(true);

            yield return StartCoroutine(loadingCanvasInstance.FadeOutAsync());

            // The minimum time counts from when the loading screen becomes visible. Example: if
            // the target load takes 0.1 s, the check below waits another 0.2 s; a 0.5 s load waits
            // nothing.
            float endTime = Time.time + LOADING_FADE_MIN_DURATION;

            // Loaded additively so the loading scene stays up until the target is ready. The
            // target is then made the active scene, so new GameObjects are created in it.
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive);
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex(sceneIndex));

            loadingCanvasInstance.EnableAudioListener(false);

            // When new scene's done and loaded, set new scene as the active scene
            EventManager.QueueGlobalEvent<StageReadyEvent>(new StageReadyEvent(this, 0.0f));
            // Time resumes as soon as the stage is ready, before the minimum wait and the final
            // fades.
            ServiceLocator<TimescaleProvider>.GetService().Resume(this);

            if (Time.time < endTime)
                yield return YieldUtility.Get(endTime - Time.time);

            yield return StartCoroutine(loadingCanvasInstance.FadeInAsync());
            // The loading scene is removed only after the fade has covered the screen again.
            yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(LOADING_SCREEN_SCENE_NAME);

            UpdateRichPresence(GetCurrentSceneID());
            yield return StartCoroutine(loadingCanvasInstance.FadeOutAsync());
            // Carries the build index, not a SceneID.
            EventManager.QueueGlobalEvent<SceneChangeEndEvent>(new SceneChangeEndEvent(this, sceneIndex, 0.0f));
            IsLoading = false;
        }
        #endregion
        #region External Methods
        public static SceneInfo GetCurrentSceneInfo()
        {
            return m_Database.GetElementAt(GetCurrentSceneID());
        }
        /// <summary>
        /// Reads the database entry at the active scene's build index. Any build index at or beyond
        /// the database size yields SceneID.None.
        /// </summary>
        public static SceneID GetCurrentSceneID()
        {
            if (m_Database.Count <= GetCurrentSceneIndex())
            {
                return SceneID.None;
            }
            return m_Database.GetElementAtIndex(GetCurrentSceneIndex()).m_SceneID;
        }
        public static SceneID GetNextSceneID()
        {
            return m_Database.GetElementAtIndex(GetNextStageIndex()).m_SceneID;
        }
        public static int GetCurrentSceneIndex()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        }

        /// <summary>
        /// Scans the database for id and returns its position, or -1 if it is absent.
        /// </summary>
        public static int GetStageIndex(SceneID id)
        {
            for (int i = 0; i < m_Database.Count; i++)
            {
                if (m_Database.GetElementAtIndex(i).m_SceneID == id)
                {
                    return i;
                }
            }
            return -1;
        }
        public static SceneID GetSceneID(int index)
        {
            if (m_Database.Count <= index)
            {
                return SceneID.None;
            }
            return m_Database.GetElementAtIndex(index).m_SceneID;
        }
        /// <summary>
        /// ClassicStage4_2 leads to ScoreTally's database position; every other scene leads to the
        /// next build index. Example: build index 5 leads to 6.
        /// </summary>
        public static int GetNextStageIndex()
        {
            if (GetCurrentSceneID() == SceneID.ClassicStage4_2)
            {
                return m_Database.GetIndexOfKey(SceneID.ScoreTally);
            }
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
        }
        #endregion
        #region Rich Presence
        /// <summary>
        /// Sets Steam's steam_display key to the SceneID name with a leading #, which Steam reads
        /// as a localization token name. If Steam rejects it, rich presence is cleared; nothing
        /// happens when Steam is not initialized.
        /// </summary>
        private static void UpdateRichPresence(SceneID id)
        {
            if (!SteamManager.Initialized)
                return;

            if (!SteamFriends.SetRichPresence("steam_display", "#" + id.ToString()))
            {
                ClearRichPresence();
            }
        }
        private static void ClearRichPresence()
        {
            if (!SteamManager.Initialized)
                return;

            SteamFriends.ClearRichPresence();
        }
        #endregion
        #region Debug
        /// <summary>
        /// Console command that parses the argument as a case-sensitive SceneID name and requests
        /// the change through the same QuerySceneChangeEvent path as gameplay. An unknown name
        /// throws inside the try and is logged.
        /// </summary>
        [Command("scene", "go to desired scene", true)]
        public static void GoToStage(string[] args)
        {
            if (args.Length < 1)
            {
                CUDLR.Console.Log("expected : object print <SceneID>");
                return;
            }

            string a = args[0];
            try
            {
                SceneID winner = (SceneID)Enum.Parse(typeof(SceneID), a);
                EventManager.QueueGlobalEvent<QuerySceneChangeEvent>(new QuerySceneChangeEvent(null, winner, 0.0f));
            }
            catch
            {
                Debug.LogError(a + " is not a valid SceneID");
            }
        }

        /// <summary>
        /// Lists every SceneID name, each usable as the argument to the scene command.
        /// </summary>
        [Command("print scenes", "prints SceneIDs", true)]
        public static void PrintSceneIDs()
        {
            string text = "SceneIDs:";

            var sceneIDs = Enum.GetNames(typeof(SceneID));
            for (int i = 0; i < sceneIDs.Length; i++)
            {
                text += "\n " + "•" + sceneIDs[i];
            }
            CUDLR.Console.Log(text);
        }
        #endregion
    }
}
