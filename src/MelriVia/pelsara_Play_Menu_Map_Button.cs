/*
 * While this object is the event system's selection and the VR select input is pressed, it asks
 * the play menu to change the map in its configured direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelriVia
{
    public class pelsara_Play_Menu_Map_Button : MonoBehaviour
    {
        public pelsara_Menu_Play.modeDirection direction = pelsara_Menu_Play.modeDirection.Right;

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                if (pelsara_GlobalVariables.inputVRSelectPressed)
                {
                    pelsara_Menu_Play.instance.Handle_Button_Change_Map(direction);
                }
            }
        }
    }
}
