/*
 * Maps VR controller buttons to shared UI input flags. Either trigger, or the primary controller's
 * primary button, selects; the secondary controller's primary button is back, and the primary
 * controller's secondary button is alternate select.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_UI_Panel_Input_VR : MonoBehaviour
	{
        // Update is called once per frame
        void Update()
        {
            if (pelsara_Manager_VR.instance.controllerPrimary.triggerButton.wasButtonPressed || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.wasButtonPressed || pelsara_Manager_VR.instance.controllerPrimary.primaryButton.wasButtonPressed)
            {
                if (pelsara_Manager_VR.headsetPresent)
                {
                    pelsara_GlobalVariables.inputVRSelectPressed = true;
                }
            }

            // Back acts on release, while select acts on press.
            if (pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonReleased && pelsara_Manager_VR.headsetPresent)
            {
                pelsara_GlobalVariables.inputVRBackPressed = true;
            }

            if (pelsara_Manager_VR.instance.controllerPrimary.secondaryButton.wasButtonPressed && pelsara_Manager_VR.headsetPresent)
            {
                pelsara_GlobalVariables.inputVRSelectAlternatePressed = true;
            }

            // Cleared in any frame with no headset or no trigger held; the other flags are only
            // ever set here, never cleared.
            pelsara_GlobalVariables.inputUITriggerHeld = (pelsara_Manager_VR.instance.controllerPrimary.triggerButton.IsBeingHeld() || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.IsBeingHeld()) && pelsara_Manager_VR.headsetPresent;
        }
    }
}
