// Stand-in for UnityEngine.XR's settings, tracking and input subsystem: the values are kept; there is no display or tracker to drive.
namespace UnityEngine.XR
{
    public enum GameViewRenderMode { RightEye = 2 }

    [System.Flags]
    public enum TrackingOriginModeFlags { Device = 1 }

    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static bool showDeviceView { get; set; } = true;
        public static float eyeTextureResolutionScale { get; set; } = 1f;
        public static GameViewRenderMode gameViewRenderMode { get; set; }

        public static void LoadDeviceByName(string deviceName)
        {
            if (deviceName == "None") enabled = false;
        }
    }

    public static class InputTracking
    {
        public static void Recenter() { }
    }

    public class XRInputSubsystem
    {
        public bool TrySetTrackingOriginMode(TrackingOriginModeFlags origin) { return true; }
        public bool TryRecenter() { return true; }
    }
}
