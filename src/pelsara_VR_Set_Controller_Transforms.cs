using MelriVia;
using UnityEngine;

// Placed in a scene to hand its controller transforms to the VR controller tracker while it exists
public class pelsara_VR_Set_Controller_Transforms : MonoBehaviour
{
    private void Start()
    {
        if (pelsara_VR_Controller_Tracking.instance != null)
            pelsara_VR_Controller_Tracking.instance.Set_Transforms(this);
    }

    private void OnDestroy()
    {
        if (pelsara_VR_Controller_Tracking.instance != null)
            pelsara_VR_Controller_Tracking.instance.Ignore_Transforms(this);
    }
}
