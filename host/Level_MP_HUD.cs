// The multiplayer HUD of a multiplayer level: scoreboard, results, awards, rank, kill feed and the notices.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void Build_MP_HUD(Transform hud)
        {
        }
    }
}
