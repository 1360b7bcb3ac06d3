using UnityEngine;
using UnityEngine.Events;

// An object that reacts while the VR laser pointer points at it
public class pelsara_LaserPointer_Target : MonoBehaviour
{
    public UnityEvent event_Selected;

    public void Receive_Laser_Pointer_Selection()
    {
        if (event_Selected != null)
            event_Selected.Invoke();
    }
}
