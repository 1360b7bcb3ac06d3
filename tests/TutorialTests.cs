using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The tutorial on the Desert map: its steps with their voice-over and score, and the mistakes that put the plane back.
    public class TutorialTests
    {
        // Tutorial in the play menu (second column, third row): the tutorial spawns the trainer itself
        private static Rigidbody Start_Tutorial()
        {
            Game.Start();
            // RightArrow moves to the second column, and the two DownArrows move to its third row.
            Game.Type("click Play", "frames 30", "key RightArrow", "key DownArrow", "key DownArrow", "key Return", "frames 400");
            return GameManager.instance.mainPlaneGameObject.GetComponent<Rigidbody>();
        }

        private static void Shows(string text) { Assert.Contains(text, Game.Screen()); }

        // a steady pilot: the plane just short of the ring, flying through it
        private static void Fly_Through(Rigidbody plane, int ring)
        {
            Transform target = pelsara_RaceCourse.instance.rings[ring].transform;
            // The plane starts 4 m before the ring at 12 m/s, so it covers 6 m in the 30 frames
            // and passes through the ring.
            plane.position = target.position - target.forward * 4f;
            plane.rotation = target.rotation;
            plane.velocity = target.forward * 12f;
            Game.Type("frames 30");
        }

        [Fact]
        public void Steps_advance_as_the_player_does_them_and_the_end_pays_the_score_and_goes_back_to_the_menu()
        {
            Rigidbody plane = Start_Tutorial();
            // The "(Clone)" suffix shows the tutorial spawned this plane itself.
            Assert.Equal("Trainer(Clone)", plane.gameObject.name);
            Shows("Instruction: Switch to the plane's camera.");

            // each step is told by its voice-over
            Game.Type("key Space", "frames 90");
            Shows("Instruction: Push the throttle up");
            Assert.True(pelsara_VoiceOver.instance.mainAudio.isPlaying);
            Game.Type("hold LeftShift", "frames 100", "release LeftShift", "frames 90");
            Shows("Instruction: Pull up and climb above 10 metres. Time remaining: ");

            // above 10 m the rings come, two for the rudder and two for tilting the wings
            Game.Type("frames 360");
            Shows("Instruction: Use the rudder");
            Game.Type("frames 240");
            Fly_Through(plane, 1);
            Fly_Through(plane, 2);
            // Each ring is worth 10 points: two rings give 20, four give 40, and the landing
            // brings the total to 60.
            Shows("Score: 20");
            Game.Type("frames 300");
            Shows("Instruction: Tilt the wings");
            Game.Type("frames 240");
            Fly_Through(plane, 1);
            Fly_Through(plane, 2);
            Shows("Score: 40");

            // a step that only talks, then flaps down and a landing
            Game.Type("frames 120");
            Shows("Instruction: Well done. Now listen");
            Game.Type("frames 360");
            Shows("Instruction: Lower the flaps");
            // F is pressed twice before the flaps step counts as done.
            Game.Type("key F", "key F", "frames 150");
            Shows("Instruction: Cut the throttle and land");
            Game.Type("hold LeftControl", "frames 800");
            Shows("Score: 60");

            int points = pelsara_GlobalVariables.rewardPoints;
            Game.Type("frames 600");
            Assert.Equal(Host.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
            Shows("Title: RC Airplane Challenge");
            // The score display belongs to the tutorial and is gone in the main menu.
            Assert.DoesNotContain("Score: ", Game.Screen());
            // The tutorial's 60 points are added to the reward points on the way back to the menu.
            Assert.Equal(points + 60, pelsara_GlobalVariables.rewardPoints);
        }

        [Fact]
        public void Running_out_of_take_off_time_or_flying_into_the_barrier_puts_the_plane_back_at_the_start()
        {
            Rigidbody plane = Start_Tutorial();
            Vector3 start = plane.position;
            Game.Type("key Space", "frames 90", "hold LeftShift", "frames 40", "release LeftShift", "frames 120");
            Shows("Instruction: Pull up and climb above 10 metres. Time remaining: ");

            // the throttle back down: the plane stops on the runway, and when the 12 s are up it is put back
            Game.Type("hold LeftControl", "frames 60", "release LeftControl", "frames 300");
            // The plane rolled more than 2 m before stopping, so the check below shows it was
            // moved back rather than never having moved.
            Assert.True(plane.position.z > start.z + 2f);
            // With the frames since the instruction appeared, this is well over 12 s at 60 frames
            // a second, so the limit has run out.
            Game.Type("frames 360");
            Assert.True((plane.position - start).magnitude < 0.5f, "at " + plane.position);

            // the far wall, 1 km down the runway
            plane.position = new Vector3(0f, 20f, 990f);
            plane.velocity = Vector3.forward * 15f;
            Game.Type("frames 60");
            Assert.True((plane.position - start).magnitude < 0.5f, "at " + plane.position);
        }
    }
}
