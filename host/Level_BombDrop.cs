// The bomb drop mode.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void Build_Bomb_Drop(Transform hud)
        {
        }
    }
}
