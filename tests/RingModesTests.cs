using UnityEngine;
using Xunit;

namespace Tests
{
    // Time trial and rings on the Desert map: the course's rings in order against the clock, and rings placed ahead one after another
    // until the time runs out.
    public class RingModesTests
    {
        // from the main menu into the mode that many rows down the play menu's first column (1 Rings, 2 Time Trial), the Trainer chosen
        private static void Start_Mode(int rowsDown)
        {
            Game.Start();
            Game.Type("click Play", "frames 30");
            for (int i = 0; i < rowsDown; i++) Game.Type("key DownArrow");
            // The first Return opens the mode; after 300 frames of loading, the second picks the
            // Trainer on the plane selection.
            Game.Type("key Return", "frames 300", "key Return");
        }

        // the warm-up over, the throttle up and the nose a little down: the Trainer climbs through the course's first ring
        private static void Take_Off_Through_The_First_Ring()
        {
            Game.Type("frames 320", "hold LeftShift", "frames 100", "release LeftShift", "frames 60", "axis Vertical 0.15", "frames 180");
        }

        private static long Best_Score(int board)
        {
            // Board 0 holds the time trial and board 1 the rings mode; after loading, entry 0 is
            // read as the best score.
            pelsara_Leaderboards.instance.currentLeaderBoard = board;
            pelsara_Leaderboards.instance.Load_Local_Board();
            return pelsara_Leaderboards.instance.leaderBoardEntries[0].playerScore;
        }

        [Fact]
        public void Time_trial_flown_ring_by_ring_scores_each_ring_and_ends_with_the_time_and_stars()
        {
            Start_Mode(2);
            Assert.Contains("Mode Timer: Building Course:", Game.Screen());

            Take_Off_Through_The_First_Ring();
            Assert.Equal(1, pelsara_RaceModeController.targetHits);
            Assert.True(pelsara_RaceModeController.points > 10, "points " + pelsara_RaceModeController.points);

            // two long rolls to the right follow the course round
            Game.Type("frames 60", "hold D", "frames 60", "release D", "frames 240", "hold D", "frames 60", "release D", "frames 700");
            float time = pelsara_RaceModeController.instance.timer;
            // The time is formatted with F2 so it matches the two decimals shown on the results
            // screen.
            Assert.Contains("Round Stats: 10 / 10\n26.0\n" + time.ToString("F2") + "\n3\n", Game.Screen());
            Assert.Equal(3, pelsara_GlobalVariables.trialStarsDesert);
            // The time trial stores its time in hundredths, so 26.37 s is saved as 2637.
            Assert.Equal((int)(time * 100), Best_Score(0));

            Game.Type("click Close Results", "frames 30");
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);
            Assert.Contains("Mode Timer: -:-", Game.Screen());
        }

        [Fact]
        public void Rings_hit_add_points_and_time_shrink_after_five_spin_after_eight_and_the_round_ends_when_time_runs_out()
        {
            Start_Mode(1);
            pelsara_RaceCourse course = pelsara_RaceCourse.instance;
            Take_Off_Through_The_First_Ring();
            int points = pelsara_RingsModeController.points;
            Assert.True(points > 100, "points " + points);
            // The first ring has already added its time, so the clock still reads above 58 s after
            // the climb.
            Assert.True(pelsara_RingsModeController.instance.timeToNextRing > 58f);

            // the plane put into each ring that shows up ahead (where nothing stands between them), rings 1 and 2 in turn
            Rigidbody plane = GameManager.instance.mainPlaneGameObject.GetComponent<Rigidbody>();
            for (int hit = 2; hit <= 8; hit++)
            {
                Game.Type("frames 30");
                // The check runs before hit number `hit`, so rings appear at full size through the
                // fifth hit and at 0.8 from the sixth on.
                Assert.Equal(hit > 5 ? 0.8f : 1f, course.rings[1].transform.localScale.x, 3);
                // Rings take turns: even hits go to ring 2 and odd hits to ring 1.
                pelsara_RingController next = course.ringScripts[hit % 2 == 0 ? 2 : 1];
                Assert.False(next.triggered);
                // The next ring must appear within 60 m ahead of the plane, or the mode would be
                // placing rings out of reach.
                Assert.True((next.mainTransform.position - plane.position).magnitude < 60f);
                plane.position = next.mainTransform.position;
                plane.rotation = next.mainTransform.rotation;
                // The plane is placed inside the ring and moving along its forward axis, so a
                // single frame carries it through.
                plane.velocity = next.mainTransform.forward * 15f;
                Game.Type("frames 1");
                Assert.True(pelsara_RingsModeController.points > points);
                points = pelsara_RingsModeController.points;
            }
            Game.Type("frames 30");
            Quaternion shown = course.rings[1].transform.rotation;
            Game.Type("frames 10");
            // After eight hits the ring spins, so ten frames turn it by more than 5 degrees.
            Assert.True(Quaternion.Angle(shown, course.rings[1].transform.rotation) > 5f);

            // 60 seconds and 5 more a ring
            Game.Type("frames " + (int)(pelsara_RingsModeController.instance.timeToNextRing * 60f + 30f));
            Assert.Equal(2, pelsara_GlobalVariables.ringsStarsDesert);
            Assert.Contains("Round Stats: " + points + "\n2\n3000", Game.Screen());
            Assert.Equal(points, Best_Score(1));
        }
    }
}
