/*
 * Starts the game with the host's start-up switches set for a headset and a hardware platform,
 * then checks VR mode, the comfort options, menu control by laser or gamepad, and the Oculus
 * entitlement check. Start_With sets the switches before Game.Start, because start-up reads them.
 * It puts them back in a finally block, so a failing test does not leave the next one in VR or on
 * another platform.
 */
using System;
using System.IO;
using MelriVia;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Xunit;
using platformType = pelsara_Data_Hardware_Platform.platformType;

namespace Tests
{
    // The game with the stand-in headset (VR) and without it, and on the platforms the host can start on.
    public class VRAndPlatformTests
    {
        // a start with the host's start-up settings, put back afterwards
        private static void Start_With(bool headset, platformType platform, Action play)
        {
            Host.Scenes.xrHeadset = headset;
            Host.Scenes.platformIndex = (int)platform;
            try { Game.Start(); play(); }
            finally { Host.Scenes.xrHeadset = false; Host.Scenes.platformIndex = (int)platformType.Windows; }
        }

        /// <summary>
        /// The first camera in the controller's list is the one whose yaw the turn checks read.
        /// </summary>
        private static Transform Pilots_View() { return pelsara_Camera_Controller.instance.cameraList[0].transform; }

        [Fact]
        public void With_the_headset_the_game_is_in_VR_its_comfort_options_act_on_the_view_and_the_laser_clicks_the_menu()
        {
            Start_With(true, platformType.Windows, () =>
            {
                Assert.True(pelsara_Variables.vrMode);
                Assert.True(XRSettings.enabled);

                // blinders on, look speed a tenth up: a snap turn of 90 x 0.35 degrees, with the blinders closing in
                Game.Type("click VR Options", "frames 30", "click Blinders", "click Look Speed", "click Close VR Options", "frames 30");
                Game.Type("click Play", "frames 30", "key Return", "frames 300");
                float before = Pilots_View().eulerAngles.y;
                Game.Type("hold RightHand.TriggerButton", "frames 60", "release RightHand.TriggerButton", "frames 2");
                // 90 x 0.35 is 31.5 degrees; DeltaAngle gives the signed shortest difference, so
                // the range holds even across the 0/360 wrap.
                Assert.InRange(Mathf.DeltaAngle(before, Pilots_View().eulerAngles.y), 31f, 32.5f);
                Assert.True(pelsara_VR_Blinders_Manager.instance.blindersPanel.activeSelf);

                // the headset taken off opens the in-game menu; back on, the laser pointed at the fourth button and the trigger click it
                Game.Type("release Head.UserPresence", "frames 30");
                Assert.Contains("Resume: Resume", Game.Screen());
                Game.Type("hold Head.UserPresence", "axis RightHand.DeviceRotation.x 17.8", "frames 5");
                // The EventSystem's selection shows which button the laser landed on before the
                // trigger clicks it.
                Assert.Equal("Game VR Options", EventSystem.current.currentSelectedGameObject.name);
                Game.Type("key RightHand.TriggerButton", "frames 5");
                Assert.Contains("Close VR Options", Game.Screen());
            });
        }

        [Fact]
        public void Without_the_headset_the_same_start_stays_flat_and_windows_runs_no_oculus_check()
        {
            Start_With(false, platformType.Windows, () =>
            {
                Assert.False(pelsara_Variables.vrMode);
                Game.Type("click Play", "frames 30", "key Return", "frames 300");
                float before = Pilots_View().eulerAngles.y;
                Game.Type("hold RightHand.TriggerButton", "release Head.UserPresence", "frames 60");
                // Exact equality: without the headset the trigger must not turn the view at all.
                Assert.Equal(before, Pilots_View().eulerAngles.y);
                Assert.DoesNotContain("Resume:", Game.Screen());
                Assert.False(pelsara_OculusPlatformInterface.initialized);
                // No platform check ran, so nothing asked the engine to quit.
                Assert.False(Engine.quitRequested);
            });
        }

        [Fact]
        public void On_the_oculus_platform_start_up_signs_in_and_the_refused_entitlement_quits_the_game()
        {
            // The Oculus start-up reports the refused entitlement on Console, so standard output
            // is captured into a StringWriter and restored even if start-up throws.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            // The play action is empty because the sign-in and entitlement check run during
            // Game.Start itself.
            try { Start_With(false, platformType.Oculus, () => { }); }
            finally { Console.SetOut(console); }

            Assert.True(pelsara_OculusPlatformInterface.initialized);
            Assert.Equal(pelsara_OculusPlatformInterface.STATUS_CRITICAL_FAILURE, pelsara_OculusPlatformInterface.statusCode);
            Assert.Contains("the user is not entitled to this application", log.ToString());
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void On_PS5_the_dualsense_pad_drives_the_menus_and_the_button_icons_are_the_PS5_ones()
        {
            Start_With(false, platformType.Playstation5, () =>
            {
                // A dpad vertical of -1 moves one row down the play menu to Rings, and 0 releases
                // it.
                Game.Type("click Play", "frames 30", "axis 0_dpad_vertical -1", "frames 2", "axis 0_dpad_vertical 0", "frames 2");
                Assert.Contains("Mode: Mode: Rings", Game.Screen());
                // Button 0 on the first joystick confirms and loads the first map.
                Game.Type("key Joystick1Button0", "frames 300");
                Assert.True(SceneManager.GetSceneByBuildIndex(Host.Scenes.FirstMap).isLoaded);

                // the plane selection shows the PS5 pad's buttons
                Assert.True(pelsara_PlaneSelectionUI.instance.buttonPS5.enabled && !pelsara_PlaneSelectionUI.instance.buttonPC.enabled);
            });
        }
    }
}
