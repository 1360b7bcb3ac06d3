// Stand-in for the Universal Render Pipeline's camera data and the Rendering.DebugUI class: nothing is drawn; the camera's settings are kept.
namespace UnityEngine.Rendering
{
    public class DebugUI { }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderShadows = true;
        public bool renderPostProcessing;
    }
}
