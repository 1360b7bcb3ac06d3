/*
 * Links a mode button to the play menu. Hovering a pointer over it picks mode modeID for the laser
 * pointer. Pressing VR select while it is selected asks the menu to start play.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelriVia
{
    public class pelsara_Play_Menu_Mode_Button : MonoBehaviour, IPointerEnterHandler
    {
        public int modeID;

        public void OnPointerEnter(PointerEventData dataName)
        {
            pelsara_Menu_Play.instance.Set_Mode_For_Laser_Pointer(modeID);
        }

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                if (pelsara_GlobalVariables.inputVRSelectPressed)
                {
                    pelsara_Menu_Play.instance.Handle_Button_Play();
                }
            }
        }
    }
}
