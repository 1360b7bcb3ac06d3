/*
 * Plays single-player rounds on the first map with scripted input and checks the rewards they pay,
 * as global variables, saved PlayerPrefs and text on screen.
 */
using MelriVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Progress kept across rounds: hidden items, stars, points and tokens.
    public class ProgressTests
    {
        [Fact]
        public void Hidden_item_flown_into_pays_600_points_is_counted_in_the_play_menu_and_stays_found()
        {
            Game.Start();
            Game.Type("click Play", "frames 30", "key Return", "frames 300");
            Game.Type("key Return", "frames 10", "hold LeftShift", "frames 100", "release LeftShift", "frames 120", "axis Vertical 0.15", "frames 240");
            Assert.Equal(600, pelsara_GlobalVariables.rewardPoints);
            Assert.Contains("Hidden Item Text: Hidden Item Found!", Game.Screen());

            // The Command key brings up the menu that holds Quit To Menu; the play menu reached
            // afterwards counts the find.
            Game.Type("frames 150", "hold Command", "frames 2", "release Command", "frames 30", "click Quit To Menu", "frames 30", "click Yes", "frames 400");
            Game.Type("click Play", "frames 30");
            Assert.Contains("Hidden Items: 1 / 4", Game.Screen());

            // the next run of the game, on the same map: the item is no longer there
            Game.Start(false);
            Game.Type("click Play", "frames 30", "key Return", "frames 300");
            // Only item 0 was flown into, so only its collider is off, while item 1's stays on:
            // the found state is kept per item.
            Assert.False(pelsara_HiddenItemManager.instance.hiddenItems[0].mainCollider.enabled);
            Assert.True(pelsara_HiddenItemManager.instance.hiddenItems[1].mainCollider.enabled);
        }

        [Fact]
        public void Better_star_rating_pays_1000_points_a_star_and_each_1000_points_gives_a_token()
        {
            Game.Start();
            Game.Type("click Play", "frames 30", "key Return", "frames 300");

            // two stars of three in the rings mode
            pelsara_Stars.instance.CheckRingReqs(2500f);
            // 2500 earns two stars, and at 1000 points a star the 2000 points become two tokens.
            Assert.Equal(2, pelsara_GlobalVariables.ringsStarsDesert);
            Assert.Equal(2, pelsara_GlobalVariables.tokens);
            Game.Type("frames 130");
            Assert.Contains("Tokens: 2", Game.Screen());
            Assert.Contains("New Token: New Token Earned!", Game.Screen());
            Assert.Equal(2, PlayerPrefs.GetInt("tokens", 0));

            // a worse round pays nothing
            pelsara_Stars.instance.CheckRingReqs(1500f);
            Assert.Equal(2, pelsara_GlobalVariables.ringsStarsDesert);
            Assert.Equal(2, pelsara_GlobalVariables.tokens);
            // Stars pay only for an improvement, and the earlier points were already turned into
            // tokens, so none are left.
            Assert.Equal(0, pelsara_GlobalVariables.rewardPoints);
        }
    }
}
