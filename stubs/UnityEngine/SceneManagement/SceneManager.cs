// Stand-in for UnityEngine.SceneManagement: scenes by build index, loaded by the host's builders at the end of the frame.
using UnityEngine.Events;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// This Scene carries only its build index. The name, path and IsValid of Unity's Scene are not
    /// here.
    /// </summary>
    public struct Scene
    {
        private readonly int index;
        internal Scene(int index) { this.index = index; }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return Engine.loadedScenes.Contains(index); } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCountInBuildSettings { get { return Engine.sceneBuilders.Count; } }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(buildIndex); }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.RequestLoad(sceneBuildIndex, mode, null, false); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, mode, op, false);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, LoadSceneMode.Additive, op, true);
            return op;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
        internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
        internal static void ClearHandlers() { sceneLoaded = null; sceneUnloaded = null; }
    }
}
