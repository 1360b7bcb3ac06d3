// Stand-in for UnityEngine.Camera: nothing is drawn; it keeps its settings, knows the main camera and projects points onto the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Projection is always perspective, from fieldOfView and the screen's fixed aspect, with clip
    /// planes fixed at 0.3 and 1000; orthographicSize, clearFlags, backgroundColor and cullingMask
    /// are only stored.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> liveCameras = new List<Camera>();
        internal const float nearClip = 0.3f, farClip = 1000f;

        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (Camera c in liveCameras) if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        internal static float screenAspect { get { return Screen.width / (float)Screen.height; } }

        // The aspect always follows the screen here, so there is nothing to reset.
        public void ResetAspect() { }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = p.x / (p.z * tanHalf * screenAspect), y = p.y / (p.z * tanHalf);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
        }

        internal override void EngineEnabled() { if (!liveCameras.Contains(this)) liveCameras.Add(this); }
        internal override void EngineDisabled() { liveCameras.Remove(this); }
        internal static void ResetAll() { liveCameras.Clear(); }
    }
}
