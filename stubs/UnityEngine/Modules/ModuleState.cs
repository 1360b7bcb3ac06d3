// Stand-in support (not a Unity API): puts the static state of the render, audio and screen stand-ins back to Unity's start values.
using UnityEngine;

namespace StandIn
{
    internal static class ModuleState
    {
        internal static void Reset()
        {
            AudioListener.volume = 1f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Gizmos.color = Color.white;
            QualitySettings.Reset();
            Camera.ResetAll();
        }
    }
}
