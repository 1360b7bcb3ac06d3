/*
 * Turns arrow-key releases into UI navigation flags in pelsara_GlobalVariables and marks the
 * controlling player as using directional navigation.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_UI_Panel_Input_KB : MonoBehaviour
	{
        // Update is called once per frame
        void Update()
        {
            // A value below 0 means no player is in control; the index also goes into
            // DPadNavigation, so it must lie within that array.
            if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
            {
                // GetKeyUp is true only in the frame of release, so holding a key gives one step,
                // and several arrows released in one frame set several flags.
                if (Input.GetKeyUp(KeyCode.RightArrow))
                {
                    pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = true;
                    pelsara_GlobalVariables.controllerUiElementRightPressed = true;
                }
                if (Input.GetKeyUp(KeyCode.LeftArrow))
                {
                    pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = true;
                    pelsara_GlobalVariables.controllerUiElementLeftPressed = true;
                }
                if (Input.GetKeyUp(KeyCode.UpArrow))
                {
                    pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = true;
                    pelsara_GlobalVariables.controllerUiElementUpPressed = true;
                }
                if (Input.GetKeyUp(KeyCode.DownArrow))
                {
                    pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = true;
                    pelsara_GlobalVariables.controllerUiElementDownPressed = true;
                }
            }
        }

    }
}
