/*
 * Polls four PS5 controller slots each frame, turns thumbstick tilts into one-shot directional
 * presses, chooses the controlling player, and copies that player's buttons, sticks and triggers
 * into shared pelsara_GlobalVariables fields, merged with the matching externalDeviceData entry.
 * Update first scans slots 3 down to 0 to refresh per-slot stick state and
 * lastPlayerToProvideInput, then settles controllingPlayerIndex, then reads only that slot for the
 * global button and axis values. Rudder and external-device values are added onto the stick axes
 * and Process_Actuators runs. Finally every externalDeviceData entry is reset, so external flags
 * are cleared after each Update has read them.
 */
using UnityEngine;

namespace MelriVia
{
    /// <summary>
    /// PS5 Controller, reads the player Input and adjusts the Player controlling the game
    /// as well as last player who provided input (used for offline mode)
    /// </summary>
    public class pelsara_Controller_PS5 : pelsara_Controller
    {

        /// <summary>
        /// Reused as scratch: it holds each slot's controller during the scan, then the controlling
        /// player's controller for the rest of Update.
        /// </summary>
        private pelsara_PS5.Controller_Info currentController;
        /// <summary>
        /// Follows the same pattern as currentController: per slot during the scan, then the
        /// controlling slot's entry.
        /// </summary>
        public external_device currentExternalDeviceData;

        protected override void Start()
        {
            Init_Controllers();
        }

