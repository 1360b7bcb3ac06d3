/*
 * Maps the controlling player's two motion controllers to UI input: a trigger press on either sets
 * select, and the held flag follows either trigger button every frame.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_UI_Panel_Input_VR_PS4 : MonoBehaviour
	{
        // Update is called once per frame
        void Update()
        {
            // Indexes both arrays by controllingPlayerIndex without a check, so the index must be
            // valid.
            if (pelsara_PS4.instance. moveControllersPrimary[pelsara_GlobalVariables.controllingPlayerIndex].triggerPressed || 
                pelsara_PS4.instance. moveControllersSecondary[pelsara_GlobalVariables.controllingPlayerIndex].triggerPressed)
            {
                pelsara_GlobalVariables.inputVRSelectPressed = true;
            }
           
            pelsara_GlobalVariables.inputUITriggerHeld = pelsara_PS4.instance.moveControllersPrimary[pelsara_GlobalVariables.controllingPlayerIndex].buttonTrigger || pelsara_PS4.instance.moveControllersSecondary[pelsara_GlobalVariables.controllingPlayerIndex].buttonTrigger;
        }

    }
}
