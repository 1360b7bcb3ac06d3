// The tutorial.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void Build_Tutorial(Transform hud)
        {
        }
    }
}
