/*
 * Marks an object as a left or right VR hand, which grip points read from the colliders they
 * touch.
 */
using static MelriVia.pelsara_VR_Controller_Tracking;

namespace MelriVia
{
    public class pelsara_VR_Grip_Hand : UnityEngine.MonoBehaviour
    {
        public VR_Hand_Type hand;
    }
}
