// Stand-in for UnityEngine's Screen and Cursor: a 1920x1080 screen, and the cursor's lock and visibility as last set.
namespace UnityEngine
{
    public enum CursorLockMode { None, Locked }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, while Unity reports the window's current size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState = CursorLockMode.None;
        public static bool visible = true;
    }
}
