/*
 * Keeps one persistent scene manager that caches the Scene handle for every build index and gates
 * scene loads. Awake publishes the static instance, fills the cache and resolves the
 * loading-screen build index, which later loads and callbacks depend on. Loads go through
 * pelsara_Scene_Loader, which opens the loading screen before the requested scene; the optional
 * blocking flag makes further loads fail until Unity's sceneLoaded callback clears it. Load and
 * unload callbacks refresh the cache, and the finished event fires only for scenes other than the
 * loading screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace MelriVia
{
    public class pelsara_Manager_Scene : MonoBehaviour
    {
        public static pelsara_Manager_Scene instance;
        /// <summary>
        /// Build index of the first gameScenes entry typed as loading screen, or 0 when none is;
        /// pelsara_Scene_Loader loads this scene before every requested scene.
        /// </summary>
        public static int sceneIndexLoadingScreen;

        public delegate void CB_Scene_Event();
        public static CB_Scene_Event event_Scene_Load_Start;
        public static CB_Scene_Event event_Scene_Load_Finished;

        public pelsara_Data_Scene[] gameScenes;

        /// <summary>
        /// Set from the caller's blockLoadingOtherScenes on each accepted load; while true both
        /// load methods return false, and every sceneLoaded callback resets it.
        /// </summary>
        private bool blockingInProgress;
        /// <summary>
        /// One entry per build index; its length bounds the accepted scene IDs and its isLoaded
        /// flags drive the load and unload checks.
        /// </summary>
        private Scene[] scenesInBuild;

        private void Awake()
        {
            instance = this;

            scenesInBuild = new Scene[SceneManager.sceneCountInBuildSettings];
            Update_Scenes();

            // Cache the loading screen index once
            sceneIndexLoadingScreen = Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.loadingScreen);

            // Keeps this object, with its scene callbacks and static instance, alive across
            // Single-mode loads.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // Refreshes the cache again after every object's Awake has run.
            Update_Scenes();
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded   += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded   -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        /// <returns>The build index for the first scene matching the given type, or 0 if not found.</returns>
        public int Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type sceneType)
        {
            for (int i = 0; i < gameScenes.Length; i++)
            {
                // Returns the entry's sceneIndex, not its array position: if gameScenes[2] is the
                // loading screen with sceneIndex 5, the result is 5.
                if (gameScenes[i].sceneType == sceneType)
                    return gameScenes[i].sceneIndex;
            }
            return 0;
        }

        public bool Load_Scene(int sceneID, bool blockLoadingOtherScenes,
                               LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            // An accepted call only starts the load; the start event fires after the loading
            // screen has been requested.
            if (blockingInProgress || sceneID >= scenesInBuild.Length)
                return false;

            blockingInProgress = blockLoadingOtherScenes;
            pelsara_Scene_Loader.Load_Scene(sceneID, loadMode);
            if (event_Scene_Load_Start != null) event_Scene_Load_Start();
            return true;
        }

        public bool Load_Scene_If_Not_Loaded(int sceneID, bool blockLoadingOtherScenes = false,
                                             LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            // Same as Load_Scene, but also refuses when the cached Scene for sceneID already
            // reports isLoaded.
            if (blockingInProgress || sceneID >= scenesInBuild.Length || scenesInBuild[sceneID].isLoaded)
                return false;

            blockingInProgress = blockLoadingOtherScenes;
            pelsara_Scene_Loader.Load_Scene(sceneID, loadMode);
            if (event_Scene_Load_Start != null) event_Scene_Load_Start();
            return true;
        }

        /// <returns>False if the scene is not loaded or index is out of range.</returns>
        public bool UnLoad_Scene_Async(int sceneID)
        {
            if (sceneID >= scenesInBuild.Length || !scenesInBuild[sceneID].isLoaded)
                return false;

            // Leaves blockingInProgress alone; the cache is refreshed one frame after Unity
            // reports the unload.
            SceneManager.UnloadSceneAsync(sceneID);
            return true;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Any completed load, the loading screen included, ends blocking and refreshes the
            // cache.
            blockingInProgress = false;
            Update_Scenes();
            // Skips the loading screen so listeners hear only about the scene that was requested.
            if (scene.buildIndex != sceneIndexLoadingScreen)
                event_Scene_Load_Finished?.Invoke();
        }

        private void OnSceneUnloaded(Scene current)
        {
            // The refresh runs in a coroutine instead of inside the unload callback.
            StartCoroutine(Wait_To_Update());
        }

        /// <summary>
        /// Refreshes our cached list of build-settings scenes.
        /// </summary>
        public void Update_Scenes()
        {
            for (int i = 0; i < scenesInBuild.Length; i++)
                scenesInBuild[i] = SceneManager.GetSceneByBuildIndex(i);
        }

        private IEnumerator Wait_To_Update()
        {
            // Waits one frame before rereading the build scenes.
            yield return null;
            Update_Scenes();
        }
    }
}
