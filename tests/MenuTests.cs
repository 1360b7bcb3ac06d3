using MelriVia;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void Play_menu_changes_mode_and_map_and_plays_the_chosen_map()
        {
            Game.Start();
            Game.Type("click Play", "frames 2", "key DownArrow", "key Space");
            Assert.Contains("Mode: Mode: Rings", Game.Screen());
            Assert.Contains("Map: Island", Game.Screen());

            Game.Type("key Space", "key Space", "key Space", "key Return", "frames 300");
            Assert.Equal(pelsara_GlobalVariables.RCAC_GameMode.gameModeRings, pelsara_GlobalVariables.gameMode);
            Assert.True(SceneManager.GetSceneByBuildIndex(Host.Scenes.FirstMap).isLoaded);
        }
    }
}
