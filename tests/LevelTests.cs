/*
 * Starts the game afresh for each test, drives it with the same typed commands a player would use
 * (key, hold, release, axis, click, frames), then checks the game's static state, the live plane's
 * Rigidbody and the text that `screen` shows. Enter_Level brings every free-flight test to the
 * plane selection, and Take_Off builds on it by spawning the highlighted plane and climbing.
 * Plane() is the shared way to read the flying plane. It yields null once the plane is taken away
 * or destroyed, so the tests can check for its absence directly.
 */
using MelriVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Free flight on the Desert map: plane selection, flying, cameras, take-off and landing, the in-game menu and the minimap.
    public class LevelTests
    {
        // from the main menu into the level, with the plane selection showing
        private static void Enter_Level()
        {
            // Game.Start empties the engine, restores the statics and deletes the saved settings,
            // so no test sees another's tokens, unlocks or plane.
            Game.Start();
            Game.Type("click Play", "frames 30", "key Return", "frames 300");
        }

        private static Rigidbody Plane()
        {
            GameObject plane = GameManager.instance.mainPlaneGameObject;
            // Returns null both when there is no plane and when its object is inactive. Tests that
            // dereference the result straight away depend on a plane having just been spawned.
            return plane != null && plane.activeInHierarchy ? plane.GetComponent<Rigidbody>() : null;
        }

        // full throttle for a moment lifts the trainer off the runway
        private static void Take_Off()
        {
            // Return spawns the highlighted plane, as the first test shows. Left Shift is then
            // held for 100 frames and the plane flies on for 120 more, after which the throttle
            // test expects y > 2 and z > 25.
            Game.Type("key Return", "frames 10", "hold LeftShift", "frames 100", "release LeftShift", "frames 120");
        }

        [Fact]
        public void Chosen_plane_spawns_at_the_spawn_point_and_backspace_takes_it_away()
        {
            Enter_Level();
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);

            Game.Type("key Return", "frames 30");
            Rigidbody plane = Plane();
            // The plane highlighted on entry is the Trainer; the "(Clone)" suffix comes from the
            // plane being instantiated from its prefab.
            Assert.Equal("Trainer(Clone)", plane.gameObject.name);
            // A 0.5 m tolerance, because the spawn point and the Rigidbody position need not match
            // exactly.
            Assert.True((plane.position - pelsara_Spawn_Point.instance.transform.position).magnitude < 0.5f);
            Assert.Same(plane.transform, PlayerObjectController.instance.transformToFollow);
            Assert.False(pelsara_PlaneSelectionUI.showingPlaneSelect);

            Game.Type("key Backspace", "frames 30");
            // Compared with == rather than Assert.Null because of Unity's object equality, so a
            // destroyed plane also counts as gone.
            Assert.True(GameManager.instance.mainPlaneGameObject == null);
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);
        }

        [Fact]
        public void Locked_plane_needs_a_token_and_unlocking_spends_it()
        {
            Enter_Level();
            // One step left lands on the Racer, which is locked; the key plane1Unlocked below
            // gives its index as 1.
            Game.Type("key LeftArrow", "frames 40", "key Return", "frames 30");
            Assert.Contains("Info Text: You need another token to unlock this plane.", Game.Screen());
            Assert.Null(Plane());

            Game.Type("key Escape", "frames 30");
            // The token is granted directly, so the same Return now asks to unlock instead of
            // refusing.
            pelsara_GlobalVariables.tokens = 1;
            Game.Type("key Return", "frames 30");
            Assert.Contains("Question: Use a token to unlock this plane?", Game.Screen());

            Game.Type("click Yes", "frames 200");
            Assert.Equal("Racer(Clone)", Plane().gameObject.name);
            Assert.Equal(0, pelsara_GlobalVariables.tokens);
            // The unlock is persisted under a per-index PlayerPrefs key as well as in memory.
            Assert.Equal(1, PlayerPrefs.GetInt("plane1Unlocked", 0));
            // The award is not earned yet, because other planes are still locked.
            Assert.False(pelsara_GlobalVariables.playerScores[0].awardEarned[18]);

            // the last locked one of the ten, the Bomber (two to the right of the Racer): unlocking it earns award 18
            for (int i = 2; i < 9; i++) { pelsara_GlobalVariables.planeUnlocked[i] = true; }
            // With indices 2 to 8 unlocked, the Bomber is the only plane still locked, so this
            // token's unlock should complete the set.
            pelsara_GlobalVariables.tokens = 1;
            // Backspace removes the Racer and reopens the selection, which still has the Racer
            // highlighted, so two rights reach the Bomber.
            Game.Type("key Backspace", "frames 30", "key RightArrow", "frames 40", "key RightArrow", "frames 40", "key Return", "frames 30", "click Yes", "frames 200");
            Assert.Equal("Bomber(Clone)", Plane().gameObject.name);
            Assert.True(pelsara_GlobalVariables.playerScores[0].awardEarned[18]);
        }

        [Fact]
        public void Online_a_locked_plane_needs_its_combat_tokens_and_unlocking_spends_them()
        {
            // Enter_Match leaves the player flying, so Backspace is needed first to get back to
            // the plane selection.
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch);
            Game.Type("key Backspace", "frames 30", "key LeftArrow", "frames 40", "key Return", "frames 30");
            Assert.Contains("Info Text: You need more combat tokens to unlock this plane.", Game.Screen());
            Assert.Null(Plane());

            Game.Type("key Escape", "frames 30");
            pelsara_GlobalVariables.combatTokens = 1;
            Game.Type("key Return", "frames 30", "click Yes", "frames 200");
            Assert.Equal("Racer(Clone)", Plane().gameObject.name);
            Assert.Equal(0, pelsara_GlobalVariables.combatTokens);
            // The online unlock goes into planeUnlockedMultiplayer, which is separate from the
            // single-player planeUnlocked array.
            Assert.True(pelsara_GlobalVariables.planeUnlockedMultiplayer[1]);
        }

        [Fact]
        public void Throttle_lifts_the_plane_off_and_the_pad_stick_rolls_it_into_a_turn()
        {
            Enter_Level();
            Take_Off();
            Rigidbody plane = Plane();
            Assert.True(plane.position.y > 2f && plane.position.z > 25f);

            // Full right stick for 30 frames banks the plane, then 60 centred frames let the bank
            // turn the heading.
            Game.Type("axis RightStickX 1", "frames 30", "axis RightStickX 0", "frames 60");
            float heading = plane.rotation.eulerAngles.y;
            // A right turn of more than 5° and less than a quarter turn; yaw measured this way
            // rises clockwise from above.
            Assert.True(heading > 5f && heading < 90f, "heading " + heading);
        }

        [Fact]
        public void Space_switches_to_the_plane_camera_and_the_arrows_change_its_saved_distance()
        {
            Enter_Level();
            Game.Type("key Return", "frames 10");
            // Spawning the plane leaves the player camera active until Space is pressed.
            Assert.Equal(pelsara_Camera_Controller.CAMERA_TYPE_PLAYER, pelsara_Camera_Controller.instance.currentCameraType);

            Game.Type("key Space", "frames 2");
            Assert.Equal(pelsara_Camera_Controller.CAMERA_TYPE_AIRPLANE, pelsara_Camera_Controller.instance.currentCameraType);
            Assert.True(GameManager.instance.mainPlaneScript.planeCameraGameObject.activeInHierarchy);

            float before = pelsara_GlobalVariables.camDistance;
            Game.Type("key LeftArrow", "frames 150");
            // One press moves the distance by exactly 0.1; the last argument compares to 3 decimal
            // places.
            Assert.Equal(before - 0.1f, pelsara_GlobalVariables.camDistance, 3);
            // The -1 default makes the check fail if the key was never written.
            Assert.Equal(pelsara_GlobalVariables.camDistance, PlayerPrefs.GetFloat("camDist", -1f), 3);
        }

        [Fact]
        public void Landing_in_the_zone_after_a_flight_gives_100_points_and_a_crash_reopens_the_selection()
        {
            Enter_Level();
            Take_Off();
            Assert.True(GameManager.instance.TakeoffSuccessfully);

            // hold the nose down a little while it flies on, then cut the engine and glide down onto the runway
            Game.Type("axis Vertical 0.15", "frames 720");
            // Points are noted before the landing so that exactly the landing bonus can be
            // measured.
            int points = pelsara_GlobalVariables.rewardPoints;
            // Engine cut, held for 1200 frames so the glide has time to reach the runway.
            Game.Type("axis Vertical 0", "hold LeftControl", "frames 1200");
            Assert.True(GameManager.instance.LandedSuccessfully);
            Assert.Equal(points + 100, pelsara_GlobalVariables.rewardPoints);

            // into the ground nose first
            Game.Type("release LeftControl", "key Backspace", "frames 30");
            // Backspace took the landed plane away, so Take_Off's Return spawns a new one.
            Take_Off();
            // Full nose-down for 500 frames to fly it into the ground.
            Game.Type("axis Vertical 1", "frames 500");
            Assert.Null(Plane());
            Assert.True(pelsara_PlaneSelectionUI.showingPlaneSelect);
        }

        [Fact]
        public void Menu_button_pauses_the_plane_and_quit_goes_back_to_the_main_menu()
        {
            Enter_Level();
            // Sixty frames of throttle get the plane moving; Command, held for two frames, opens
            // the in-game menu.
            Game.Type("key Return", "frames 10", "hold LeftShift", "frames 60", "hold Command", "frames 2", "release Command", "frames 30");
            Rigidbody plane = Plane();
            Vector3 paused = plane.position;
            Game.Type("frames 60");
            // An unchanged position after 60 more frames shows that the plane is paused.
            Assert.Equal(paused, plane.position);
            Assert.Contains("Quit To Menu", Game.Screen());
            // In free flight the menu has no Scores button, unlike in a match.
            Assert.DoesNotContain("Scores", Game.Screen());

            Game.Type("click Resume", "frames 30");
            // After Resume the plane moves on along z again.
            Assert.True(plane.position.z > paused.z);

            Game.Type("hold Command", "frames 2", "release Command", "frames 30", "click Quit To Menu", "frames 30");
            Assert.Contains("Question: Quit to the main menu?", Game.Screen());
            Game.Type("click Yes", "frames 400");
            // 400 frames allow the main menu scene to load; it is identified by its build index.
            Assert.Equal(Host.Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("Title: RC Airplane Challenge", Game.Screen());
        }

        [Fact]
        public void Minimap_follows_the_plane_and_shows_blips_until_they_are_removed()
        {
            Enter_Level();
            Take_Off();
            pelsara_MiniMap_Manager map = pelsara_MiniMap_Manager.instance;
            // The map camera tracks the plane's z to within one decimal place.
            Assert.Equal(Plane().position.z, map.mapCamTransform.position.z, 1);

            // a ring's blip (two arguments) and a remote plane's (three)
            Transform target = new GameObject("Target").transform;
            // Each call returns an id, which is the only handle used later to remove that blip.
            int ring = map.Add_Item_To_Map(1, target);
            int remotePlane = map.Add_Item_To_Map(2, target, false);
            Assert.True(Shown("Blip 1(Clone)") && Shown("Blip 2(Clone)"));

            // Removing by id takes away only that blip; the other is checked separately
            // afterwards.
            map.Remove_Item_From_Map(ring);
            Assert.False(Shown("Blip 1(Clone)"));
            map.Remove_Item_From_Map(remotePlane);
            Assert.False(Shown("Blip 2(Clone)"));
        }

        private static bool Shown(string name)
        {
            // FindObjectsOfType skips inactive objects, so a blip that is hidden rather than
            // destroyed also counts as not shown.
            return System.Array.Exists(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == name);
        }
    }
}
