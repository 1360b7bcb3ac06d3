// The build's scene list. The scene files are not in the repository: each scene is a builder that creates its GameObjects,
// adds the game's components and sets the serialized fields that the code reads.
using MelriVia;
using StandIn;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const int Boot = 0, LoadingScreen = 1;

        // ---- data assets ----
        public static pelsara_Data_Scene sceneBoot, sceneLoadingScreen;

        public static void Register()
        {
            sceneBoot = Scene_Data("Main Menu", Boot, pelsara_Data_Scene.scene_type.mainMenu);
            sceneLoadingScreen = Scene_Data("Loading Screen", LoadingScreen, pelsara_Data_Scene.scene_type.loadingScreen);
            Engine.sceneBuilders.Add(Build_Boot);
            Engine.sceneBuilders.Add(Build_Loading_Screen);
        }

        private static pelsara_Data_Scene Scene_Data(string name, int index, pelsara_Data_Scene.scene_type type)
        {
            pelsara_Data_Scene data = ScriptableObject.CreateInstance<pelsara_Data_Scene>();
            data.name = name;
            data.sceneIndex = (byte)index;
            data.sceneType = type;
            return data;
        }

        // ---- scene 0: the boot scene ----
        private static void Build_Boot()
        {
            pelsara_Manager_Scene sceneManager = new GameObject("Scene Manager").AddComponent<pelsara_Manager_Scene>();
            sceneManager.gameScenes = new[] { sceneBoot, sceneLoadingScreen };
        }

        // ---- scene 1: the loading screen ----
        private static void Build_Loading_Screen()
        {
            new GameObject("Scene Loader").AddComponent<pelsara_Scene_Loader>();
        }
    }
}
