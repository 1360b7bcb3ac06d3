/*
 * Converts Quest VR input into the shared global input flags once per frame. Update first clears
 * every flag, then sets steering values from the rudder script scaled by the global sensitivities.
 * It then sets select, Y and trigger states from the primary and secondary VR controllers before
 * Process_Actuators runs. LateUpdate is overridden with an empty body.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelriVia;

public class pelsara_Controller_Quest : pelsara_Controller
{
    protected override void Update()
    {
        // Every flag is cleared at the start of each frame, so a value holds only if something
        // below sets it again this frame.
        pelsara_GlobalVariables.controllerStickLeftValueX = 0f;
        pelsara_GlobalVariables.controllerStickLeftValueY = 0f;
        pelsara_GlobalVariables.controllerStickRightValueX = 0f;
        pelsara_GlobalVariables.controllerStickRightValueY = 0f;

        pelsara_GlobalVariables.controllerTriggerLeft = false;
        pelsara_GlobalVariables.controllerTriggerRight = false;

        pelsara_GlobalVariables.controllerDPadDownPressed = false;
        pelsara_GlobalVariables.controllerDPadUpPressed = false;
        pelsara_GlobalVariables.controllerDPadRightPressed = false;
        pelsara_GlobalVariables.controllerDPadLeftPressed = false;

        pelsara_GlobalVariables.controllerUiElementDownPressed = false;
        pelsara_GlobalVariables.controllerUiElementUpPressed = false;
        pelsara_GlobalVariables.controllerUiElementRightPressed = false;
        pelsara_GlobalVariables.controllerUiElementLeftPressed = false;

        pelsara_GlobalVariables.controllerButtonAPressed = false;
        pelsara_GlobalVariables.controllerButtonBPressed = false;
        pelsara_GlobalVariables.controllerButtonXPressed = false;
        pelsara_GlobalVariables.controllerButtonYPressed = false;

        pelsara_GlobalVariables.controllerButtonA = false;
        pelsara_GlobalVariables.controllerButtonB = false;
        pelsara_GlobalVariables.controllerButtonX = false;
        pelsara_GlobalVariables.controllerButtonY = false;

        pelsara_GlobalVariables.controllerMenuPressed = false;
        pelsara_GlobalVariables.controllerTriggerLeftPressed = false;
        pelsara_GlobalVariables.controllerTriggerRightPressed = false;
        pelsara_GlobalVariables.controllerStickButtonRightPressed = false;
        pelsara_GlobalVariables.touchPadPressed = false;

        pelsara_GlobalVariables.controllerButtonLeftShoulder = false;
        pelsara_GlobalVariables.controllerButtonRightShoulder = false;
        pelsara_GlobalVariables.controllerButtonLeftShoulderHeld = false;
        pelsara_GlobalVariables.controllerButtonRightShoulderHeld = false;

        pelsara_GlobalVariables.inputVRSelectPressed = false;
        pelsara_GlobalVariables.inputVRSelectAlternatePressed = false;
        pelsara_GlobalVariables.inputVRBackPressed = false;
        pelsara_GlobalVariables.inputUITriggerHeld = false;

        // Input is always attributed to player 0.
        pelsara_GlobalVariables.controllingPlayerIndex = 0;
        pelsara_GlobalVariables.lastPlayerToProvideInput = 0;


        // The rudder's rotation drives the left stick's X axis for turning, and its x and y drive
        // the right stick for movement, each scaled by its sensitivity.
        pelsara_GlobalVariables.controllerStickLeftValueX += rudderScript.rotation * pelsara_GlobalVariables.rudderTurnSensitivity;
        pelsara_GlobalVariables.controllerStickRightValueY += rudderScript.y * pelsara_GlobalVariables.rudderMovementSensitivity;
        pelsara_GlobalVariables.controllerStickRightValueX += rudderScript.x * pelsara_GlobalVariables.rudderMovementSensitivity;

        // A trigger press on either controller this frame counts as a VR select.
        if (pelsara_Manager_VR.instance.controllerPrimary.triggerButton.wasButtonPressed || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.wasButtonPressed ||
            pelsara_GlobalVariables.controllerTriggerLeftPressed || pelsara_GlobalVariables.controllerTriggerRightPressed)
        { 
            pelsara_GlobalVariables.inputVRSelectPressed = true; 
        }
        // The Y button maps to the primary controller's secondary button.
        pelsara_GlobalVariables.controllerButtonYPressed = pelsara_Manager_VR.instance.controllerPrimary.secondaryButton.wasButtonPressed;

        // The left trigger is read from the secondary controller and the right trigger from the
        // primary controller, as held states rather than presses.
        pelsara_GlobalVariables.controllerTriggerLeft = pelsara_GlobalVariables.controllerTriggerLeft || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.isButtonDown;
        pelsara_GlobalVariables.controllerTriggerRight = pelsara_GlobalVariables.controllerTriggerRight || pelsara_Manager_VR.instance.controllerPrimary.triggerButton.isButtonDown;
        // The laser pointer selects while either trigger is held.
        pelsara_VR_Laser_Pointer.laserPointerSelecting = pelsara_GlobalVariables.controllerTriggerLeft || pelsara_GlobalVariables.controllerTriggerRight || pelsara_GlobalVariables.inputUITriggerHeld || pelsara_GlobalVariables.controllerButtonAPressed;

        Process_Actuators();
        // These are saved after Process_Actuators, so during that call the last stick-button
        // fields still hold the previous frame's values.
        lastStickButtonPressLeft = pelsara_GlobalVariables.controllerStickButtonLeft;
        lastStickButtonPressRight = pelsara_GlobalVariables.controllerStickButtonRight;
    }
    /// <summary>
    /// The empty override stops the base controller's LateUpdate from running for this controller.
    /// </summary>
    protected override void LateUpdate() {

    }
}
