using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace MelriVia
{
    public class pelsara_Scene_Loader : MonoBehaviour
    {
        public static int sceneIndexToLoad;
        public static LoadSceneMode loadMode;

        private IEnumerator Start()
        {
            // Free up memory first
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Kick off the async loading of the “real” scene
            SceneManager.LoadSceneAsync(sceneIndexToLoad, loadMode);
        }

        /// <summary>Stores the scene to load and opens the loading screen first.</summary>
        public static void Load_Scene(int sceneToLoad, LoadSceneMode mode)
        {
            sceneIndexToLoad = sceneToLoad;
            loadMode        = mode;

            // Always load the loading screen scene first
            SceneManager.LoadScene(pelsara_Manager_Scene.sceneIndexLoadingScreen);
        }
    }
}