        protected override void Update()
        {


           // Fixed slot count; indexes 0 to 3 address the per-slot global arrays and
           // externalDeviceData.
           int controllerCount = 4;

            // An index of 4 or more from an earlier frame is marked invalid here, so the selection
            // after the scan picks a new controlling player.
            if (pelsara_GlobalVariables.controllingPlayerIndex >= controllerCount)
            {
                pelsara_GlobalVariables.controllingPlayerIndex = -1;
            }

            // Cleared every frame, so it only ever names a slot that produced input during this
            // Update.
            pelsara_GlobalVariables.lastPlayerToProvideInput = -1;
            Reset_Global_Controller_Variables();

            // Scanning from the highest slot down means lower slots overwrite
            // lastPlayerToProvideInput later, so if slots 1 and 3 both give input in the same
            // frame the result is 1.
            int x = controllerCount-1;


            for (; x > -1; x--)
            {
                currentController = pelsara_PS5.instancePS5.Get_Controller_At_Slot(x);
                currentExternalDeviceData = externalDeviceData[x];
                // Stick presses are single-frame edges, cleared here before the code below may set
                // them again.
                pelsara_GlobalVariables.stickDownPressed[x] = false;
                pelsara_GlobalVariables.stickUpPressed[x] = false;
                pelsara_GlobalVariables.stickLeftPressed[x] = false;
                pelsara_GlobalVariables.stickRightPressed[x] = false;
                // Navigation starts true on any dpad press from the controller or the external
                // device, but only when a controller occupies the slot; stick edges below may also
                // set it.
                pelsara_GlobalVariables.DPadNavigation[x] = currentController != null &&
                    (currentController.dpadDown.wasPressed ||
                        currentController.dpadUp.wasPressed ||
                        currentController.dpadLeft.wasPressed ||
                        currentController.dpadRight.wasPressed ||
                        currentExternalDeviceData.dpadUpPressed ||
                        currentExternalDeviceData.dpadDownPressed ||
                        currentExternalDeviceData.dpadLeftPressed ||
                        currentExternalDeviceData.dpadRightPressed);
               
                pelsara_GlobalVariables.gameButtonPress[x] = 0;

                // Empty slots keep their previous stickDPadX and stickDPadY values and never count
                // as input.
                if (currentController != null)
                {
                    // Either stick past 0.5 counts as right, and right is tested before left, so a
                    // left stick at 0.7 with the right stick at -0.7 registers as right.
                    if (currentController.ThumbSticksLeftX > .5f || currentController.ThumbSticksRightX > .5f)
                    {
                        // stickDPadX remembers last frame's direction, so a held stick fires only
                        // once: 0.7 after 0 fires and stores 1, and a following 0.8 finds 1 and
                        // fires nothing until the stick returns inside ±0.5.
                        if (pelsara_GlobalVariables.stickDPadX[x] != 1)
                        {
                            pelsara_GlobalVariables.stickRightPressed[x] = true;
                            pelsara_GlobalVariables.DPadNavigation[x] = true;
                        }

                        pelsara_GlobalVariables.stickDPadX[x] = 1;
                    }
                    else if (currentController.ThumbSticksLeftX < -.5f || currentController.ThumbSticksRightX < -.5f)
                    {
                        if (pelsara_GlobalVariables.stickDPadX[x] != -1)
                        {
                            pelsara_GlobalVariables.stickLeftPressed[x] = true;
                            pelsara_GlobalVariables.DPadNavigation[x] = true;
                        }

                        pelsara_GlobalVariables.stickDPadX[x] = -1;
                    }
                    else
                    {
                        // Returning inside the dead zone re-arms both horizontal edges.
                        pelsara_GlobalVariables.stickDPadX[x] = 0;
                    }

                    // The vertical axis uses the same edge logic, with positive Y meaning up.
                    if (currentController.ThumbSticksLeftY > .5f || currentController.ThumbSticksRightY > .5f)
                    {
                        if (pelsara_GlobalVariables.stickDPadY[x] != 1)
                        {
                            pelsara_GlobalVariables.stickUpPressed[x] = true;
                            pelsara_GlobalVariables.DPadNavigation[x] = true;
                        }
                        pelsara_GlobalVariables.stickDPadY[x] = 1;
                    }
                    else if (currentController.ThumbSticksLeftY < -.5f || currentController.ThumbSticksRightY < -.5f)
                    {
                        if (pelsara_GlobalVariables.stickDPadY[x] != -1)
                        {
                            pelsara_GlobalVariables.stickDownPressed[x] = true;
                            pelsara_GlobalVariables.DPadNavigation[x] = true;
                        }
                        pelsara_GlobalVariables.stickDPadY[x] = -1;
                    }
                    else
                    {
                        pelsara_GlobalVariables.stickDPadY[x] = 0;
                    }
                    
                   

                    

                    // Any listed edge press, or a stick held off centre, claims this slot; the
                    // stick test uses the held state, so a held stick claims input every frame.
                    // Touchpad and stick-button presses do not count. Without input, the value
                    // from a higher slot is kept.
                    pelsara_GlobalVariables.lastPlayerToProvideInput = currentController.buttonX.wasPressed || currentController.buttonO.wasPressed || currentController.buttonSquare.wasPressed ||
                         currentController.buttonTriangle.wasPressed ||
                        currentController.dpadUp.wasPressed || currentController.dpadDown.wasPressed ||
                        currentController.dpadLeft.wasPressed || currentController.dpadRight.wasPressed ||
                        pelsara_GlobalVariables.stickDPadX[x] != 0 || pelsara_GlobalVariables.stickDPadY[x] != 0 ||
                        currentController.triggerLeft.wasPressed || currentController.triggerRight.wasPressed ||
                        currentController.buttonMenu.wasPressed || currentController.buttonShoulderLeft.wasPressed ||
                        currentController.buttonShoulderRight.wasPressed
                        ? x : pelsara_GlobalVariables.lastPlayerToProvideInput;


                }

            }
            // With no valid controlling player, the slot that gave input this frame takes control,
            // or slot 0 if nobody pressed anything.
            if (pelsara_GlobalVariables.controllingPlayerIndex < 0 || pelsara_GlobalVariables.controllingPlayerIndex >= controllerCount)
            {
                pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)(pelsara_GlobalVariables.lastPlayerToProvideInput > -1 ? pelsara_GlobalVariables.lastPlayerToProvideInput : 0);
            }
            else
            {
                // While the main menu is active, any slot that gives input takes control;
                // elsewhere the controlling player stays fixed.
                if (pelsara_UI.instance.mainMenuActive && pelsara_GlobalVariables.lastPlayerToProvideInput > -1)
                {
                    pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)pelsara_GlobalVariables.lastPlayerToProvideInput;
                }
            }


            
            // From here on only the controlling slot is read.
            currentController = pelsara_PS5.instancePS5.Get_Controller_At_Slot(pelsara_GlobalVariables.controllingPlayerIndex);
            currentExternalDeviceData = externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex];

            // wasPressed values are single-frame edges, each ORed with the matching external
            // device flag.
            pelsara_GlobalVariables.controllerDPadUpPressed = currentController.dpadUp.wasPressed || currentExternalDeviceData.dpadUpPressed;
            pelsara_GlobalVariables.controllerDPadDownPressed = currentController.dpadDown.wasPressed || currentExternalDeviceData.dpadDownPressed;
            pelsara_GlobalVariables.controllerDPadLeftPressed = currentController.dpadLeft.wasPressed || currentExternalDeviceData.dpadLeftPressed;
            pelsara_GlobalVariables.controllerDPadRightPressed = currentController.dpadRight.wasPressed || currentExternalDeviceData.dpadRightPressed;
            // UI directions join dpad presses with the stick edges from the scan, so a held stick
            // moves a UI selection once, not every frame.
            pelsara_GlobalVariables.controllerUiElementUpPressed = pelsara_GlobalVariables.controllerDPadUpPressed | pelsara_GlobalVariables.stickUpPressed[pelsara_GlobalVariables.controllingPlayerIndex];
            pelsara_GlobalVariables.controllerUiElementDownPressed = pelsara_GlobalVariables.controllerDPadDownPressed | pelsara_GlobalVariables.stickDownPressed[pelsara_GlobalVariables.controllingPlayerIndex];
            pelsara_GlobalVariables.controllerUiElementLeftPressed = pelsara_GlobalVariables.controllerDPadLeftPressed | pelsara_GlobalVariables.stickLeftPressed[pelsara_GlobalVariables.controllingPlayerIndex];
            pelsara_GlobalVariables.controllerUiElementRightPressed = pelsara_GlobalVariables.controllerDPadRightPressed | pelsara_GlobalVariables.stickRightPressed[pelsara_GlobalVariables.controllingPlayerIndex];
            // Face buttons map by position: cross to A, circle to B, square to X, triangle to Y.
            pelsara_GlobalVariables.controllerButtonAPressed = currentController.buttonX.wasPressed || currentExternalDeviceData.buttonXPressed;
            pelsara_GlobalVariables.controllerButtonBPressed = currentController.buttonO.wasPressed || currentExternalDeviceData.buttonOPressed;
            pelsara_GlobalVariables.controllerButtonXPressed = currentController.buttonSquare.wasPressed || currentExternalDeviceData.buttonSquarePressed;
            pelsara_GlobalVariables.controllerButtonYPressed = currentController.buttonTriangle.wasPressed || currentExternalDeviceData.buttonTrianglePressed;
            pelsara_GlobalVariables.controllerMenuPressed = currentController.buttonMenu.wasPressed || currentExternalDeviceData.buttonMenuPressed;
            // Touchpad state comes from the controller alone.
            pelsara_GlobalVariables.touchPadHeld = currentController.buttonTouchPad.isDown;
            pelsara_GlobalVariables.touchPadPressed = currentController.buttonTouchPad.wasPressed;
            // Held face-button states ignore external device data.
            pelsara_GlobalVariables.controllerButtonA = currentController.buttonX.isDown;
            pelsara_GlobalVariables.controllerButtonB = currentController.buttonO.isDown; ;
            pelsara_GlobalVariables.controllerButtonX = currentController.buttonSquare.isDown; ;
            pelsara_GlobalVariables.controllerButtonY = currentController.buttonTriangle.isDown;
            pelsara_GlobalVariables.controllerStickLeftValueX = currentController.ThumbSticksLeftX;
            pelsara_GlobalVariables.controllerStickLeftValueY = currentController.ThumbSticksLeftY;
            pelsara_GlobalVariables.controllerStickRightValueX = currentController.ThumbSticksRightX;
            pelsara_GlobalVariables.controllerStickRightValueY = currentController.ThumbSticksRightY;
            
            // Rudder input is added on top of the sticks: rotation steers left stick X, while x
            // and y move the right stick.
            pelsara_GlobalVariables.controllerStickLeftValueX += rudderScript.rotation * pelsara_GlobalVariables.rudderTurnSensitivity;
            pelsara_GlobalVariables.controllerStickRightValueY += rudderScript.y * pelsara_GlobalVariables.rudderMovementSensitivity;
            pelsara_GlobalVariables.controllerStickRightValueX += rudderScript.x * pelsara_GlobalVariables.rudderMovementSensitivity;
            // Each combined axis is clamped to -1..1; for example 0.8 plus a rudder contribution
            // of 0.5 gives 1.3, which is stored as 1.
            pelsara_GlobalVariables.controllerStickLeftValueX = pelsara_GlobalVariables.controllerStickLeftValueX > 1 ? 1 : pelsara_GlobalVariables.controllerStickLeftValueX < -1 ? -1 : pelsara_GlobalVariables.controllerStickLeftValueX;
            pelsara_GlobalVariables.controllerStickRightValueY = pelsara_GlobalVariables.controllerStickRightValueY > 1 ? 1 : pelsara_GlobalVariables.controllerStickRightValueY < -1 ? -1 : pelsara_GlobalVariables.controllerStickRightValueY;
            pelsara_GlobalVariables.controllerStickRightValueX = pelsara_GlobalVariables.controllerStickRightValueX > 1 ? 1 : pelsara_GlobalVariables.controllerStickRightValueX < -1 ? -1 : pelsara_GlobalVariables.controllerStickRightValueX;
            // Triggers, stick buttons and shoulders follow the same split, wasPressed for edges
            // and isDown for held, ORed with the external device where it supplies a value.
            pelsara_GlobalVariables.controllerTriggerLeftPressed = currentController.triggerLeft.wasPressed || currentExternalDeviceData.L2Pressed;
            pelsara_GlobalVariables.controllerTriggerRightPressed = currentController.triggerRight.wasPressed || currentExternalDeviceData.R2Pressed;
            pelsara_GlobalVariables.controllerTriggerLeft = currentController.triggerLeft.isDown || currentExternalDeviceData.L2;
            pelsara_GlobalVariables.controllerTriggerRight = currentController.triggerRight.isDown || currentExternalDeviceData.R2;
            pelsara_GlobalVariables.controllerStickButtonLeft = currentController.buttonStickLeft.isDown || currentExternalDeviceData.L3;
            pelsara_GlobalVariables.controllerStickButtonRight = currentController.buttonStickRight.isDown || currentExternalDeviceData.R3;
            pelsara_GlobalVariables.controllerStickButtonLeftPressed = currentController.buttonStickLeft.wasPressed;
            pelsara_GlobalVariables.controllerStickButtonRightPressed = currentController.buttonStickRight.wasPressed;
            // These shoulder fields are edges; the Held variants below carry the continuous state.
            pelsara_GlobalVariables.controllerButtonLeftShoulder = currentController.buttonShoulderLeft.wasPressed || currentExternalDeviceData.L1Pressed;
            pelsara_GlobalVariables.controllerButtonRightShoulder = currentController.buttonShoulderRight.wasPressed || currentExternalDeviceData.R1Pressed;
            pelsara_GlobalVariables.controllerButtonLeftShoulderHeld = currentController.buttonShoulderLeft.isDown || currentExternalDeviceData.L1;
            pelsara_GlobalVariables.controllerButtonRightShoulderHeld = currentController.buttonShoulderRight.isDown || currentExternalDeviceData.R1;
            // External stick data is added after the clamp above, so these totals are not bounded
            // to -1..1 by this method; throttle is written only when stick data is present and
            // otherwise keeps its last value.
            if (currentExternalDeviceData.haveStickData == true)
            {
                pelsara_GlobalVariables.controllerStickRightValueX += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].stickX;
                pelsara_GlobalVariables.controllerStickRightValueY += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].stickY;
                pelsara_GlobalVariables.throttle = externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].throttle;
                pelsara_GlobalVariables.controllerStickLeftValueX += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].steering;

            }

            // Runs after every global for this frame has been set.
            Process_Actuators();

            // Every slot is cleared, not just the controlling one, so no slot's flags carry into
            // the next frame.
            for (x = 0; x < controllerCount; x++)
            {
                externalDeviceData[x].Reset_Data();
            }

        }

        protected override void LateUpdate()
        {


        }

        /// <summary>
        /// The rumble overrides have empty bodies, so calls through this class produce no
        /// vibration.
        /// </summary>
        public override void Controller_Rumble(sbyte controllerID, byte motorID, float value, float time)
        {
            
        }
        public override void Controller_Rumble_Impulse(sbyte controllerID, bool isPrimaryHand, bool isSecondaryHand, float large, float small, float duration)
        {
            
        }
        public override void Controller_Rumble_Stop(sbyte controllerID)
        {
            
        }
        public override void Process_Impulse(sbyte controllerID)
        {
            
        }


    }
}
