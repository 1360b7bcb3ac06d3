/*
 * Main menu tests, each starting from a fresh game: saved options surviving a restart, the windows
 * opened from the menu's buttons, the Play menu's mode, map and map unlocking, the option
 * listeners and quality, leaderboards, sound and two debug keys. Each test checks game statics,
 * engine state or the `screen` text after commands typed through the host.
 */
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
        public void Changed_option_is_saved_and_back_after_a_restart()
        {
            Game.Start();
            bool before = pelsara_GlobalVariables.fixedChaseCam;
            // The 200 frames give the closed options window time to save the setting.
            Game.Type("click Options", "frames 2", "click Fixed Chase Camera", "click Close Options", "frames 200");
            // The static value is reverted, so after the restart only the saved setting can make
            // it differ.
            pelsara_GlobalVariables.fixedChaseCam = before;

            // false keeps the data folder, so this behaves like relaunching with the settings
            // saved before.
            Game.Start(false);
            Assert.Equal(!before, pelsara_GlobalVariables.fixedChaseCam);
        }

        [Fact]
        public void Main_menu_buttons_open_their_windows_and_closing_brings_the_menu_back()
        {
            Game.Start();
            // The title line appears only while the main menu is showing, so its absence marks
            // another window.
            Assert.Contains("Title: RC Airplane Challenge", Game.Screen());

            Game.Type("click Controls", "frames 2");
            Assert.DoesNotContain("Title:", Game.Screen());
            Assert.Contains("Close Controls", Game.Screen());

            Game.Type("click Close Controls", "frames 2");
            Assert.Contains("Title: RC Airplane Challenge", Game.Screen());

            Game.Type("click Quit");
            // A quit request is recorded at once, without running any frames.
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void Play_menu_changes_mode_and_map_and_plays_the_chosen_map()
        {
            Game.Start();
            Game.Type("click Play", "frames 2", "key DownArrow", "key Space");
            // The doubled "Mode:" is the field's label followed by its text.
            Assert.Contains("Mode: Mode: Rings", Game.Screen());
            Assert.Contains("Map: Island", Game.Screen());

            Game.Type("key Space", "key Space", "key Space", "key Return", "frames 300");
            Assert.Equal(pelsara_GlobalVariables.RCAC_GameMode.gameModeRings, pelsara_GlobalVariables.gameMode);
            // 300 frames let the chosen map load; the first map's build index is
            // Host.Scenes.FirstMap.
            Assert.True(SceneManager.GetSceneByBuildIndex(Host.Scenes.FirstMap).isLoaded);
        }

        [Fact]
        public void Locked_map_asks_for_points_without_a_token_and_spends_a_token_only_on_yes()
        {
            Game.Start();
            // Without a token, confirming a locked map shows the points message instead of the
            // unlock question.
            pelsara_GlobalVariables.tokens = 0;
            Game.Type("click Play", "frames 2", "key Space", "key Return", "frames 2");
            Assert.Contains("Info Text: You need 1000 points", Game.Screen());

            Game.Type("click Close Info", "frames 2");
            Assert.Contains("Map: Island", Game.Screen());

            pelsara_GlobalVariables.tokens = 1;
            Game.Type("key Return", "frames 2", "click No", "frames 2");
            Assert.Equal(1, pelsara_GlobalVariables.tokens);
            // No leaves both the token and the lock untouched.
            Assert.False(pelsara_GlobalVariables.mapUnlocked[1]);

            Game.Type("key Return", "frames 2", "click Yes", "frames 300");
            Assert.Equal(0, pelsara_GlobalVariables.tokens);
            Assert.True(pelsara_GlobalVariables.mapUnlocked[1]);
            // The Island's scene is the one after FirstMap in the build.
            Assert.True(SceneManager.GetSceneByBuildIndex(Host.Scenes.FirstMap + 1).isLoaded);
        }

        [Fact]
        public void Options_change_the_settings_tell_the_listeners_and_set_the_quality()
        {
            Game.Start();
            int changed = -1;
            // The handler keeps only the last id it is given.
            pelsara_Main_Game.instance.cb_OptionsChanged += id => changed = id;
            Game.Type("click Options", "frames 2", "click Quality", "click Fixed Chase Camera");

            Assert.Equal(1, pelsara_GlobalVariables.qualityLevel);
            // The choice reaches the engine's QualitySettings as well as the saved value.
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.True(pelsara_GlobalVariables.fixedChaseCam);
            Assert.Equal(8, changed);
        }

        [Fact]
        public void Leaderboard_window_shows_the_current_board_and_closes()
        {
            Game.Start();
            Game.Type("click Leaderboard", "frames 2");
            Assert.Contains("No Scores: No scores yet", Game.Screen());

            Game.Type("key Escape", "frames 2");
            Assert.Contains("Title: RC Airplane Challenge", Game.Screen());

            // The score is written straight into the board, and the window is then reopened to
            // show it.
            pelsara_Leaderboards.instance.Register_New_High_Score(0, 250);
            Game.Type("click Leaderboard", "frames 2");
            Assert.Contains("Rank 1: 1. ", Game.Screen());
            Assert.Contains(" 250", Game.Screen());
        }

        [Fact]
        public void Leaderboards_keep_each_players_best_score_and_rank_times_lowest_first()
        {
            Game.Start();
            pelsara_Leaderboards boards = pelsara_Leaderboards.instance;
            boards.currentLeaderBoard = 1;
            boards.Register_New_High_Score(0, 300);
            boards.Register_New_High_Score(0, 200);
            // The entries are reloaded before reading them, so what is checked is what the board
            // stored.
            boards.Load_Local_Board();
            Assert.Equal(1, boards.numLeaderboardEntries);
            // On board 1 a player keeps one entry, and the higher score wins: 300 stays over 200.
            Assert.Equal(300, boards.leaderBoardEntries[0].playerScore);

            boards.currentLeaderBoard = 0;
            boards.Register_New_High_Score(0, 5000);
            boards.Register_New_High_Score(0, 4000);
            boards.Register_New_High_Score(1, 4500);
            boards.Load_Local_Board();
            // On board 0 lower is better: player 0's 4000 replaces 5000, and player 1's 4500 ranks
            // after it.
            Assert.Equal(new long[] { 4000, 4500 }, new[] { boards.leaderBoardEntries[0].playerScore, boards.leaderBoardEntries[1].playerScore });
        }

        [Fact]
        public void Menu_click_and_music_play_and_the_music_slider_sets_the_volume()
        {
            Game.Start();
            Assert.True(pelsara_Sounds_And_Music.instance.musicAudioSource.isPlaying);
            // (clicks closer than 0.2 s after the start make no sound)
            Game.Type("frames 20", "click Options", "frames 2");
            Assert.True(pelsara_UI.instance.buttonSound.isPlaying);

            Game.Type("click Audio Options", "frames 2", "click Music Volume");
            // The music source's volume follows the saved music volume after the slider click.
            Assert.Equal(pelsara_GlobalVariables.volumeMusic, pelsara_Music.instance.musicSource.volume);
        }

        [Fact]
        public void B_toggles_the_FPS_text_and_Y_the_anti_aliasing()
        {
            Game.Start();
            bool antiAliasing = pelsara_GlobalVariables.usingAntiAliasing;
            Assert.Contains(" FPS: ", Game.Screen());
            Game.Type("key B", "frames 1");
            Assert.DoesNotContain(" FPS: ", Game.Screen());
            Game.Type("key Y", "frames 1");
            // Y flips whichever anti-aliasing state the game started with.
            Assert.NotEqual(antiAliasing, pelsara_GlobalVariables.usingAntiAliasing);
        }
    }
}
