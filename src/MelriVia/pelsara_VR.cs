using UnityEngine;
using UnityEngine.XR;

namespace MelriVia
{
    // A list of vr device names.
    // This was added to support PSVR for MKFP.
    public class VRDeviceNames
    {
        public const string None = "None";
        public const string Unknown = "Unknown";
        public const string Oculus = "Oculus";
        public const string PlayStationVR = "PlayStationVR";
    }

    public class pelsara_VR
    {
        // Events for when the VR device has changed/hardware change stuff.
        // This is for stuff that needs to know what device is being used so they can alter bindings or other things.
        public delegate void CB_VR_Event();
        /// <summary>
        /// This stays null until something subscribes, so it must be null-checked before it is
        /// invoked.
        /// </summary>
        public static pelsara_VR.CB_VR_Event cb_DeviceTypeChanged = null;

        /// <summary>
        /// Right-handed is the default until this is changed.
        /// </summary>
        public static bool vrRightHandIsDominantHand = true;
        public static bool vrGrippingWithNonDominantHand = false;

        // The controller class.
        // This class is setup so that the Primary hand controller accessed by pelsara_Manager_VR.controller.
        // This is how I decided to do auto-switched handedness.
        public class vr_controller
        {
            // Is this the dominant hand?
            public bool isDominantHand;

            // Input values table for values beyond On/Off. These hold synchonization with their Touch/Click state counterparts.
            // Be careful when using the trigger and object held states. These are not as reliable as they should be. One means
            // touching or near to triggering, the other means triggered.
            public float triggerVal;
            public float gripVal;
            public Vector2 stickVal;

            // Primary Button (On Oculus Touches, this is A on the right hand and X on the left hand)
            public pelsara_ButtonState primaryButton;
            // Secondary Button (On Oculus Touches, this is B on the right hand and Y on the left hand)
            public pelsara_ButtonState secondaryButton;
            // Analog stick with click functionality.
            public pelsara_StickState analogStick;
            // Menu Button (On Oculus Touches, this is...erm...the menu button.)
            public pelsara_ButtonState menuButton;
            // Trigger Button on the back of the controller with analog.
            public pelsara_TouchButtonState triggerButton;
            // Grip button on the side of the controller.
            public pelsara_ButtonState gripButton;

            public vr_controller(bool isDominant)
            {
                isDominantHand = isDominant;

                primaryButton = new pelsara_ButtonState();
                secondaryButton = new pelsara_ButtonState();
                triggerButton = new pelsara_TouchButtonState();
                gripButton = new pelsara_ButtonState();
                analogStick = new pelsara_StickState();
                menuButton = new pelsara_ButtonState();

                Reset_Controller_Data();
                // Reset_Controller_Data sets isDominantHand to false, so the flag has to be
                // assigned again after it. Without this line every controller would start out
                // non-dominant.
                isDominantHand = isDominant;
            }

            /// <summary>
            /// Set the input values here after polling. This function runs all the assocated function calls.
            /// </summary>
            public void Set_Input_Values(bool primary, bool secondary, bool grip, bool menu, bool stick, bool trigger)
            {
                // Every button gets Frame_Start before any of them is given its new state and
                // updated.
                primaryButton.Frame_Start();
                secondaryButton.Frame_Start();
                triggerButton.Frame_Start();
                gripButton.Frame_Start();
                analogStick.Frame_Start();
                menuButton.Frame_Start();

                primaryButton.SetButtonDownState(primary);
                primaryButton.Update();

                secondaryButton.SetButtonDownState(secondary);
                secondaryButton.Update();

                // Oculus specific.
                // New code to make having a single trigger button for both sides
                // as well as a click-able trigger button in one button.
                triggerButton.SetButtonDownState(trigger);
                // The touch state is always fed false, so only the click state from the trigger
                // drives this button.
                triggerButton.SetButtonTouchState(false);
                triggerButton.Update();

                gripButton.SetButtonDownState(grip);
                gripButton.Update();

                // Oculus Specific.
                // New code to make this a single click button.
                analogStick.SetButtonDownState(stick);
                // The stick's touch state is always false as well, so it acts as a plain click
                // button.
                analogStick.SetButtonTouchState(false);
                analogStick.Update();

                menuButton.SetButtonDownState(menu);
                menuButton.Update();
            }

            public void Reset_Controller_Data()
            {
                // Clearing dominance here means any caller that resets a live controller must set
                // isDominantHand again afterwards.
                isDominantHand = false;

                // The analog values go back to zero. Set_Input_Values never writes them, so they
                // only change when assigned directly.
                triggerVal = 0;
                gripVal = 0;

                stickVal.x = 0;
                stickVal.y = 0;
            }
        }
    }
}
