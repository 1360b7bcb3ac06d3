using UnityEngine;

namespace MelriVia
{
    public class pelsara_g_SceneMgmt_MP : MonoBehaviour
    {
        private int sceneToLoad;

        void Start()
        {
            // Subscribe once up front
            pelsara_MP.command_Load_MP_Scene += On_Load_Scene_Message;
        }

        private void OnDestroy()
        {
            // Unsubscribe to avoid dangling references
            pelsara_MP.command_Load_MP_Scene -= On_Load_Scene_Message;
        }

        /// <summary>
        /// Called by pelsara_MP.command_Load_MP_Scene.  Stashes the scene ID
        /// and tells the fade UI to start its outgoing animation.
        /// </summary>
        public void On_Load_Scene_Message(int sceneID)
        {
            sceneToLoad = sceneID;

            // only subscribe in the moment when we need the fade callback
            pelsara_Fade_To_Black.event_Fade_Complete += Fade_Complete_Now_Load_Scene;
            pelsara_Fade_To_Black.instance.Fade_Out();
        }

        /// <summary>
        /// Called when the fade-out animation finishes.  Kicks off
        /// the actual scene load.
        /// </summary>
        public void Fade_Complete_Now_Load_Scene()
        {
            pelsara_Manager_Scene.instance.Load_Scene(
                sceneToLoad,
                blockLoadingOtherScenes: true
            );
        }
    }
}
