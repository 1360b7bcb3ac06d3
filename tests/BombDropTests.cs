using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Bomb drop on the Desert map: targets on the ground, a bomb dropped from the plane, the points of a hit and the end of the round.
    public class BombDropTests
    {
        [Fact]
        public void A_bomb_dropped_on_a_target_scores_shatters_it_and_the_round_ends_with_its_popup()
        {
            // Bomb Drop (second column, second row of the play menu), the Trainer, 5 s of warm-up, then a climb to about 20 m
            Game.Start();
            // Seeds Unity's random generator so the random draws after it repeat from run to run.
            UnityEngine.Random.InitState(1);
            Game.Type("click Play", "frames 30", "key RightArrow", "key DownArrow", "key Return", "frames 300", "key Return", "frames 330");
            pelsara_BombDropModeController mode = pelsara_BombDropModeController.instance;
            pelsara_BombDropTarget target = mode.bombTargets[0];
            Assert.True(target.isVisible && target.mainTransform.position.y > 0f);
            // One radar blip for each target while all targets are shown.
            Assert.Equal(mode.maxTargets, Blips());
            Game.Type("hold LeftShift", "frames 100", "release LeftShift", "frames 300", "key B", "frames 1");

            // the target is put where the falling bomb comes down
            Rigidbody bomb = Array.Find(mode.bombScripts, b => !b.mainRigidBody.isKinematic).mainRigidBody;
            Vector3 p = bomb.position, v = bomb.velocity;
            // Fall time to y = 0.75 under g = 9.81 with no drag, the positive root of p.y + v.y·t
            // − 4.905·t² = 0.75; from 20 m at rest, t ≈ 1.98 s.
            float t = (v.y + Mathf.Sqrt(v.y * v.y + 2f * 9.81f * (p.y - 0.75f))) / 9.81f;
            target.mainTransform.position = new Vector3(p.x + v.x * t, 0.4f, p.z + v.z * t);
            // At 60 frames a second with 5 to spare: 1.98 s gives 123 frames.
            Game.Type("frames " + (int)(t * 60f + 5f));
            Assert.Equal(1, pelsara_BombDropModeController.targetHits);
            // the points shown over the target, twice over for a drop from 10 to 25 m
            Assert.Contains("Bomb Points Text(Clone): " + mode.mainText.text, Game.Screen());
            Assert.Equal(2 * int.Parse(mode.mainText.text), pelsara_BombDropModeController.points);
            // The shattered copy is shown and the whole target hidden.
            Assert.True(target.shatterScript.renderers[0].enabled && !target.renderers[0].enabled);
            Assert.Equal(mode.maxTargets - 1, Blips());

            // a second later the spawner shows it again somewhere else, with one blip
            Game.Type("frames 90");
            Assert.True(target.isVisible);
            Assert.Equal(mode.maxTargets, Blips());

            // the round runs out: the score of one hit does not beat the course score
            Game.Type("frames 5400");
            string screen = Game.Screen();
            Assert.Contains("<color=red>Time</color> is up!", screen);
            Assert.Contains("Targets Hit:\nFinal Score:\nStars:", screen);
            pelsara_Leaderboards.instance.Load_Local_Board();
            // Bomb Drop's local board is index 2, and the one hit's score heads it.
            Assert.Equal(2, pelsara_Leaderboards.instance.currentLeaderBoard);
            Assert.Equal(pelsara_BombDropModeController.points, pelsara_Leaderboards.instance.leaderBoardEntries[0].playerScore);
        }

        private static int Blips()
        {
            // FindObjectsOfType returns active objects only, so hidden blips are not counted;
            // blips are told apart by their clone name.
            return Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Blip 3(Clone)").Length;
        }
    }
}
