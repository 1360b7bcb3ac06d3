/*
 * Drives the game with scripted input from the main menu into the online lobby and then into a
 * room it creates, checking scene indexes, Photon state and the text on screen. Time passes only
 * through the frame counts given to Game.Type, so each assertion relies on enough frames having
 * run for the step before it.
 */
using MelriVia;
using Photon.Pun;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Play Online: the lobby on the Photon stand-in (one local client) and a match in the multiplayer levels.
    public class MultiplayerTests
    {
        [Fact]
        public void Lobby_connects_switches_cross_play_fails_a_random_join_with_no_room_and_creates_a_room_that_loads_its_level()
        {
            Game.Start();
            Game.Type("click Play Online", "frames 400");
            Assert.Equal(Host.Scenes.Lobby, SceneManager.GetActiveScene().buildIndex);
            Assert.True(PhotonNetwork.IsConnected);
            Assert.True(UnityEngine.Object.FindObjectOfType<pelsara_MP_Lobby_Main>().buttonsRequiringOnlineConnection[0].enabled);

            // The setting is read before the click, so the expected label and saved value are the
            // flipped ones: if it started on, the label must say Off and PlayerPrefs must hold 0.
            bool crossPlay = pelsara_MP.multiplayerCrossPlay;
            Game.Type("click Cross Play Switch", "frames 150");
            Assert.Contains("Cross Play: Cross Play: " + (crossPlay ? "Off" : "On"), Game.Screen());
            // The -1 default makes this fail if the click never wrote the key.
            Assert.Equal(crossPlay ? 0 : 1, UnityEngine.PlayerPrefs.GetInt("crossPlay", -1));

            Game.Type("click Join Random Game", "frames 300");
            Assert.Contains("Info Text: Failed to Join Match.", Game.Screen());
            Game.Type("click Close Info", "frames 60");
            Assert.Contains("Create Public Game", Game.Screen());

            Game.Type("click Create Public Game", "frames 600");
            Assert.True(PhotonNetwork.InRoom && pelsara_Manager_MP.isHost);
            Assert.Contains(SceneManager.GetActiveScene().buildIndex, new[] { Host.Scenes.FirstMPLevel, Host.Scenes.FirstMPLevel + 1 });
        }

        [Fact]
        public void Match_puts_the_player_on_a_team_counts_the_round_down_shows_results_and_loads_the_next_level()
        {
            Game.Start();
            Game.Type("click Play Online", "frames 400");
            // Every mode's limit is cut to 20 seconds before the room is made, so the round ends
            // within the test.
            foreach (pelsara_Data_Online_Game mode in pelsara_Manager_MP.instance.allGameModes) mode.timeLimit = 20f;
            Game.Type("click Create Public Game", "frames 600", "key Return", "frames 60");
            int level = SceneManager.GetActiveScene().buildIndex;
            Assert.True(pelsara_MP_Networked_Player.localPlayerTeamID >= 0);
            Assert.NotNull(GameManager.instance.mainPlaneScript);
            Assert.Equal(pelsara_MP_Gameplay.Gameplay_State.Game_Playing, pelsara_MP_Gameplay.currentGameplayState);
            float left = pelsara_MP_Gameplay.timeLeftInMatch;
            Assert.True(left > 0f && left < 20f);

            // The test counts 60 frames to a second and adds 30 as margin: with 15.5 seconds left
            // it runs 960 frames.
            Game.Type("frames " + (int)(left * 60f + 30f));
            Assert.Equal(pelsara_MP_Gameplay.Gameplay_State.Game_Results, pelsara_MP_Gameplay.currentGameplayState);
            Game.Type("frames 900");
            Assert.Equal(pelsara_MP_Gameplay.Gameplay_State.Game_Playing, pelsara_MP_Gameplay.currentGameplayState);
            // After the results the level alternates between the two multiplayer levels, from the
            // first to the second and from the second back to the first.
            Assert.Equal(level == Host.Scenes.FirstMPLevel ? level + 1 : Host.Scenes.FirstMPLevel, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
