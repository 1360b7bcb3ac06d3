// The balloon pop mode.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void Build_Balloon_Pop(Transform hud)
        {
        }
    }
}
