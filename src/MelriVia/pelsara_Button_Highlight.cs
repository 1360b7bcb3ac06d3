/*
 * Swaps two UI images when highlight state changes: it shows imageHighLight and hides the optional
 * imageToHide, and reverses both when the highlight ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Button_Highlight : MonoBehaviour
    {
        public Image imageHighLight, imageToHide;

        public void On_Highlighted()
        {
            // imageHighLight has no null check, so it must be assigned; imageToHide may be left
            // empty.
            imageHighLight.enabled=true;

            if (imageToHide != null)
            {
                imageToHide.enabled = false;
            }
        }
        public void On_No_Longer_Highlighted()
        {
            imageHighLight.enabled = false;

            if (imageToHide != null)
            {
                imageToHide.enabled = true;
            }
        }
    }
}
