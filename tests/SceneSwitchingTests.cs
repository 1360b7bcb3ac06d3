/*
 * Checks that pelsara_Manager_Scene.Load_Scene goes through the loading screen scene to the target
 * over a few frames and fires its finish event once.
 */
using MelriVia;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SceneSwitchingTests
    {
        [Fact]
        public void Load_Scene_goes_through_the_loading_screen_to_the_target_keeping_dont_destroy_objects()
        {
            int target = Host.Scenes.FirstMap;
            Game.Start(() => new GameObject("Level"));
            Engine.RunFrames(2);
            // Handlers left by earlier tests are cleared so the counter sees only this load.
            pelsara_Manager_Scene.event_Scene_Load_Finished = null;
            int finished = 0;
            pelsara_Manager_Scene.event_Scene_Load_Finished += () => finished++;
            GameObject bootObject = new GameObject("Boot scene object");

            Assert.True(pelsara_Manager_Scene.instance.Load_Scene(target, false));
            Engine.RunFrame();
            Assert.True(SceneManager.GetSceneByBuildIndex(Host.Scenes.LoadingScreen).isLoaded);
            Assert.Equal(0, finished);
            Engine.RunFrames(3);

            Assert.True(SceneManager.GetSceneByBuildIndex(target).isLoaded);
            Assert.False(SceneManager.GetSceneByBuildIndex(Host.Scenes.LoadingScreen).isLoaded);
            Assert.Equal(1, finished);
            // The object made in the starting scene is destroyed with it; Unity's overloaded ==
            // makes a destroyed object compare equal to null.
            Assert.True(bootObject == null);
            Assert.True(pelsara_Manager_Scene.instance != null);
        }
    }
}
