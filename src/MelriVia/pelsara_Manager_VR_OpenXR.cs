/*
 * Fills the shared controller objects from Input System actions instead of polling XR devices
 * directly. Start runs the base XR startup, enables every assigned action and attaches started and
 * canceled handlers that set or clear one cached bool per button or raise the user-presence event.
 * Each Update copies the cached button states and the live axis readings into the left and right
 * controllers, turns a held secondary-hand menu button into a recenter request and carries it out,
 * replacing the base polling. The public menu-button methods drive the primary button through the
 * same cache, so their effect reaches the controllers on the next frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR.Management;

using UnityEngine.XR;
using UnityEngine.InputSystem;
using Oculus.Platform.Models;


using UnityEngine.InputSystem.LowLevel;
using System.Linq;

namespace MelriVia
{
    public class pelsara_Manager_VR_OpenXR : pelsara_Manager_VR
    {
        // Right hand states.

        private bool primaryButtonRightHand = false;
        private bool secondaryButtonRightHand = false;
        private bool menuButtonRightHand = false;
        private bool stickButtonRightHand = false;
        private bool gripButtonRightHand = false;
        private bool triggerButtonRightHand = false;

        // Left hand states.

        private bool primaryButtonLeftHand = false;
        private bool secondaryButtonLeftHand = false;
        private bool menuButtonLeftHand = false;
        private bool stickButtonLeftHand = false;
        private bool gripButtonLeftHand = false;
        private bool triggerButtonLeftHand = false;

        // Input Actions.

        // Right hand buttons.
        public InputActionReference rightHandPrimaryButton;
        /// <summary>
        /// Each reference must be assigned, because Start enables and subscribes every one without
        /// checks.
        /// </summary>
        public InputActionReference rightHandSecondaryButton;
        /// <summary>
        /// Used as a button: its press and release set and clear the stick-click flag, index 2.
        /// </summary>
        public InputActionReference rightHandAnalogStick;
        public InputActionReference rightHandMenuButton;
        public InputActionReference rightHandTriggerButton;
        public InputActionReference rightHandGripButton;

        // Right hand axis.
        public InputActionReference rightHandTriggerVal;
        /// <summary>
        /// The axis references get no callbacks; Update_Controllers reads them with ReadValue every
        /// frame.
        /// </summary>
        public InputActionReference rightHandGripVal;
        public InputActionReference rightHandStickVal;
        
        // Left hand buttons.
        public InputActionReference leftHandPrimaryButton;
        public InputActionReference leftHandSecondaryButton;
        public InputActionReference leftHandAnalogStick;
        public InputActionReference leftHandMenuButton;
        public InputActionReference leftHandTriggerButton;
        public InputActionReference leftHandGripButton;

        // Left hand axis.
        public InputActionReference leftHandTriggerVal;
        public InputActionReference leftHandGripVal;
        public InputActionReference leftHandStickVal;

        // Headset presence action.
        public InputActionReference hmdUserPresence;

        /// <summary>
        /// base.Start runs first so the XR loader and headset are set up before any action is
        /// enabled. The actions are then enabled and the handlers attached.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // Enable status of headset presence.
            hmdUserPresence.action.Enable();

            // Enable the various button and trigger controls.

            // Right hand buttons.
            rightHandPrimaryButton.action.Enable();
            // Every action is enabled before handlers are attached, so each has a phase to report
            // once the handlers are in place.
            rightHandSecondaryButton.action.Enable();
            rightHandAnalogStick.action.Enable();
            rightHandMenuButton.action.Enable();
            rightHandTriggerButton.action.Enable();
            rightHandGripButton.action.Enable();

            // Right hand axis.
            rightHandTriggerVal.action.Enable();
            rightHandGripVal.action.Enable();
            rightHandStickVal.action.Enable();

            // Left hand buttons.
            leftHandPrimaryButton.action.Enable();
            leftHandSecondaryButton.action.Enable();
            leftHandAnalogStick.action.Enable();
            leftHandMenuButton.action.Enable();
            leftHandTriggerButton.action.Enable();
            leftHandGripButton.action.Enable();

            // Left hand axis.
            leftHandTriggerVal.action.Enable();
            leftHandGripVal.action.Enable();
            leftHandStickVal.action.Enable();

            // Add action triggers.

            // Add user present action.
            hmdUserPresence.action.started += (ctx) =>
            {
                // The started phase of the presence action reports the user as present, and
                // canceled reports them as gone.
                User_Presence_Changed(true);
            };
            hmdUserPresence.action.canceled += (ctx) =>
            {
                User_Presence_Changed(false);
            };

            // Right hand buttons.
            rightHandPrimaryButton.action.started += (ctx) =>
            {
                // The index picks the flag: 0 primary, 1 secondary, 2 stick click, 3 menu, 4
                // trigger, 5 grip. Started sets the flag and canceled clears it.
                Button_Down_Right_Controller(0);
            };
            rightHandPrimaryButton.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(0);
            };

            rightHandSecondaryButton.action.started += (ctx) =>
            {
                Button_Down_Right_Controller(1);
            };
            rightHandSecondaryButton.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(1);
            };

            rightHandAnalogStick.action.started += (ctx) =>
            {
                Button_Down_Right_Controller(2);
            };
            rightHandAnalogStick.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(2);
            };

            rightHandMenuButton.action.started += (ctx) =>
            {
                Button_Down_Right_Controller(3);
            };
            rightHandMenuButton.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(3);
            };

            rightHandTriggerButton.action.started += (ctx) =>
            {
                Button_Down_Right_Controller(4);
            };
            rightHandTriggerButton.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(4);
            };

            rightHandGripButton.action.started += (ctx) =>
            {
                Button_Down_Right_Controller(5);
            };
            rightHandGripButton.action.canceled += (ctx) =>
            {
                Button_Released_Right_Controller(5);
            };


            // Left hand buttons.
            leftHandPrimaryButton.action.started += (ctx) =>
            {
                // The left hand uses the same index numbering as the right hand.
                Button_Down_Left_Controller(0);
            };
            leftHandPrimaryButton.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(0);
            };

            leftHandSecondaryButton.action.started += (ctx) =>
            {
                Button_Down_Left_Controller(1);
            };
            leftHandSecondaryButton.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(1);
            };

            leftHandAnalogStick.action.started += (ctx) =>
            {
                Button_Down_Left_Controller(2);
            };
            leftHandAnalogStick.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(2);
            };

            leftHandMenuButton.action.started += (ctx) =>
            {
                Button_Down_Left_Controller(3);
            };
            leftHandMenuButton.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(3);
            };

            leftHandTriggerButton.action.started += (ctx) =>
            {
                Button_Down_Left_Controller(4);
            };
            leftHandTriggerButton.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(4);
            };

            leftHandGripButton.action.started += (ctx) =>
            {
                Button_Down_Left_Controller(5);
            };
            leftHandGripButton.action.canceled += (ctx) =>
            {
                Button_Released_Left_Controller(5);
            };
        }

        /// <summary>
        /// Replaces the base Update entirely, so the base XR device polling does not run; the
        /// recenter step and the reset of recenterAllowed keep the base order.
        /// </summary>
        protected override void Update()
        {
            // Controllers are filled before the recenter check because Update_Controllers may
            // raise the request that Execute_Recenter then handles in this frame.
            Update_Controllers();

            if (needToRecenter)
            {
                Execute_Recenter();
            }

            // Reset after any recenter, so a block set through recenterAllowed lasts at most one
            // frame.
            recenterAllowed = true;
        }

        /// <summary>
        /// Button states come from the cached flags, which change only when a callback or
        /// forwarding method runs; axes are read live from their actions each frame.
        /// </summary>
        private void Update_Controllers()
        {
            // Right hand controller.
            controllerRightHand.Set_Input_Values(primaryButtonRightHand,
                secondaryButtonRightHand,
                gripButtonRightHand,
                menuButtonRightHand,
                stickButtonRightHand,
                triggerButtonRightHand);

            // Set axis values.
            controllerRightHand.triggerVal = rightHandTriggerVal.action.ReadValue<float>();
            // The stick is read as a Vector2, and the trigger and grip as floats.
            controllerRightHand.stickVal = rightHandStickVal.action.ReadValue<Vector2>();
            controllerRightHand.gripVal = rightHandGripVal.action.ReadValue<float>();

            // Left hand controller.
            controllerLeftHand.Set_Input_Values(primaryButtonLeftHand,
                secondaryButtonLeftHand,
                gripButtonLeftHand,
                menuButtonLeftHand,
                stickButtonLeftHand,
                triggerButtonLeftHand);

            // Set axis values.
            controllerLeftHand.triggerVal = leftHandTriggerVal.action.ReadValue<float>();
            controllerLeftHand.stickVal = leftHandStickVal.action.ReadValue<Vector2>();
            controllerLeftHand.gripVal = leftHandGripVal.action.ReadValue<float>();

            // Check for recenter event from non-dominant hand menu button.
            // The reason we're using the menu button on the non-dominant hand
            // is that it generally emulates the Options/Share button on the
            // DAC.
            if (controllerSecondary.menuButton.wasButtonHeld)
            {
                // Same rule as the base Update: a held secondary menu button sets ignoreButtonUp
                // and flags a recenter, which Update carries out right after this method returns.
                controllerSecondary.menuButton.ignoreButtonUp = true;
                Recenter_Headset();
            }
        }

        /// <summary>
        /// Indices outside 0 to 5 match no case and change nothing. The index order here (primary,
        /// secondary, stick, menu, trigger, grip) is not the Set_Input_Values argument order, so
        /// check both when adding a button.
        /// </summary>
        private void Button_Down_Right_Controller(int button)
        {
            switch (button)
            {
                // Primary.
                case 0:
                    primaryButtonRightHand = true;
                    break;

                // Secondary.
                case 1:
                    secondaryButtonRightHand = true;
                    break;

                // Analog stick.
                case 2:
                    stickButtonRightHand = true;
                    break;

                // Menu.
                case 3:
                    menuButtonRightHand = true;
                    break;

                // Trigger.
                case 4:
                    triggerButtonRightHand = true;
                    break;

                // Grip.
                case 5:
                    gripButtonRightHand = true;
                    break;
            }
        }

        /// <summary>
        /// Same numbering as the press method; called by the canceled handlers and the release
        /// forwarding method.
        /// </summary>
        private void Button_Released_Right_Controller(int button)
        {
            switch (button)
            {
                // Primary.
                case 0:
                    primaryButtonRightHand = false;
                    break;

                // Secondary.
                case 1:
                    secondaryButtonRightHand = false;
                    break;

                // Analog stick.
                case 2:
                    stickButtonRightHand = false;
                    break;

                // Menu.
                case 3:
                    menuButtonRightHand = false;
                    break;

                // Trigger.
                case 4:
                    triggerButtonRightHand = false;
                    break;

                // Grip.
                case 5:
                    gripButtonRightHand = false;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the right hand, but it writes the left-hand flags.
        /// </summary>
        private void Button_Down_Left_Controller(int button)
        {
            switch (button)
            {
                // Primary.
                case 0:
                    primaryButtonLeftHand = true;
                    break;

                // Secondary.
                case 1:
                    secondaryButtonLeftHand = true;
                    break;

                // Analog stick.
                case 2:
                    stickButtonLeftHand = true;
                    break;

                // Menu.
                case 3:
                    menuButtonLeftHand = true;
                    break;

                // Trigger.
                case 4:
                    triggerButtonLeftHand = true;
                    break;

                // Grip.
                case 5:
                    gripButtonLeftHand = true;
                    break;
            }
        }

        /// <summary>
        /// Clears the left-hand flag for the index, so the next Update_Controllers reports the
        /// button as up.
        /// </summary>
        private void Button_Released_Left_Controller(int button)
        {
            switch (button)
            {
                // Primary.
                case 0:
                    primaryButtonLeftHand = false;
                    break;

                // Secondary.
                case 1:
                    secondaryButtonLeftHand = false;
                    break;

                // Analog stick.
                case 2:
                    stickButtonLeftHand = false;
                    break;

                // Menu.
                case 3:
                    menuButtonLeftHand = false;
                    break;

                // Trigger.
                case 4:
                    triggerButtonLeftHand = false;
                    break;

                // Grip.
                case 5:
                    gripButtonLeftHand = false;
                    break;
            }
        }

        /// <summary>
        /// Raises the static event declared in the base class, and does nothing if no listener is
        /// attached.
        /// </summary>
        private void User_Presence_Changed(bool isPresent)
        {
            if (pelsara_Manager_VR.event_User_Is_Present_Changed != null)
                event_User_Is_Present_Changed(isPresent);
        }

        /// <summary>
        /// Lets a menu button press act as a left primary press; the flag is read by the next
        /// Update_Controllers and stays set until a release method runs or the action is canceled.
        /// </summary>
        public void Trigger_Primary_Button_From_Menu_Button_Press_Left_Controller()
        {
            Button_Down_Left_Controller(0);
        }

        /// <summary>
        /// Right-hand counterpart of the left-hand press forwarding.
        /// </summary>
        public void Trigger_Primary_Button_From_Menu_Button_Press_Right_Controller()
        {
            Button_Down_Right_Controller(0);
        }

        /// <summary>
        /// Clears the left primary flag, ending a press started either by the method above or by
        /// the action.
        /// </summary>
        public void Trigger_Primary_Button_From_Menu_Button_Release_Left_Controller()
        {
            Button_Released_Left_Controller(0);
        }

        /// <summary>
        /// Clears the right primary flag, the same way as the left-hand release method.
        /// </summary>
        public void Trigger_Primary_Button_From_Menu_Button_Release_Right_Controller()
        {
            Button_Released_Right_Controller(0);
        }
    }
}
