/*
 * Each call of Process_Input copies one frame of both VR controllers into the public flags above,
 * for other code to read. Unlike the base class, it does not call SendMessageUpwards, so nothing
 * is forwarded. Flags read from wasButtonPressed or wasButtonReleased follow a press or release.
 * rightHandItemAction1, playerRun and uiShowScoreboard follow isButtonDown, which stays true while
 * the button is held.
 */
using MelriVia;

// Reads the VR controllers into the player's action flags while the player is alive
public class pelsara_Actuator_VR_Device : pelsara_Actuator
{
    [System.NonSerialized] public bool rightHandNextItem, leftHandNextItem;
    [System.NonSerialized] public bool rightHandDropItem, leftHandDropItem;
    [System.NonSerialized] public bool rightHandItemAction1, rightHandItemAction2;
    [System.NonSerialized] public bool playerClassAction1, playerRequestAction1;
    [System.NonSerialized] public bool playerCrouch, playerJump, playerMelee, playerRun;
    [System.NonSerialized] public bool uiShowScoreboard, uiToggleHUD;

    public override void Process_Input()
    {
        if (pelsara_Manager_VR.instance == null)
            return;

        pelsara_VR.vr_controller right = pelsara_Manager_VR.instance.controllerRightHand;
        pelsara_VR.vr_controller left = pelsara_Manager_VR.instance.controllerLeftHand;
        // Both hands are needed: if the manager or either controller is missing, every flag keeps
        // its value from the last full read.
        if (right == null || left == null)
            return;

        rightHandNextItem = right.secondaryButton.wasButtonPressed;
        leftHandNextItem = left.secondaryButton.wasButtonPressed;
        // The right grip drives two flags: pressing it sets playerMelee and letting go sets
        // rightHandDropItem, so one squeeze sets them on different calls.
        rightHandDropItem = right.gripButton.wasButtonReleased;
        leftHandDropItem = left.gripButton.wasButtonReleased;
        rightHandItemAction1 = right.triggerButton.isButtonDown;
        rightHandItemAction2 = right.primaryButton.wasButtonPressed;
        playerClassAction1 = left.primaryButton.wasButtonPressed;
        playerRequestAction1 = left.triggerButton.wasButtonPressed;
        playerJump = right.analogStick.wasButtonPressed;
        playerRun = left.analogStick.isButtonDown;
        // Crouch has no button: it holds while the left stick is pushed down past -0.7, so a y of
        // -0.8 crouches and -0.5 does not.
        playerCrouch = left.stickVal.y < -0.7f;
        playerMelee = right.gripButton.wasButtonPressed;
        uiShowScoreboard = left.menuButton.isButtonDown;
        uiToggleHUD = right.menuButton.wasButtonPressed;
    }
}
