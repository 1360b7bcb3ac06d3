/*
 * Each test starts the game with Game.Start, drives it with Game.Type commands (clicks, keys,
 * holds and frame counts), and then checks the on-screen text from Game.Screen and static game
 * state such as pelsara_BallonPhysics.instances and the leaderboard. Start_Round must run first in
 * each test. Every timer and score string asserted here depends on how many frames have been typed
 * since that call.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // The balloon pop mode on the Desert map: warm-up, balloons round the pilot, popping them, the round's end and the results.
    public class BalloonPopTests
    {
        // the play menu's Balloon Pop on the Desert map, and the Trainer spawned
        private static void Start_Round()
        {
            Game.Start();
            // The waits between keys give the menus and the scene time to load; the last Return
            // spawns the plane.
            Game.Type("click Play", "frames 30", "key RightArrow", "frames 2", "key Return", "frames 300", "key Return", "frames 60");
        }

        [Fact]
        public void Balloons_spawn_round_the_pilot_one_flown_into_pops_and_time_up_shows_the_results()
        {
            Start_Round();
            // The warm-up must still read 4 at this point, so changing any frame count in
            // Start_Round can break this check.
            Assert.Contains("Balloon Timer: Warmup: 4", Game.Screen());
            Game.Type("frames 300", "hold LeftShift", "frames 100", "release LeftShift", "frames 120");
            Assert.True(pelsara_BallonPhysics.instances.Count > 2);
            Vector3 pilot = GameObject.FindGameObjectWithTag("Player").transform.position;
            foreach (pelsara_BallonPhysics b in pelsara_BallonPhysics.instances)
            {
                Vector3 offset = b.transform.position - pilot;
                // Only x and z count here, so height is checked on its own. For example, a balloon
                // 30 east and 40 north is 50 away, inside 19 to 71, and must be between -1 and 31
                // above the pilot.
                float away = new Vector2(offset.x, offset.z).magnitude;
                Assert.True(away > 19f && away < 71f && offset.y > -1f && offset.y < 31f, "balloon at " + b.transform.position);
            }

            // the flying plane put just before a balloon flies on through it
            Rigidbody plane = GameManager.instance.mainPlaneGameObject.GetComponent<Rigidbody>();
            pelsara_BallonPhysics balloon = pelsara_BallonPhysics.instances[0];
            // Starting 3 units behind the balloon along the plane's heading lets the plane's own
            // speed carry it through within 30 frames.
            plane.position = balloon.transform.position - plane.transform.forward * 3f;
            Game.Type("frames 30");
            // Unity's overloaded == makes a destroyed balloon compare equal to null.
            Assert.True(balloon == null);
            Assert.Contains("Balloon Score: 100", Game.Screen());

            // 100 points are short of the course score
            Game.Type("frames 3600");
            Assert.Contains("Notice Text: <color=red>Time</color> is up!", Game.Screen());
            Assert.Contains("Round Stats: 1\n100\n0\n1000", Game.Screen());
            pelsara_Leaderboards.instance.Load_Local_Board();
            Assert.Equal(3, pelsara_Leaderboards.instance.currentLeaderBoard);
            Assert.Equal(100, pelsara_Leaderboards.instance.leaderBoardEntries[0].playerScore);

            Game.Type("key Escape", "frames 30");
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);
            Assert.Contains("Balloon Timer: -:-", Game.Screen());
        }

        [Fact]
        public void Restart_from_the_menu_mid_round_clears_the_balloons_and_spawns_none_before_go()
        {
            Start_Round();
            Game.Type("frames 600");
            Assert.NotEmpty(pelsara_BallonPhysics.instances);

            Game.Type("hold Command", "frames 2", "release Command", "frames 30", "click Restart", "frames 30", "click Yes", "frames 300");
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);
            Assert.Empty(pelsara_BallonPhysics.instances);
            Game.Type("key Return", "frames 240");
            // 240 frames after the respawn, warm-up still shows 1, and no balloon has appeared
            // during it.
            Assert.Contains("Balloon Timer: Warmup: 1", Game.Screen());
            Assert.Empty(pelsara_BallonPhysics.instances);
        }
    }
}
