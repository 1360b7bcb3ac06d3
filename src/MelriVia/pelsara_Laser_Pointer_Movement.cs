/*
 * Relays a laser pointer x/y pair to any listeners bound to the Laser_Movement UnityEvent; nothing
 * happens if it is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MelriVia
{
    public class pelsara_Laser_Pointer_Movement : MonoBehaviour
    {
        public UnityEvent<float, float> Laser_Movement;

        public void Set_VR_Position_Of_Laser_Pointer(float x, float y)
        {
            Laser_Movement?.Invoke(x, y);
        }
    }
}
