using MelriVia;
using Xunit;

namespace Tests
{
    // The multiplayer HUD in a room the player created: the scoreboard, the results and awards at round over, and what a kill shows.
    public class MPHudTests
    {
        [Fact]
        public void Scoreboard_shows_the_local_row_from_H_the_touch_pad_and_the_menu_and_keeps_the_selection_on_a_board_with_players()
        {
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch);
            // The scoreboard starts hidden.
            Assert.DoesNotContain("Player Name: Pilot", Game.Screen());

            Game.Type("key H", "frames 5");
            string screen = Game.Screen();
            Assert.True(pelsara_Window_Scoreboard_Ingame.isShowing);
            // "\r" is dropped so the four lines match whatever line endings the screen uses.
            Assert.Contains("Player Name: Pilot\nPlayer Score: 0\nPlayer Kills: 0\nPlayer Deaths: 0", screen.Replace("\r", ""));
            Game.Type("key H", "frames 5");
            Assert.False(pelsara_Window_Scoreboard_Ingame.isShowing);
            Assert.DoesNotContain("Player Name: Pilot", Game.Screen());

            // the touch pad (Tab on the keyboard) shows it; the D-pad down past the last row lands on the empty board below,
            // and the selection comes back to the player's own board
            Game.Type("key Tab", "frames 5", "hold DPadDown", "frames 1", "release DPadDown", "frames 5");
            Assert.Contains("Player Name: Pilot", Game.Screen());
            Assert.Equal(pelsara_MP_Networked_Player.localPlayerTeamID, pelsara_Window_Scoreboard.selectedScoreBoard.teamID);
            Game.Type("key Escape", "frames 5");
            Assert.False(pelsara_Window_Scoreboard_Ingame.isShowing);

            Game.Type("hold Command", "frames 2", "release Command", "frames 30", "click Scores", "frames 30");
            Assert.True(pelsara_Window_Scoreboard_Ingame.isShowing);
            Assert.Contains("Player Name: Pilot", Game.Screen());
        }

        [Fact]
        public void Round_over_shows_the_winner_then_the_awards_and_Esc_brings_back_the_scoreboard_with_the_rank_bar()
        {
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.FreeForAll, 20f);
            // The frame count is the seconds left times 60 plus 30. With 19.5 s left that is 1200
            // frames, half a second past the end.
            Game.Type("frames " + (int)(pelsara_MP_Gameplay.timeLeftInMatch * 60f + 30f));
            string screen = Game.Screen();
            Assert.Equal(pelsara_MP_Gameplay.Gameplay_State.Game_Results, pelsara_MP_Gameplay.currentGameplayState);
            Assert.Contains("Victory: Victory!", screen);
            Assert.Contains("Winner: You Are the Squadron Ace", screen);
            Assert.Contains("Champion Name: Pilot", screen);

            Game.Type("click Close Results", "frames 30");
            screen = Game.Screen();
            Assert.DoesNotContain("Victory: Victory!", screen);
            // No combat token was earned in this round, so the awards show 0.
            Assert.Contains("Combat Tokens: 0", screen);

            Game.Type("key Escape", "frames 5");
            Assert.DoesNotContain("Combat Tokens: 0", Game.Screen());
            Assert.True(pelsara_Window_Scoreboard_Ingame.isShowing);
            pelsara_Rank_Progression_UI rank = pelsara_Window_Scoreboard_Ingame.instance.rankScript;
            Assert.True(rank.gameObject.activeSelf);
            // At rank 0 the bar runs to 350 and shows the first rank sprite.
            Assert.Equal(350, rank.progressionBar.valueMax);
            Assert.Same(pelsara_UI.instance.rankSprites[0], rank.currentRankImage.sprite);

            // a team deathmatch the other side wins by a kill: the host sends the final team scores with the round's end
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch, 20f);
            // With team IDs 1 and 2, 3 minus the local ID gives the other team, and 50 puts that
            // team ahead.
            pelsara_Team_Manager.instance.teams[3 - pelsara_MP_Networked_Player.localPlayerTeamID].score = 50;
            Game.Type("frames " + (int)(pelsara_MP_Gameplay.timeLeftInMatch * 60f + 30f));
            Assert.Contains("Victory: Defeat!", Game.Screen());
        }

        [Fact]
        public void A_kill_shows_the_killstreak_the_promotion_and_a_combat_token_and_the_host_puts_kills_in_the_kill_feed()
        {
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch);
            // Both values are set so that this one kill crosses into rank 1 and earns a combat
            // token.
            pelsara_GlobalVariables.mpScore = 300;
            pelsara_GlobalVariables.combatPoints = 2450;

            // the message that the shot-down player sends to the shooter
            pelsara_MP_Gameplay.instance.Local_Player_Killed_Remote_Player(2);
            Game.Type("frames 5");
            string screen = Game.Screen();
            Assert.Contains("Killstreak Count: 1", screen);
            Assert.Contains("Promotion: Promoted!", screen);
            Assert.Equal(1, pelsara_MP.mpRank);
            Assert.Same(pelsara_UI.instance.rankSprites[1], pelsara_Window_Promotion.instance.mainImage.sprite);
            Assert.Contains("Combat Token: Combat Token Earned!", screen);
            Assert.Equal(1, pelsara_GlobalVariables.combatTokens);

            // taking the plane away is the player's own kill, which the host hears of
            Game.Type("key Backspace", "frames 5");
            screen = Game.Screen();
            Assert.Contains("Shooter: Pilot", screen);
            Assert.Contains("Victim: Pilot", screen);
        }
    }
}
